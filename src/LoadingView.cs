/*
 * Runs the startup loading screen as a chain of callbacks, where each downloaded text file is
 * parsed into GameModel and its handler requests the next file while OnProcess moves the slider.
 * The chain loads the game config, the bundle config and one file per locale, sets up asset
 * bundles if needed and loads the tutorial. It then shows the login box, or, once an account type
 * is chosen, loads flag, card, island, limit, ad and shop configs and logs in to the web service.
 * After login it starts push notifications, reads the location and connects GameService. When
 * GameController fires HandleGetInfoComplete, five spin images and the player's island are loaded
 * before the Home or Tutorial scene opens, while a polling coroutine started at launch can tear
 * everything down through Disconect.
 */
using System.Collections;
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    public Slider Loading;
    public Text2 NoteText;
    public Text2 ProgressText;
    public GameConfig.enumCPID EnumCpid;
    /// <summary>
    /// Internal makes BaseLoader read internal resources, set only when OnLoadConfigComplete runs
    /// the asset-bundle setup.
    /// </summary>
    public ResourceType ResourceType;
    public RefPrefabManageUI AtlasPrefferrence;
    public Analytics Analytics;
    public GameObject backgroundMobile;
    public GameObject backgroundWebplayer;

    [Header("1. Login")]
    public GameObject ObjBoxLogin;
    public GameObject ObjLaodingStatus;
    public BoxRegister ObjBoxRegister;
    public Button ButtonLoginNow;
    public Button ButtonLogin;
    public Button ButtonFacebook;
    public Button ButtonOpenBoxRegister;
    public InputField InputUserName;
    public InputField InputPassword;

    /// <summary>
    /// Shared progress counters: OnLoadBackgroundSpin sets the total to 5, and both
    /// LoadBackgroundSpnComplete overloads and LoadImageComplete advance the loaded count.
    /// </summary>
    private int _bundleItemLoaded = 0;
    private int _bundleItemTotal = 0;
    private PreviewLabs.RequestParameters _rp;

    /// <summary>
    /// Holds only the first poll; each later round is started by the previous one without being
    /// stored.
    /// </summary>
    private Coroutine _coroutine;
    /// <summary>
    /// Timeout of the poll in flight, stopped as soon as its fetch returns.
    /// </summary>
    private Coroutine _coroutinePingTimeOut;
    /// <summary>
    /// Parallel queues where index 0 of each is the locale key and flag URL that the next
    /// SetupLocalize call consumes.
    /// </summary>
    private List<string> _listKeyLocalize;
    private List<string> _listFlagLocalize;
    private bool _isDownloadingAtlas;
    private int _thumpIslandWasDownload;

    public void Awake()
    {
        // Keeps downloads and the connection poll running while the player is not focused.
        Application.runInBackground = true;

        GameConfig.CPID = EnumCpid.ToString();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        System.GC.Collect();
        backgroundMobile.gameObject.SetActive(false);
        backgroundWebplayer.gameObject.SetActive(false);

        // Both web player platforms get the web background and every other platform gets the
        // mobile one.
        if ((Application.platform == RuntimePlatform.WindowsWebPlayer) ||
            (Application.platform == RuntimePlatform.OSXWebPlayer))
        {
            backgroundWebplayer.gameObject.SetActive(true);
        }
        else
        {
            backgroundMobile.gameObject.SetActive(true);
        }

        this.StartInitLoading();

        ButtonLoginNow.onClick.AddListener(this.OnLoginGuest);
        ButtonFacebook.onClick.AddListener(this.OnFacebookClick);
        ButtonLogin.onClick.AddListener(this.OnLoginAccount);
        // The register box holds a single delegate, so assigning it replaces any earlier handler.
        ObjBoxRegister.HandleRegisterComplete = this.OnRegisterComplete;
    }


    #region Load Config

    private void StartInitLoading()
    {
        // Resets the bar to 0% at the start of every run.
        this.OnProcess(0, "Loading...");
        // Cleared because Disconect sets it, and LoadImageComplete stops reporting while it is
        // set.
        GameConfig.IsDisConnect = false;
        // Set before any login is attempted, so GameController's info-complete callback continues
        // into island loading.
        GameController.Api.HandleGetInfoComplete = this.OnLoadBackgroundSpin;
        this.CheckConnection();
        string url = string.Format(GameModel.UrlGameConfig, 14) + "?v=" + GameController.CreateVersionForClearWebPlayerCache();
        Debug.Log(url);
        GameResource.Api.LoadTextFile(url, this.OnloadGameConfigComplete);
    }


    private void OnloadGameConfigComplete(string text)
    {
        // Parsing must finish first, because LoadBundleConfig reads its URL from
        // GameModel.Api.Config.
        GameModel.Api.ParseGameConfig(text);
        this.LoadBundleConfig();
    }


    public void LoginFail()
    {
        // The kept account choice is dropped, so the restarted chain shows the login box instead
        // of trying the same login again.
        GameModel.Api.Config.HasChooseAccountType = false;
        // Re-enters the chain at the bundle config, so the resource config and every locale are
        // loaded again before the tutorial step is reached.
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlBundleResouceConfig, this.OnloadBundleConfigComplete);
    }


    public void LoadBundleConfig()
    {
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlBundleResouceConfig, this.OnloadBundleConfigComplete);
    }


    private void OnloadBundleConfigComplete(string text)
    {
        GameModel.Api.ParseResourceConfig(text);
        this.LoadLocalize();
    }


    public void LoadLocalize()
    {
        // Flags are paired with locales by position, so this relies on both dictionaries listing
        // their keys in the same order.
        var listUrl = GameModel.Api.Bundle.GetAllUrlLocalizeFlag();
        _listFlagLocalize = new List<string>();
        foreach (var key in listUrl.Keys)
        {
            _listFlagLocalize.Add(listUrl[key]);
        }
        var allUrl = GameModel.Api.Bundle.GetAllUrlLocalize();
        _listKeyLocalize = new List<string>();
        foreach (var key in allUrl.Keys)
        {
            _listKeyLocalize.Add(key);
            // Every locale request is sent at once, and SetupLocalize pairs each reply with the
            // front of the queues, so replies are expected in request order. If there are no
            // locale URLs, SetupLocalize never runs and the chain does not go on.
            GameResource.Api.LoadTextFile(allUrl[key], this.SetupLocalize);
        }
    }

    private void SetupLocalize(string text)
    {
        // The default locale is the stored preference, falling back to "my" when it is absent.
        string defautl = PlayerPrefs.HasKey("PrefsKeyHasLocalizeDefault")
          ? PlayerPrefs.GetString("PrefsKeyHasLocalizeDefault")
          : "my";
        // Example: a stored "vn" becomes "my", so the "my" locale is selected when its reply
        // arrives and "my" is written back.
        if (defautl == string.Empty || defautl == "vn") defautl = "my";
        bool hasDefautl = _listKeyLocalize[0].Equals(defautl);
        LanguageManager.api.AddLocale(_listKeyLocalize[0], text);
        LanguageManager.api.AddFlagUrl(_listKeyLocalize[0], _listFlagLocalize[0]);

        // Only the locale equal to the default is selected; if none matches, no locale is set
        // here.
        if (hasDefautl)
        {
            LanguageManager.api.SetLocale(_listKeyLocalize[0]);
            PlayerPrefs.SetString("PrefsKeyHasLocalizeDefault", defautl);
        }
        // Pops the consumed pair, and the reply that empties the queues moves on to
        // OnLoadConfigComplete.
        _listKeyLocalize.RemoveAt(0);
        _listFlagLocalize.RemoveAt(0);
        if (_listKeyLocalize.Count == 0)
        {
            this.OnLoadConfigComplete();
        }
    }

    private void OnLoadConfigComplete()
    {
        this.Analytics.Init();
        // Removing before adding keeps one handler when LoginFail runs the chain again.
        Unibiller.onBillerReady -= this.OnBillerReady;
        Unibiller.onBillerReady += this.OnBillerReady;
        Unibiller.Initialise();

        // When GameConfig.IsLoadAsset is already set, asset-bundle setup is skipped and the
        // tutorial loads directly.
        if (!GameConfig.IsLoadAsset)
        {
            BaseLoader.IsInternalResource = (this.ResourceType == ResourceType.Internal);
            StartCoroutine(this.InitAssetBundle());
        }
        else
        {
            this.LoadTutorial();
        }
    }


    IEnumerator InitAssetBundle()
    {
        AssetBundleManager.MaxThread = 5;
        // The tutorial waits until the loader has finished initialising from the bundle config
        // URL.
        yield return StartCoroutine(AssetBundleLoader.Api.Initialize(GameModel.Api.Config.UrlBundleConfig));
        this.LoadTutorial();
    }


    public void LoadTutorial()
    {
        // Maintenance halts the chain with only a message box.
        if (GameModel.Api.Config.IsMaintenance)
        {
            GameController.Api.ShowMessageBox(GameModel.Api.Config.MaintenanceMessage);
            return;
        }

        this.OnProcess(0.01f, "ID_DANG_SET_TUTORIAL");

        // Example: with locale "my" the file is tutorialFileLocation + "/tuts_my" +
        // tutorialFileExtension.
        string url = GameModel.Api.Config.tutorialFileLocation + "/tuts_" + LanguageManager.api.GetLocale() +
                     GameModel.Api.Config.tutorialFileExtension;
        GameResource.Api.LoadTextFile(url, this.OnLoadTutorialComplete);
    }


    private void OnLoadTutorialComplete(string text)
    {
        GameModel.Api.Config.tutorialData = text;
        // With an account type already chosen, GetAcc runs and loading goes on, otherwise the
        // login box is shown.
        if (GameModel.Api.Config.HasChooseAccountType)
        {
            GameModel.Api.Config.GetAcc();
            this.LoadingContinue();
        }
        else
        {
            OnFirstTimePlayGameOnDevice();
        }
    }


    public void LoadingContinue()
    {
        // An update halts the chain, because the only way out is the box's button, which leads to
        // OnUpdate.
        if (GameModel.Api.Config.IsUpdate)
        {
            GameController.Api.ShowMessageBox("ID_CAP_NHAT_PHIEN_BAN_MOI", "ID_HIEN_TAI_DA_CO_PHIEN_BAN_MOI", "ID_CAP_NHAT", this.OnUpdate);
        }
        else
        {
            GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlFlagInfo, this.OnLoadFlagInfoComplete);
        }
    }


    private void OnUpdate()
    {
        // Opens the store URL for Android, iOS or WP8, or a fixed address on any other platform,
        // then quits.
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                Application.OpenURL(GameModel.Api.Config.UrlAndroid);
                break;

            case RuntimePlatform.IPhonePlayer:
                Application.OpenURL(GameModel.Api.Config.UrlIos);
                break;

            case RuntimePlatform.WP8Player:
                Application.OpenURL(GameModel.Api.Config.UrlWp8);
                break;
            default:
                Application.OpenURL("google.com.vn");
                break;
        }
        Application.Quit();
    }


    private void OnLoadFlagInfoComplete(string text)
    {
        // Config steps advance the bar in 1% steps from 1% to 6%, then login jumps it to 50% and
        // the server step to 60%.
        this.OnProcess(0.02f, "ID_CAU_HINH_GAME");
        GameModel.Api.Config.ParseFlagInfo(text);
        // The exchange-rate reply is not parsed; its handler only moves the bar and requests card
        // types.
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlGemVndExchangeRate, this.OnLoadGemVndExchangeRateComplete);
    }


    private void OnLoadGemVndExchangeRateComplete(string text)
    {
        this.OnProcess(0.03f, "ID_CAU_HINH_GAME");
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlCardType, this.OnLoadCardTypeComplete);
    }


    private void OnLoadCardTypeComplete(string text)
    {
        this.OnProcess(0.04f, "ID_CAU_HINH_GAME");
        GameModel.Api.Config.ParseCardType(text);
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlIslandConfig, this.OnLoadIslandConfigComplete);
    }


    private void OnLoadIslandConfigComplete(string text)
    {
        this.OnProcess(0.05f, "ID_CAU_HINH_GAME");
        GameModel.Api.ParseIslandConfig(text);
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlLimitConfig, this.OnLoadLimitDataComplete);
    }

    private void OnLoadLimitDataComplete(string text)
    {
        this.OnProcess(0.06f, "ID_CAU_HINH_GAME");
        GameModel.Api.ParseLimitOfFunctionConfig(text);
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlImageAd, this.OnloadImageUrlAdComplete);
    }

    private void OnloadImageUrlAdComplete(string text)
    {
        GameModel.Api.ParseImageAdConfig(text);
        // The shop config is requested, but login starts without waiting for it, and its reply is
        // only parsed.
        GameResource.Api.LoadTextFile(GameModel.Api.Config.UrlShopItemConfig, this.OnloadShopItemConfigComplete);

        this.LoginToWebService();
    }

    private void OnloadShopItemConfigComplete(string text)
    {
        GameModel.Api.ParseShopItemConfig(text);
        
    }
    #endregion

    #region Load Island
    public void OnLoadBackgroundSpin()
    {
        // Five items are expected: four island sprites and one gacha image, all reporting to the
        // shared counter.
        _bundleItemTotal = 5;
        this._bundleItemLoaded = 0;
        string bundleName = GameModel.Api.Me.BaseData.CurrentIsland.BundleName;
        AssetBundleLoader.Api.LoadIsland(bundleName, "spin_bg", StyleAssetIland.SPRITE, this.LoadBackgroundSpnComplete);
        AssetBundleLoader.Api.LoadIsland(bundleName, "spin_top", StyleAssetIland.SPRITE, this.LoadBackgroundSpnComplete);
        AssetBundleLoader.Api.LoadIsland(bundleName, "spin_foot", StyleAssetIland.SPRITE, this.LoadBackgroundSpnComplete);
        AssetBundleLoader.Api.LoadIsland(bundleName, "spin_arrow", StyleAssetIland.SPRITE, this.LoadBackgroundSpnComplete);
        AssetBundleLoader.Api.LoadImageGacha("gacha_item", this.LoadBackgroundSpnComplete);
    }

    public void LoadBackgroundSpnComplete(Sprite sprite)
    {
        // Example with a total of 5: the first callback gives 0.6 + 0.04 × (0 + 0.2) = 0.608, and
        // the fifth gives 0.6 + 0.04 × (0.8 + 0.2) = 0.64.
        float val = 0.6f + 0.04f * (_bundleItemLoaded / (float)_bundleItemTotal + 1f / _bundleItemTotal);
        this.OnProcess(val, "ID_CAU_HINH_GAME");
        // The fifth completion, from either overload, builds the player's IslandView, whose
        // completion leads to the scene load.
        if (++this._bundleItemLoaded == _bundleItemTotal)
        { 
            IslandView islandView = new IslandView();
            islandView.IsCreateIsland = false;
            islandView.LoadingIslandComplete -= this.LoadDataComplete;
            islandView.LoadingIslandComplete += this.LoadDataComplete;
            islandView.Init(GameModel.Api.Me.BaseData, IslandType.Me);
        }
    }

    /// <summary>
    /// Same step as the Sprite overload; both share the counter, so the five callbacks may come
    /// through either one.
    /// </summary>
    public void LoadBackgroundSpnComplete()
    {
        float val = 0.6f + 0.04f * (_bundleItemLoaded / (float)_bundleItemTotal + 1f / _bundleItemTotal);
        this.OnProcess(val, "ID_CAU_HINH_GAME");
        if (++this._bundleItemLoaded == _bundleItemTotal)
        {
            IslandView islandView = new IslandView();
            islandView.IsCreateIsland = false;
            islandView.LoadingIslandComplete -= this.LoadDataComplete;
            islandView.LoadingIslandComplete += this.LoadDataComplete;
            islandView.Init(GameModel.Api.Me.BaseData, IslandType.Me);
        }
    }



    public void LoadImageComplete()
    {
        // Stops all reporting after a disconnect, so no scene load is triggered.
        if (GameConfig.IsDisConnect) return;
        // Covers 64% to 98%. Example with a total of 10, where the last call has loaded = 9: 0.64
        // + 0.34 × (0.9 + 0.1) = 0.98.
        float val = 0.64f + 0.34f * (_bundleItemLoaded / (float)_bundleItemTotal + 1f / _bundleItemTotal);

        if (val < 1)
        {
            this.OnProcess(val, "ID_CAU_HINH_GAME");
        }
        if (++this._bundleItemLoaded == _bundleItemTotal)
        { 
            this.LoadDataComplete();
        }
    }


    // Load Image Complete
    private void LoadDataComplete()
    { 
        OnComplete(); 
    }

    #endregion
    #region Game Service
    private void LoginToWebService()
    {
        // Stored login data is reused, the Facebook flag (also set for guests) uses
        // WebService.Login, and anything else logs in with the stored username and password.
        if (GameConfig.IsLogin)
        {
            this.OnLoginComplete(GameConfig.DataLogin);
        }
        else if (GameConfig.IsUserFacebookAcc)
        {
            WebService.Api.Login(this.OnLoginComplete, this.OnProcess);
        }
        else
        {
            WebService.Api.LoginGameThoughtAcc(GameConfig.UserName, GameConfig.Password, this.OnLoginComplete, this.OnProcess);
        }
    }


    private void OnLoginComplete(Dictionary<string, object> data)
    {
        this.OnProcess(0.5f, "ID_DANG_DANG_KHOI_TAO_GAME");
        // A non-empty msg means the login was refused, and LoginFail restarts the chain so the
        // login box appears.
        if (data.ContainsKey("msg") && Utils.Get<string>(data, "msg", true) != string.Empty)
        {
            this.LoginFail();
            return;
        }
        // The model is initialised first, because the push and location steps read their values
        // from GameModel.
        GameModel.Api.Init(data);
        this.InitPushNotification();
        WebService.Api.GetLocation(OnGetLocationComplete);
    }

    void OnGetLocationComplete(bool status)
    {
        GameConfig.IsLocation = status;
        this.OnProcess(0.6f, "ID_DANG_DANG_NHAP_VAO_GAME_SEVER");

        GameService.Api.Init(GameModel.Api.ServerIp, GameModel.Api.ServerPort, GameModel.Api.UserName,
            GameModel.Api.Password, GameModel.Api.ZoneName, GameModel.Api.RoomName);
    }

    private void OnFirstTimePlayGameOnDevice()
    {
        // Swaps the progress display for the login box and pauses the chain until a button is
        // pressed.
        ObjBoxLogin.SetActive(true);
        ObjLaodingStatus.SetActive(false);
        this.Loading.gameObject.SetActive(false);
    }


    public void OnLoginGuest()
    {
        this.ObjLaodingStatus.SetActive(true);
        this.ObjBoxLogin.SetActive(false);
        this.Loading.gameObject.SetActive(true);
        GameConfig.IsLogin = false;
        GameModel.Api.Config.isPlayAsGuest = true;
        // Guests also take the WebService.Login path, and isPlayAsGuest is what tells them apart
        // from Facebook users.
        GameConfig.IsUserFacebookAcc = true;
        // Set so that a later pass through OnLoadTutorialComplete skips the box, unless LoginFail
        // clears it.
        GameModel.Api.Config.HasChooseAccountType = true;
        this.LoadingContinue();
    }

    public void OnFacebookClick()
    {
        this.ObjLaodingStatus.SetActive(true);
        this.ObjBoxLogin.SetActive(false);
        this.Loading.gameObject.SetActive(true);
        GameConfig.IsLogin = false;
        GameModel.Api.Config.isPlayAsGuest = false;
        GameConfig.IsUserFacebookAcc = true;
        GameModel.Api.Config.HasChooseAccountType = true;
        this.LoadingContinue();
    }

    public void OnLoginAccount()
    {
        // The credentials are stored in GameConfig, where LoginToWebService reads them.
        GameConfig.UserName = InputUserName.text;
        GameConfig.Password = InputPassword.text;
        this.LoginWithAccount();
    }

    /// <summary>
    /// A refusal's msg is shown and the box stays open. On success the account that BoxRegister
    /// stored in GameConfig logs in.
    /// </summary>
    private void OnRegisterComplete(Dictionary<string, object> data)
    {
        if (data.ContainsKey("msg") && Utils.Get<string>(data, "msg", true) != string.Empty)
        {
            GameController.Api.ShowMessageBox(Utils.Get<string>(data, "msg", true));
            return;
        }
        this.ObjBoxRegister.gameObject.SetActive(false);
        this.LoginWithAccount();
    }

    /// <summary>
    /// HasChooseAccountType stays unset, so the login box comes back on the next start.
    /// </summary>
    private void LoginWithAccount()
    {
        this.ObjLaodingStatus.SetActive(true);
        this.ObjBoxLogin.SetActive(false);
        this.Loading.gameObject.SetActive(true);
        GameConfig.IsLogin = false;
        GameModel.Api.Config.isPlayAsGuest = false;
        GameConfig.IsUserFacebookAcc = false;
        this.LoadingContinue();
    }

    public void HandlLoginFail()
    {
        this.ObjBoxLogin.SetActive(true);
    }

    #endregion
    #region Check Connect
    public void CheckConnection()
    {
        // Starts the first round of connection polling.
        _coroutine = this.StartCoroutine(CheckConnectionToMasterServer());

    }


    /// <summary>
    /// Every 3 seconds, fetches GameModel.BaseUrl. A successful fetch starts the next poll, and a
    /// failed one disconnects.
    /// </summary>
    IEnumerator CheckConnectionToMasterServer()
    { 
        yield return new WaitForSeconds(3);
        // The 10-second timeout races the fetch, and if the fetch is slower, PingTitmeOut
        // disconnects.
        _coroutinePingTimeOut = this.StartCoroutine(PingTitmeOut());
        WWW www = new WWW(GameModel.BaseUrl);
        yield return www;
        this.StopCoroutine(_coroutinePingTimeOut);
        if (www.error == null)
        {
            // Each round starts a fresh coroutine instead of looping.
            this.StartCoroutine(CheckConnectionToMasterServer());
        }
        else
        {
            this.Disconect();
        }
        www.Dispose();
    }

    IEnumerator PingTitmeOut()
    {
        yield return new WaitForSeconds(10f);
        this.Disconect();
    }

    public void Disconect()
    {
        GameConfig.IsDisConnect = true;
        // Drops queued web requests and resets the resource loader before showing the box, whose
        // confirmation reloads SplashScreen.
        WebService.Api.Queue.Clear();
        GameResource.Api.Reset();
        GameController.Api.ShowMessageBox(MessageBoxType.Disconnect, ()=>Application.LoadLevel("SplashScreen"));

        // Stops the polling, timeout and loading coroutines on this behaviour.
        this.StopAllCoroutines();
    }
    #endregion

    private void OnBillerReady(UnibillState state)
    {
        GameConfig.IsUnibillReady = state == UnibillState.SUCCESS;
    }

    private void OnProcess(float val, string progress)
    {
        Loading.value = val;
        var note = LanguageManager.api.GetKey(progress);
        // Example: val 0.05 gives the localized note followed by " 5.00%", and six dots are then
        // appended.
        ProgressText.SetLocalize(note + " " + (val * 100f).ToString("0.00") + "%");
        ProgressText.text += "......";
    }

    private void OnComplete()
    {
        // Unity's == reports true for a destroyed component, so late callbacks after a scene
        // change do nothing.
        if (this == null) return;
        this.StartCoroutine(LoadingScene());
    }

    IEnumerator LoadingScene()
    {
        string sceneName = "Home";
        // First-time players go to Tutorial unless the config is in preview.
        if (GameModel.Api.Me.IsFirstTimeEnterGame && !GameModel.Api.Config.IsPreview)
        {
            sceneName = "Tutorial";
        }
        AsyncOperation loadSceneProcess = Application.LoadLevelAsync(sceneName);
        while (!loadSceneProcess.isDone)
        {
            // Maps load progress onto 65% to 100%; for example, progress 0.5 gives 0.825.
            float progess = Mathf.Lerp(0.65f, 1f, loadSceneProcess.progress);
            this.OnProcess(progess, "Loading game...");
            yield return 0;
        }
    }

    private void OnApplicationQuit()
    {
    }

    private void OnLogOffComplete(object[] data)
    { 
        Application.Quit();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    public void Update()
    {
        if (_isDownloadingAtlas)
        {
            // Adds 5% per second while the flag is set, and OnProcess writes back the clamped
            // value, so the bar stops at 98%.
            float val = Loading.value += Time.deltaTime * 0.05f;
            this.OnProcess(Mathf.Clamp(val, 0f, 0.98f), "ID_DANG_DANG_TAI_HINH_ANH");
        }
    }

    public string GenerateFakeVersionForWeb()
    {
        // Digits from year to second followed by the AM/PM designator, prefixed with "rnd=".
        return "rnd="+System.DateTime.Now.ToString("yyyyMMddHHmmsstt");
    }

    void ProcessWebPlayer()
    {
        _rp = gameObject.AddComponent<PreviewLabs.RequestParameters>();
        _rp.OnGetParamCompleted += rp_OnGetParamCompleted;
        _rp.InitMe();
    }

    void rp_OnGetParamCompleted(string requestParamData)
    {
        // An empty parameter string, or an exception while sending, goes straight to the scene
        // load.
        if (requestParamData == string.Empty)
        {
            StartCoroutine(LoadingScene());
            return;
        }
        try
        {
            WebService.Api.SendRequestParamWhenPlayOnFacebook(requestParamData, this.OnSendRequestParamCompleted);
        }
        catch (System.Exception ex)
        {
            Debug.Log("rp_OnGetParamCompleted => " + ex.ToString());
            StartCoroutine(LoadingScene());
        }
    }

    private void OnSendRequestParamCompleted(Dictionary<string, object> data)
    {
        StartCoroutine(LoadingScene());
    }

    void InitPushNotification()
    {
        // OneSignal is initialised with the model's app id and project number, with in-app alerts
        // turned off.
        OneSignal.Init(GameModel.Api.NotificationAppId, GameModel.Api.NotificationProjectNumber, HandleNotification);
        OneSignal.EnableInAppAlertNotification(false);
        SendMyID();
    }

    void SendMyID()
    {
        // The ids are passed to the web service once OneSignal provides them.
        OneSignal.GetIdsAvailable((playerId, pushToken) =>
        {
            WebService.Api.RegisterPushNotification(playerId, pushToken, OnRegisterPushNotificationComplete);
        });
    }

    private void OnRegisterPushNotificationComplete(Dictionary<string, object> val)
    {
       
    }

    private void HandleNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
       
    }
}
