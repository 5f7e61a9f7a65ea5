/*
 * Sends all game web-service requests through one queue on a persistent singleton. Each request
 * method builds ParamInfo fields and calls CallWebService, which enqueues a ServiceInputData.
 * Update starts a SendRequest coroutine for the head of the queue only while _isReady is true, so
 * requests go out one at a time and in order. A successful response goes to OnComplete, which
 * dequeues that head entry, turns the JSON reply into a dictionary and passes it to the entry's
 * callback; after a network error the entry stays queued and is sent again. Login chooses guest or
 * Facebook sign-in, and GetLocation checks the device location service separately.
 */
using System;
using UnityEngine;
using System.Linq;
using welralia;
using System.Collections.Generic;
using System.Collections;
using Facebook.Unity;
using System.IO.Compression;
using Facebook.MiniJSON;
using com.torlabex;
/// <summary>
/// user Webservice for login user to server
/// </summary>
public class WebService : MonoBehaviour
{
    /// <summary>
    /// Sent with every request as the gameId field. GAME_VERSION is sent as gv by the login,
    /// registration and account-link requests.
    /// </summary>
    private const int GAME_ID = 2;
    private const int GAME_VERSION = 14;

    private static WebService _api;
	
	// step, msg
    public System.Action<float, string> LoadingProcess;
    /// <summary>
    /// Holds the last status text; SendRequest, OnComplete and the location check overwrite it as
    /// they run.
    /// </summary>
    public GString Status;
    public Queue<ServiceInputData> Queue;

    /// <summary>
    /// True when no request is in flight. Update clears it before starting a coroutine, and
    /// SendRequest sets it again when the reply or the error arrives.
    /// </summary>
    bool _isReady;

    public static WebService Api 
    {
        get 
        {
            if (_api == null)
            {
                GameObject go = new GameObject();
                go.name = "WebService";
                DontDestroyOnLoad(go);
                _api = go.AddComponent<WebService>();
                _api.Queue = new Queue<ServiceInputData>();
                _api.Status = new GString(string.Empty);
                _api._isReady = true;
            }

            return _api;
        }
    }

    /// <summary>
    /// Only the static reference is cleared. The existing object is not destroyed, and the next Api
    /// access builds a new object with its own empty queue.
    /// </summary>
    public void Reset()
    {
        _api = null;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="wUrl"></param>
    /// <param name="onComplete"></param>
    /// <param name="wParame"></param>
    public void CallWebService(string wUrl, Action<Dictionary<string, object>> onComplete, params ParamInfo[] wParame)
    {
        // The game controller is marked not ready as soon as a request is queued, and SendRequest
        // marks it ready again after each attempt, whether it succeeded or failed.
        GameController.Api.IsReady = false;
        Queue.Enqueue(new ServiceInputData(wUrl, onComplete, wParame));
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="pUrl"></param>
    /// <param name="wParame"></param>
    /// <returns></returns>
    private IEnumerator SendRequest(string pUrl, params ParamInfo[] wParame)
    {
        Status.SetData("Call Web::" + pUrl, true);
        Debug.Log(Status);

        WWWForm urlRequest = new WWWForm();
        urlRequest.headers.Add("contentType", "application/x-www-form-urlencoded");

        for (int i = 0; i < wParame.Length; i++)
        {
            urlRequest.AddField(wParame[i].Key, wParame[i].Val);
        }

        // The standard fields are added after the caller's fields: lang, with the locale "vn" sent
        // as "vi", then gameId and cpid.
        string locale = LanguageManager.api.GetLocale() == "vn" ? "vi" : LanguageManager.api.GetLocale();
        urlRequest.AddField("lang", locale);
        urlRequest.AddField("gameId", GAME_ID);
        urlRequest.AddField("cpid", GameConfig.CPID);

        WWW www = new WWW(pUrl, urlRequest);
        yield return www;

        // On an error OnComplete is not called, so the entry stays at the head of the queue and
        // Update sends the same request again on a later frame. The entry's callback is not told
        // about the failure.
        if (www.error != null)
        {
            Debug.Log("Call Web error::" + www.error);
            Status.SetData("Retry call service::" + www.error, true);
            Debug.Log("Retry call service::" + www.error);

            _isReady = true;
        }
        else
        {
            Status.SetData("Web response success::" + www.text, true);

            // Dequeuing happens inside OnComplete, so a request leaves the queue only together
            // with a response. Ready is set first, so a reply or callback that throws does not
            // stop the queue.
            _isReady = true;
            OnComplete(www.text);
        }

        GameController.Api.IsReady = true;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="val"></param>
    private void OnComplete(string val)
    {
        // The entry removed here is the one SendRequest sent, because Update only peeks and no
        // second request starts until _isReady is set again.
        ServiceInputData inputData = Queue.Dequeue();

        welralia.Json json = JsonUtils.ToJson(val);
        string status = json.Get<string>("res");
        string message = json.Get<string>("msg");

        Dictionary<string, object> result = null;

        // A res of "0" yields a dictionary holding only msg. Any other res returns the data node
        // (or an empty one), with msg added when absent and the raw reply stored under
        // responseData. For example, {"res":"1","msg":"ok","data":{"gold":5}} gives gold 5, msg
        // "ok" and the reply text.
        if (status.Equals("0"))
        {
            result = new Dictionary<string, object>
                {
                    { "msg",  message}
                };
            Status.SetData("Web response message::" + message, true);
        }
        else
        {
            result = json.Get<Dictionary<string, object>>("data");
            if (result == null)
            {
                result = new Dictionary<string, object>();
            }

            if (!result.ContainsKey("msg"))
            {
                result.Add("msg", message);
            }

            result.Add("responseData", val);
        }

		if (inputData.OnComplete != null)
		{
        	inputData.OnComplete(result);
        }
    }

    void Update()
    {
        if (Queue == null)
        {
            return;
        }

        // Nothing starts while a request is in flight.
        if (Queue.Count <= 0 || !_isReady)
        {
            return;
        }

        _isReady = false;
        // Peek leaves the entry queued until OnComplete dequeues it, so a failed send is retried
        // with the same entry.
        ServiceInputData data = Queue.Peek();

        StartCoroutine(SendRequest(data.WebUrl, data.WebParam));
    }

    public void GetLocation(Action<bool> onComplete)
    {
        StartCoroutine(WatingLocation(onComplete));
    }

    IEnumerator WatingLocation(Action<bool> onComplete)
    {
        // onComplete gets false when the user has turned location off, when the service is still
        // starting after about 20 one-second waits, or when it fails; otherwise it gets true.
        // After Start, the service is stopped again on every path.
        if (!Input.location.isEnabledByUser)
        {
            if (onComplete != null)
            { 
                onComplete(false);
            }

            yield break;
        }

        Input.location.Start();

        int maxWait = 20;
        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        // Taken only while the service is still starting: one that came up during the last wait
        // goes on.
        if (maxWait < 1 && Input.location.status == LocationServiceStatus.Initializing)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }
            Status.SetData("Location timed out", true);
            Input.location.Stop();
            yield break;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            if (onComplete != null)
            {
                onComplete(false);
            }

            Status.SetData("Unable to determine device location", true);
            Input.location.Stop();
            yield break;
        }

        // The callback gets only a flag; the coordinates are written to Status, and the service is
        // stopped afterwards.
        if (onComplete != null)
        {
            onComplete(true);
        }
        
        Status.SetData("Location: " + Input.location.lastData.latitude + " " + Input.location.lastData.longitude + " " + Input.location.lastData.altitude + " " + Input.location.lastData.horizontalAccuracy + " " + Input.location.lastData.timestamp, true);

        Input.location.Stop(); 
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="onComplete"></param>
    /// <param name="progressLoading"></param>
    public void Login(Action<Dictionary<string, object>> onComplete, Action<float, string> progressLoading)
    {
        // LoadingProcess is stored here. LoginFacebook and LoginGameThoughtFacebook call it
        // without a null check, so it must already be set by this method or by
        // LoginGameThoughtAcc.
        LoadingProcess = progressLoading;        

        if (GameModel.Api.Config.isPlayAsGuest)
        {
            LoginGuest(onComplete);
            return;
        }

        // When Facebook is not yet initialized, initialization runs first and the login continues
        // in its callback. Progress is reported as 0.2, 0.3 and 0.4 across the steps.
        if (!FB.IsInitialized)
        {
            LoadingProcess(0.2f, "Init facebook");

            NativeToolkit.FacebookInit(() =>
                {
                    FB.ActivateApp();
                    LoginFacebook(onComplete);
                });
        }
        else
        {
            FB.ActivateApp();
            LoginFacebook(onComplete);
        }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="onComplete"></param>
    public void LoginFacebook(Action<Dictionary<string, object>> onComplete)
    {
        // An existing session reuses the current access token; otherwise the native login runs,
        // and its callback checks FB.IsLoggedIn again. The facebook id field is sent empty on both
        // paths.
        if (FB.IsLoggedIn)
        {
            LoginGameThoughtFacebook(AccessToken.CurrentAccessToken.TokenString, string.Empty, onComplete);
        }
        else
        {
            LoadingProcess(0.3f, "ID_DANG_DANG_NHAP_VAO_FACE");

            NativeToolkit.FacebookLogin(
                (Dictionary<string, object> data) =>
                {
                    if (!FB.IsLoggedIn)
                    {
                        // A failed login still calls onComplete, with msg "Fail", and then shows
                        // the login failure message box; no request is queued.
                        Dictionary<string, object> result = new Dictionary<string, object>
                        {
                            { "msg",  "Fail"}
                        };
                        onComplete(result);
                        GameController.Api.ShowMessageBox("ID_LOGIN_FAIL");

                        return;
                    }

                    string token = data.Get<string>("access_token");
                    LoginGameThoughtFacebook(token, string.Empty, onComplete);
                });
        }
    }

    public void LoginGameThoughtFacebook(string token, string facebookId, Action<Dictionary<string, object>> onComplete)
    {
        LoadingProcess(0.4f, "ID_DANG_DANG_NHAP_VAO_WEB_SERVICE");

        // Server method "l" logs in with the Facebook token and also sends the device model and
        // the device unique identifier.
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "l"),
                       new ParamInfo("ft", token),
                       new ParamInfo("fid", facebookId),
                       new ParamInfo("gv", GAME_VERSION.ToString()),
                       new ParamInfo("deviceModel", SystemInfo.deviceModel),
                       new ParamInfo("imei", SystemInfo.deviceUniqueIdentifier));
    }

    public void LoginGameThoughtAcc(string userName, string pass, Action<Dictionary<string, object>> onComplete, Action<float, string> progressLoading)
    {
        LoadingProcess = progressLoading;
        LoadingProcess(0.4f, "ID_DANG_DANG_NHAP_VAO_WEB_SERVICE");

        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                             new ParamInfo("sm", "lbunap"),
                             new ParamInfo("un", userName),
                             new ParamInfo("ps", pass),
                             new ParamInfo("gv", GAME_VERSION.ToString()));
    }

    public void RegisterAcc(string userName, string pass, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "r"),
                       new ParamInfo("un", userName),
                       new ParamInfo("ps", pass),
                       new ParamInfo("gv", GAME_VERSION.ToString()));
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="onComplete"></param>
    /// <param name="type"></param>
    public void GetResultDailyBonus(Action<Dictionary<string, object>> onComplete, PlayType type)
    {
        // From here on, requests send the stored login token as wst, and sm names the server
        // method; here "pmgc" carries the play type as its number.
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "pmgc"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("pmgct", ((int)type).ToString()));
    }

    /// <summary>
    /// request random for buo bien
    /// </summary>
    /// <param name="onComplete"></param>
    public void GetResultTreasure(Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "ocdb"),
                       new ParamInfo("wst", GameModel.Api.LoginToken));
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="notifyId"></param>
    /// <param name="pushToken"></param>
    /// <param name="onComplete"></param>
    public void RegisterPushNotification(string notifyId, string pushToken, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "rpn"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("nid", notifyId),
                       new ParamInfo("did", SystemInfo.deviceUniqueIdentifier),
                       new ParamInfo("npt", pushToken));
    }

    /// <summary>
    /// Invite friend
    /// </summary>
    /// <param name="facebookResult"></param>
    /// <param name="onComplete"></param>
    public void InviteFriend(string facebookResult, bool isSelectAll, Action<Dictionary<string, object>> onComplete)
    {
        // This and the other friend requests read AccessToken.CurrentAccessToken directly, so they
        // rely on an active Facebook session.
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "if"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("ifd", facebookResult),
                       new ParamInfo("ft", AccessToken.CurrentAccessToken.TokenString),
                       new ParamInfo("isInviteAllFriend", isSelectAll ? "1" : "0"));
    }

    /// <summary>
    /// Only the exact string "1" counts as success; null, "0" and every other value return false.
    /// </summary>
    public static bool IsWebReturnSuccess(string res)
    {
		if (res == "1")
		{
            return true;
        }
        return false;
    }

    /// <summary>
    /// Payment by card code
    /// </summary>
    /// <param name="cardCode"></param>
    /// <param name="onComplete"></param>
    public void PaymentByCard(string cardCode, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "bg"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("cc", cardCode));
    }

    /// <summary>
    /// Invitation from Facebook Request while playing on Facebook
    /// </summary>
    /// <param name="requestParam"></param>
    /// <param name="onComplete"></param>
    public void SendRequestParamWhenPlayOnFacebook(string requestParam, Action<Dictionary<string, object>> onComplete)
    {
        // Unlike the requests around it, this one sends no login token.
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "bgii"),
                       new ParamInfo("rp", requestParam.ToString()));
    }

    public void ShareFacebook(Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("sm", "sf"));
    }

    public void LikeFacebook(Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("sm", "lf"));
    }

    public void GetTotalInviteFriends(Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "gtf"),
                       new ParamInfo("ft", AccessToken.CurrentAccessToken.TokenString));
    }

    public void GetInvitableFriend(string lastTimeGetInvitableFriend, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "fivf"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("ft", AccessToken.CurrentAccessToken.TokenString),
                       new ParamInfo("ltgif", lastTimeGetInvitableFriend));
    }

    /// <summary>
    /// The receipt and the product id go to server method "iapIos".
    /// </summary>
    public void PaymentViaIAP(string id, string recipt, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "iapIos"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("receipt", recipt),
                       new ParamInfo("id", id));
    }

    public void RequestConfirmQrCode(string logPaymentId, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "bgbr"),
                       new ParamInfo("cc", logPaymentId),
                       new ParamInfo("wst", GameModel.Api.LoginToken));
    }

    /// <summary>
    /// get reward gift code
    /// </summary>
    /// <param name="giftCode"></param>
    /// <param name="onComplete"></param>
    public void RequestConfirmGiftCode(string giftCode, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "uuc"),
                       new ParamInfo("gc", giftCode),
                       new ParamInfo("wst", GameModel.Api.LoginToken));
    }

    public void RequestClaim7RewardItem(Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                       new ParamInfo("sm", "receiveSevenDayReward"),
                       new ParamInfo("wst", GameModel.Api.LoginToken));
    }

    /// <summary>
    /// Server method "linkAccount" sends both the current login token and a Facebook token, with
    /// the same version and device fields as a Facebook login.
    /// </summary>
    public void RequestLoginFacebookFromGuest(string token, Action<Dictionary<string, object>> onComplete)
    {
        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                             new ParamInfo("sm", "linkAccount"),
                       new ParamInfo("wst", GameModel.Api.LoginToken),
                       new ParamInfo("ft", token),
                       new ParamInfo("gv", GAME_VERSION.ToString()),
                       new ParamInfo("deviceModel", SystemInfo.deviceModel),
                       new ParamInfo("imei", SystemInfo.deviceUniqueIdentifier));
    }

    /// <summary>
    /// The guest id comes from the stored config and is sent with the same version and device
    /// fields as the Facebook login.
    /// </summary>
    public void LoginGuest(Action<Dictionary<string, object>> onComplete)
    {
        string uid = GameModel.Api.Config.IdUser;

        CallWebService(GameModel.Api.Config.WebserviceUrl, onComplete,
                             new ParamInfo("sm", "loginGuest"),
                       new ParamInfo("ui", uid),
                       new ParamInfo("gv", GAME_VERSION.ToString()),
                       new ParamInfo("deviceModel", SystemInfo.deviceModel),
                       new ParamInfo("imei", SystemInfo.deviceUniqueIdentifier));
    }
}

/// <summary>
/// One form field. SendRequest adds the fields in array order, before its own standard fields.
/// </summary>
public class ParamInfo
{
    public string Key;
    public string Val;
    public ParamInfo(string wkey, string wVal)
    {
        Key = wkey;
        Val = wVal;
    }
}

/// <summary>
/// One queued request. OnComplete is added with += to a null delegate, so it holds just the given
/// callback, or stays null when none is given; WebService.OnComplete checks for that.
/// </summary>
public class ServiceInputData
{
    public string WebUrl;
    public Action<Dictionary<string, object>> OnComplete;
    public ParamInfo[] WebParam;

    public ServiceInputData(string url, Action<Dictionary<string, object>> onComplete, ParamInfo[] webParam)
    {
        WebUrl = url;
        OnComplete += onComplete;
        WebParam = webParam;
    }
}
