/*
 * Shows the player's invitable Facebook friends in an EnhancedScroller, lets the player pick some,
 * and sends them app requests in blocks of up to 30. On Start the panel checks the Facebook login.
 * If logged in, it asks the game web service whether to fetch a new list. The list then comes
 * either from the Graph "me/invitable_friends" call or from a JSON copy cached in PlayerPrefs
 * under a key tied to the Facebook user id. Sending runs as a chain: each block goes through
 * FB.AppRequest, then the web service, and only after the service replies is the next block sent.
 * _isProcessing keeps button clicks from starting a second run while one is under way. The panel
 * slides in on Awake, and it slides out and destroys itself when it closes.
 */
using UnityEngine;
using System.Collections.Generic;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;
using Facebook;
using Facebook.MiniJSON;
using Facebook.Unity;
using welralia;
namespace InviteFriend
{
    public class InviteFriendView : MonoBehaviour, IEnhancedScrollerDelegate
    {
        private const int TotalItemDisplay = 50;
        /// <summary>
        /// Most ids one FB.AppRequest call gets; for example, 70 selected friends go out as blocks
        /// of 30, 30 and 10.
        /// </summary>
        private const int TotalFriendPerSend = 30;
        public EnhancedScroller Scroller;
        public EnhancedScrollerCellView CellViewPrefab;
        public GameObject friendContainer;
        public ScrollRect scrollRect;
        public Text2 txtTotalSelected;
        public Text2 txtTotalFriend;
        public Image imgTotalSelected;
        private RectTransform friendContainerRt;

        /// <summary>
        /// Counts down the friends still to send when every friend was selected; reaching exactly
        /// zero marks the last block as a select-all send for the web service.
        /// </summary>
        private int _quantityUserNickLeft = 0;
        
        /// <summary>
        /// The list the scroller reads through GetNumberOfCells and GetCellView; it holds the same
        /// entries as _lstFacebookFriendData.
        /// </summary>
        private List<FacebookFriendData> _lstFriendData;

        private List<FriendItemView> _lstFriendItemView;
        /// <summary>
        /// Every loaded friend, sorted by name; selection, sending and select-all all read this
        /// list.
        /// </summary>
        private List<FacebookFriendData> _lstFacebookFriendData;
        /// <summary>
        /// Number of selected friends shown on screen; set to the full count on load and on
        /// select-all, and moved by one in SelectFriend and UnSelectFriend.
        /// </summary>
        private int _totalSelected = 0;
        private int _currentIndex = 0;
        private int _newIndex = 0;
        private float _friendPrefabHeight;

        /// <summary>
        /// Friends in the last loaded list; DisplaySelectedFriendInfo adds the stored invited count
        /// to it to get the total.
        /// </summary>
        private int _totalInvitableFriends = 0;
        /// <summary>
        /// Set by the invite and select-all clicks; cleared on loading, cancel and failure paths.
        /// </summary>
        private bool _isProcessing = false;
        private bool _isShowInviteSuccessMessage = false;
        private bool _isSelectAll = false;
        private bool _isCommandSelectAll = false;

        /// <summary>
        /// Ids still waiting to be sent; StartProcessSendInviteFriendViaFacebook takes them from
        /// the front.
        /// </summary>
        private List<string> _lstTokenInvitingFriend = new List<string>();
        /// <summary>
        /// Comma-joined ids of the block now being sent; StoreInvitedFriend uses it and clears it
        /// once the web service replies.
        /// </summary>
        private string _strInviteTokenSending = string.Empty;
        private string _strMessWebReturnAllFacebookFriendWasSend;
        

        /// <summary>
        /// Collects step names as the login flow runs.
        /// </summary>
        public string errorMessage = string.Empty;
        /// <summary>
        /// The panel root that the move tweens shift up and down.
        /// </summary>
        public RectTransform rt;

        #region Init first data
        /// <summary>
        /// The panel is first snapped to Screen.height * 4, because the appear tween starts from
        /// the current y; it then slides to y 0 over one second.
        /// </summary>
        private void Awake()
        {
            _lstFriendItemView = new List<FriendItemView>();
            _lstFacebookFriendData = new List<FacebookFriendData>();
            friendContainerRt = friendContainer.GetComponent<RectTransform>();
            MoveMeToHidePos();
            MoveMeToAppearPos();
            txtTotalSelected.SetTokens(new string[] { _totalSelected.ToString() });
            txtTotalFriend.SetTokens(new string[] { "0", "0" });
            _lstFriendData = new List<FacebookFriendData>();

            // The scroller must have this view as its delegate before any ReloadData call asks it
            // for cells.
            Scroller.Delegate = this;
        }

        public void Start()
        {
            GetInvitableFriend();
        }

        /// <summary>
        /// Places pooled item views by hand. It takes the first visible row from the container's
        /// top offset divided by 100, the row height. It then reuses views for rows from 16 above
        /// to 32 below that row. For example, offsetMax.y 450 gives row 4, so i runs from -12 to
        /// 35; negative rows are skipped, which leaves rows 0 to 35, as far as the pool allows.
        /// </summary>
        void ProcessListItem()
        {
            // We can't check anything if we don't have friend
            if (_lstFacebookFriendData.Count == 0)
                return;
            var scrollYPos = friendContainer.GetComponent<RectTransform>().offsetMax.y;
            _newIndex = (int)((scrollYPos) / 100f);

            // Nothing is laid out again until the scroll crosses into a new row.
            if (_currentIndex == _newIndex)
                return;

            if (_newIndex < 0)
                return;

            // An index equal to Count still passes this check; the loop then stops at the first
            // row past the end.
            if (_newIndex > _lstFacebookFriendData.Count)
                return;
            _currentIndex = _newIndex;
            // Every view is hidden first, so views that get no row this time stay hidden.
            for (int i = 0; i < _lstFriendItemView.Count; i++)
                _lstFriendItemView[i].gameObject.SetActive(false);

            // Counts the pooled views used so far; the loop stops when the pool runs out.
            int index = -1; // count current index
            for (int i = _currentIndex - 16; i < _currentIndex + 32; i++)
            {
                if (i < 0)
                    continue;

                if (i >= _lstFacebookFriendData.Count)
                    break;

                index++;
                if (index >= _lstFriendItemView.Count)
                    break;

                var friendItemView = _lstFriendItemView[index];
                var friendData = _lstFacebookFriendData[i];
                friendItemView.rt.localPosition = new Vector3(0, i * _friendPrefabHeight * -1, friendItemView.rt.localPosition.z);
                friendItemView.SetData(friendData);
                friendItemView.gameObject.SetActive(true);
            }
        }

        void ClearFriendList()
        {
            for (int i = 0; i < _lstFriendItemView.Count; i++)
            {
                Object.Destroy(_lstFriendItemView[i].gameObject);
            }
            _lstFriendItemView.Clear();
        }
        /// <summary>
        /// Expects each entry to be a dictionary with "name" and "id" keys. It sorts the entries in
        /// place by name and rebuilds both data lists, with every friend selected. Any exception in
        /// this work is caught and nothing further is done.
        /// </summary>
        void InitFriendList(List<object> facebookData)
        {
            try
            {
                //sort friend alphabet
                facebookData.Sort((p1, p2) =>
                {
                    var first = (Dictionary<string, object>)p1;
                    var second = (Dictionary<string, object>)p2;
                    // string.CompareTo compares by the current culture, so the order follows local
                    // sorting rules.
                    return first["name"].ToString().CompareTo(second["name"].ToString());
                });
                ClearFriendList();
                _lstFriendItemView = new List<FriendItemView>();
                _lstFacebookFriendData = new List<FacebookFriendData>();
                _lstFriendData.Clear();

                var top = 0f;
                _totalInvitableFriends = facebookData.Count;
                for (int i = 0; i < facebookData.Count; i++)
                {
                    var friendEntry = (Dictionary<string, object>)facebookData[i];
                    var nick = friendEntry["name"].ToString();
                    var facebookId = friendEntry["id"].ToString();
                    FacebookFriendData fbData = new FacebookFriendData();
                    fbData.Nick = nick;
                    fbData.FacebookId = facebookId;
                    // Every friend starts selected, so _totalSelected below equals the list size.
                    fbData.IsSelected = true;
                    fbData.InviteFriendView = this;
                    _lstFacebookFriendData.Add(fbData);
                    _lstFriendData.Add(fbData);
                    top -= _friendPrefabHeight;
                }

                // The scroller reloads only after both lists are full, so GetNumberOfCells returns
                // the new count.
                Scroller.ReloadData();
                _totalSelected = _lstFacebookFriendData.Count;
                _quantityUserNickLeft = _totalSelected;
                _isCommandSelectAll = false;
                DisplaySelectedFriendInfo();
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Loading and Notification
        void ShowLoading()
        {
            GameController.Api.ShowLoadingBox();
        }

        void HideLoading()
        {
            GameController.Api.HideLoadingBox();
        }
        #endregion

        #region Get Invitable Friend
        /// <summary>
        /// Also runs again from CancelInvite to reload the list. If not logged in, Yes goes to
        /// ConfirmLoginFacebook and No goes to OnClickNo, which closes the panel.
        /// </summary>
        private void GetInvitableFriend()
        {
            errorMessage += "GetInvitableFriend";

            if (!FB.IsLoggedIn)
            {
                errorMessage += "- FB.IsLoggedIn == false";
                GameController.Api.ShowConfirmMessageBox("ID_CONFIRM_LOGIN_FACEBOOK", ConfirmLoginFacebook, OnClickNo);
                return;
            }
            
            StartGetInvitableFriend();
        }

        public void ConfirmLoginFacebook()
        {
            LoginToFacebook(null);
        }

        /// <summary>
        /// Starts the Facebook SDK and then logs in. If the player is still not logged in
        /// afterwards, the panel closes. Otherwise the access token goes to the web service to link
        /// the guest account, and the reply goes to HandleLinkAccComplete.
        /// </summary>
        private void LoginToFacebook(Dictionary<string, object> data = null)
        {
            errorMessage += "- FBLoginToFacebook";
            NativeToolkit.FacebookInit(() =>
            {
                errorMessage += "- FacebookInit";
                NativeToolkit.FacebookLogin(parms =>
                {
                    if (!FB.IsLoggedIn)
                    {
                        MoveMeToDestroyPos();
                        return;
                    }

                    errorMessage += "- FacebookLogin";
                    string facebookToken = Utils.Get<string>(parms, "access_token", true);
                    WebService.Api.RequestLoginFacebookFromGuest(facebookToken, HandleLinkAccComplete);
                });
            });
        }

        /// <summary>
        /// A status of 2 asks for confirmation before LinkFacebook; any other status calls
        /// LinkFacebook at once.
        /// </summary>
        public void HandleLinkAccComplete(Dictionary<string, object> data)
        {
            int status = Utils.Get<int>(data, "status", true);
            if (status == 2)
            {
                //Có tồn tại tài khoản FB trong DB
                GameController.Api.ShowConfirmMessageBox("ID_ALREADY_HAVE_ACC_FACEBOOK", LinkFacebook, OnClickNo);
                return;
            }

            LinkFacebook();
        }

        public void OnClickNo()
        {
            if (FB.IsLoggedIn)
                NativeToolkit.FacebookLogout();
            MoveMeToDestroyPos();
        }

        /// <summary>
        /// Marks the config as not guest, clears the stored user id, and logs out of the game.
        /// </summary>
        public void LinkFacebook()
        {
            GameModel.Api.Config.isPlayAsGuest = false;
            GameModel.Api.Config.IdUser = string.Empty;
            GameController.Api.Logout();

        }
        int GetInvitedFriendCount()
        {
            return GetTotalInvitedFriend();
        }

        /// <summary>
        /// Rewrites the cached JSON without the ids just sent, so a later load from the cache no
        /// longer lists them. Each id removes at most its first match. An empty cache leaves
        /// everything unchanged.
        /// </summary>
        void RemoveInvitedFriendOutOfInvitableFriend(string strInviteTokenSending)
        {
            string result = GetInvitableFriendData();
            if (result == string.Empty)
                return;

            var parsedResult = FBWrapper.Instance.DeserializeFBResult(result);
            var friends = (List<object>)parsedResult["data"];

            // For example, "a,b" gives the ids "a" and "b".
            string[] invitedIds = strInviteTokenSending.Split(',');
            for (int i = 0; i < invitedIds.Length; i++)
            {
                for (int j = 0; j < friends.Count; j++)
                {
                    var fr = (Dictionary<string, object>)friends[j];
                    if (fr["id"].ToString() == invitedIds[i])
                    {
                        friends.RemoveAt(j);
                        break;
                    }
                }
            }

            Dictionary<string, object> data = new Dictionary<string, object>();
            data["data"] = friends;
            var jsonData = Facebook.MiniJSON.Json.Serialize(data);
            StoreInvitableFriendData(jsonData);
        }

        #region Start Get Invitable Friend

        void StartGetInvitableFriend()
        {
            ShowLoading();
            GetInvitableFriendFromWeb();
        }
        /// <summary>
        /// Sends the time string saved from the last web reply, which is empty on the first
        /// request; if anything throws, loading ends and the guard clears.
        /// </summary>
        private void GetInvitableFriendFromWeb()
        {
            try
            {
                string lastTimeGetInvitableFriend = PlayerPrefs.GetString(GetPlayerPrefKey("_LocalStoreKey_InvitedFriend_LastTimeGetInvitableFriend__"), string.Empty);
                WebService.Api.GetInvitableFriend(lastTimeGetInvitableFriend, OnGetInvitableFriendFromWebCompleted);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
                _isProcessing = false;
                HideLoading();
            }
        }
        /// <summary>
        /// If "irif" is "1", a fresh Graph fetch runs; otherwise the cached JSON is used. "ltgif"
        /// is always saved for the next request.
        /// </summary>
        private void OnGetInvitableFriendFromWebCompleted(Dictionary<string, object> valData)
        {
            var isRequestInvitableFriend = valData["irif"].ToString();
            PlayerPrefs.SetString(GetPlayerPrefKey("_LocalStoreKey_InvitedFriend_LastTimeGetInvitableFriend__"), valData["ltgif"].ToString());
            if (isRequestInvitableFriend == "1")
            {
                Dictionary<string, string> dictParam = new Dictionary<string, string>();
                // This needs a current access token, as GetPlayerPrefKey above does too.
                dictParam.Add("access_token", AccessToken.CurrentAccessToken.TokenString);
                dictParam.Add("limit", "100000");
                FB.API("me/invitable_friends", HttpMethod.GET, OnGetInvitableFriendsCompleted, dictParam);
            }
            else
            {
                string result = GetInvitableFriendData();
                ProcessInvitableFriend(result);
            }
        }
        private void OnGetInvitableFriendsCompleted(IGraphResult result)
        {
            // A fresh fetch resets the invited counter to 0 and replaces the cached list. A failed
            // one keeps both.
            if (string.IsNullOrEmpty(result.Error))
            {
                StoreTotalInvitedFriend(0);
                StoreInvitableFriendData(result.RawResult);
            }
            // The raw text is passed on even after an error; if parsing it or reading "data"
            // throws, ProcessInvitableFriend shows an empty list.
            ProcessInvitableFriend(result.RawResult);
        }
        /// <summary>
        /// Every path ends by clearing the guard and hiding the loading box.
        /// </summary>
        private void ProcessInvitableFriend(string result)
        {
            // If our invitable friend data is empty, our player do not have any facebook nick
            if (result == string.Empty)
            {
                InitFriendList(new List<object>());
            }
            else
            {
                Dictionary<string, object> parsedResult = null;
                try
                {
                    parsedResult = FBWrapper.Instance.DeserializeFBResult(result);
                    var friends = (List<object>)parsedResult["data"];

                    InitFriendList(friends);
                }
                catch (System.Exception e)
                {
                    Debug.Log(e.ToString());
                    InitFriendList(new List<object>());
                }
            }
            _isProcessing = false;
            HideLoading();
        }

        #endregion

        #region Send invite friend via Facebook

        /// <summary>
        /// Keeps a reference to the list passed in and removes ids from it; when the chain
        /// continues, it is called with _lstTokenInvitingFriend itself. For example, with 70 ids it
        /// sends 30 and leaves 40.
        /// </summary>
        private void StartProcessSendInviteFriendViaFacebook(List<string> token)
        {
            _lstTokenInvitingFriend = token;
            List<string> friendBlock = new List<string>();
            while (friendBlock.Count < TotalFriendPerSend && _lstTokenInvitingFriend.Count > 0)
            {
                friendBlock.Add(_lstTokenInvitingFriend[0]);
                _lstTokenInvitingFriend.RemoveAt(0);
            }
            SendInviteFriendViaFacebook(friendBlock);
        }
        /// <summary>
        /// Joins the block's ids with commas into _strInviteTokenSending. With 70 friends all
        /// selected, the count left goes 40, then 10, then 0, so only the last block is flagged as
        /// select-all.
        /// </summary>
        private void SendInviteFriendViaFacebook(List<string> token)
        {
            ShowLoading();
            _strInviteTokenSending = string.Empty;
            for (int i = 0; i < token.Count; i++)
            {
                if (_strInviteTokenSending != string.Empty)
                    _strInviteTokenSending += ",";
                _strInviteTokenSending += token[i];
            }

            if (_isSelectAll)
            {
                _quantityUserNickLeft -= token.Count;
                if (_quantityUserNickLeft == 0)
                {
                    _isCommandSelectAll = true;
                }
            }
             
            FacebookDelegate<IAppRequestResult> cb = OnSendInviteFriendViaFacebookCompleted;
            var title = "Sawra Yarzar";
            // The arguments are, in order: message, recipient ids, no filters, no exclusions, no
            // maximum recipients, the data "_", and the title. The callback follows.
            FB.AppRequest(title, token.ToArray(), null, null, null, "_", "Sawra Yarzar", cb);
        }

        /// <summary>
        /// On the web player, a raw result containing "error_code" is shown and the send is
        /// cancelled. On other platforms, "cancelled" cancels it. Any other result goes to the web
        /// service with the select-all flag. After a cancel, ids still queued are not sent by this
        /// chain.
        /// </summary>
        private void OnSendInviteFriendViaFacebookCompleted(IAppRequestResult result)
        {
            HideLoading();
            #region Facebook return for invite friend web player
            try
            {
                if (Application.isWebPlayer)
                {
                    if (result.RawResult.Contains("error_code"))
                    {
                        GameController.Api.ShowMessageBox(string.Concat("error_code: ", result.RawResult));
                        
                        CancelInvite();
                        return;
                    }
                }
                else if (result.RawResult.Contains("cancelled"))
                {
                    CancelInvite();
                    return;
                }
                #endregion

                WebService.Api.InviteFriend(result.RawResult, _isCommandSelectAll, OnSendInviteFriendDataToWSCompleted);
            }
            catch (System.Exception)
            {
                _isProcessing = false;
            }
        }
        /// <summary>
        /// Clears the guard and reloads the list, so friends invited in earlier blocks drop out of
        /// the cached list.
        /// </summary>
        private void CancelInvite()
        {
            _isProcessing = false;
            HideLoading();
            GetInvitableFriend();
        }
        /// <summary>
        /// Records the block as invited, then either sends the next block or ends the run. At the
        /// end, the message depends on two things. If "hiafr" is 1, the service's "msg" is shown.
        /// If not, and every friend was selected, ID_FACEBOOK_INVITE_FAIL is shown. With only some
        /// selected, ID_FACEBOOK_INVITE_SUCCESS is shown.
        /// </summary>
        private void OnSendInviteFriendDataToWSCompleted(Dictionary<string, object> val)
        {
            HideLoading();
            try
            {
                StoreInvitedFriend();
                if (_lstTokenInvitingFriend.Count > 0)
                {
                    StartProcessSendInviteFriendViaFacebook(_lstTokenInvitingFriend);
                }
                else
                {
                    _isShowInviteSuccessMessage = true;
                    int hadAlreadyInvitedAllFriend = welralia.gcString.ToInt(val["hiafr"].ToString(), -1);
                    if (hadAlreadyInvitedAllFriend == 1)
                    { // hadAlreadyInvitedAllFriend
                        _isSelectAll = true;
                        _strMessWebReturnAllFacebookFriendWasSend = Utils.Get<string>(val, "msg", true);
                    }
                    else
                    {
                        _strMessWebReturnAllFacebookFriendWasSend = "ID_FACEBOOK_INVITE_FAIL";
                    }
                    // The panel starts sliding away now and is destroyed when the one-second tween
                    // ends.
                    MoveMeToDestroyPos();
                }

                if (_isShowInviteSuccessMessage)
                {
                    _isShowInviteSuccessMessage = false;
                    if (_isSelectAll)
                    {
                        GameController.Api.ShowMessageBox(_strMessWebReturnAllFacebookFriendWasSend);
                    }
                    else
                    {
                        GameController.Api.ShowMessageBox("ID_FACEBOOK_INVITE_SUCCESS");
                    }
                }
            }
            catch (System.Exception)
            {
                GameController.Api.ShowMessageBox("ID_FACEBOOK_INVITE_ERROR");
                _isProcessing = false;
            }
        }
        #endregion
        #endregion
       
        /// <summary>
        /// The total is the friends still listed plus the stored invited count. For example, 20
        /// listed and 10 invited show "10" of "30", with the fill at about 0.33. A total of zero
        /// shows "0" and "0" with a full fill.
        /// </summary>
        private void DisplaySelectedFriendInfo()
        {
            var totalInvited = GetInvitedFriendCount();
            txtTotalSelected.SetTokens(new string[] { _totalSelected.ToString() });
            var totalFriend = _totalInvitableFriends + totalInvited;
            if (totalFriend == 0)
            {
                txtTotalFriend.SetTokens(new string[] { "0", "0" });
                imgTotalSelected.fillAmount = 1;
            }
            else
            {
                txtTotalFriend.SetTokens(new string[] { totalInvited.ToString(), totalFriend.ToString() });
                imgTotalSelected.fillAmount = totalInvited*1.0f/totalFriend;
            }
        }

        /// <summary>
        /// Changes only the count and redraws the labels; the entry's selection flag is not set
        /// here.
        /// </summary>
        public void SelectFriend()
        {
            _totalSelected++;
            DisplaySelectedFriendInfo();
        }

        public void UnSelectFriend()
        {
            _totalSelected--;
            DisplaySelectedFriendInfo();
        }

        /// <summary>
        /// Collects the ids of selected friends and marks a select-all send when every friend is
        /// selected. The guard stays set while blocks are sending; it clears on the empty and
        /// failure paths, and after the last block the panel is destroyed.
        /// </summary>
        public void OnInviteFriendClick()
        {
            if (_lstFacebookFriendData.Count < 1)
            {
                _isProcessing = false;
                return;
            }
            if (_isProcessing) return;
            _isProcessing = true;
            try
            {
                List<string> lstFriendUserNameSelected = new List<string>();
                for (int i = 0; i < _lstFacebookFriendData.Count; i++)
                {
                    if (_lstFacebookFriendData[i].IsSelected)
                        lstFriendUserNameSelected.Add(_lstFacebookFriendData[i].FacebookId);
                }
                if (lstFriendUserNameSelected.Count > 0)
                {
                    _isSelectAll = (lstFriendUserNameSelected.Count == _lstFacebookFriendData.Count);
                    StartProcessSendInviteFriendViaFacebook(lstFriendUserNameSelected);
                }
                else
                {
                    _isProcessing = false;
                }
            }
            catch 
            {
                _isProcessing = false;
            }
        }

        /// <summary>
        /// Flips the selection based on the first friend: if it is selected, everyone is
        /// deselected; otherwise everyone is selected.
        /// </summary>
        public void OnSelectAllClick()
        {
            if (_lstFacebookFriendData.Count < 1) return;
            if (_isProcessing) return;
            _isProcessing = true;
            try
            {
                this._isSelectAll = !_lstFacebookFriendData[0].IsSelected;
                SelectAll(this._isSelectAll);
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }

            _isProcessing = false;
        }

        /// <summary>
        /// Sets the flag on every entry and on the checkboxes of active pooled views, and resets
        /// the count and the count left. It then reloads the scroller so visible cells read the new
        /// flags.
        /// </summary>
        private void SelectAll(bool isAll)
        {
            for (int i = 0; i < _lstFacebookFriendData.Count; i++)
            {
                _lstFacebookFriendData[i].IsSelected = isAll;
            }

            for (int i = 0; i < _lstFriendItemView.Count; i++)
            {
                if (_lstFriendItemView[i].gameObject.activeSelf)
                {
                    _lstFriendItemView[i].SetCheckbox(isAll);
                }
            }

            if (isAll)
            {
                _totalSelected = _lstFacebookFriendData.Count;
            }
            else
            {
                _totalSelected = 0;
            }
            _quantityUserNickLeft = _totalSelected;
            DisplaySelectedFriendInfo();
            Scroller.ReloadData();
        }

        public void OnClickCloseMe()
        {
            MoveMeToDestroyPos();
        }

        #region Move UI Position
        /// <summary>
        /// Tweens y from its current value to Screen.height * 4 over one second; OnReadyClose then
        /// destroys the panel and tells the game controller it closed.
        /// </summary>
        private void MoveMeToDestroyPos()
        {
            LeanTween.value(gameObject, OnMoveMeToDestroyPosUpdateValue, rt.transform.localPosition.y, Screen.height * 4, 1).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnReadyClose);
        }

        void OnReadyClose()
        {
            Destroy(gameObject);
            GameController.Api.SetUiAction(UiActionName.CloseInvifriend);
        }

        void OnMoveMeToDestroyPosUpdateValue(float val)
        {
            rt.transform.localPosition = new Vector3(rt.transform.localPosition.x, val, rt.transform.localPosition.z);
        }

        private void MoveMeToHidePos()
        {
            rt.transform.localPosition = new Vector3(rt.transform.localPosition.x,
                Screen.height * 4, rt.transform.localPosition.z);
        }

        private void MoveMeToAppearPos()
        {
            LeanTween.value(gameObject, OnMoveMeToAppearPosUpdateValue, rt.transform.localPosition.y, 0, 1).setEase(LeanTweenType.easeOutCubic);
        }

        void OnMoveMeToAppearPosUpdateValue(float val)
        {
            rt.transform.localPosition = new Vector3(rt.transform.localPosition.x, val, rt.transform.localPosition.z);
        }

        #endregion

        #region Local Storing
        private string GetInvitableFriendData()
        {
            return PlayerPrefs.GetString(GetPlayerPrefKey("_InvitableFriend__"), string.Empty);
        }
        private void StoreInvitableFriendData(string jsonData)
        {
            PlayerPrefs.SetString(GetPlayerPrefKey("_InvitableFriend__"), jsonData);
        }

        /// <summary>
        /// Does nothing unless a block is in flight. For example, "a,b,c" with 5 stored invites
        /// stores 8. Clearing the string means a repeat call adds nothing.
        /// </summary>
        private void StoreInvitedFriend()
        {
            if (_strInviteTokenSending != string.Empty)
            {
                RemoveInvitedFriendOutOfInvitableFriend(_strInviteTokenSending);
                var total = _strInviteTokenSending.Split(',').Length + GetTotalInvitedFriend();
                StoreTotalInvitedFriend(total);
                _strInviteTokenSending = string.Empty;
            }
        }

        private int GetTotalInvitedFriend()
        {
            return PlayerPrefs.GetInt(GetPlayerPrefKey("_InvitedFriend__"), 0);
        }
        private void StoreTotalInvitedFriend(int total)
        {

            PlayerPrefs.SetInt(GetPlayerPrefKey("_InvitedFriend__"), total);
        }

        /// <summary>
        /// For example, "_InvitedFriend__" becomes "_InvitedFriend__" plus "_" plus the user id, so
        /// each Facebook account has its own cache and count.
        /// </summary>
        private string GetPlayerPrefKey(string key)
        {
            return string.Concat(key, "_", AccessToken.CurrentAccessToken.UserId);
        }
        #endregion

        #region EnhancedScroller Handle
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _lstFriendData.Count;
        }

        /// <summary>
        /// Every row is 100 high, the same value ProcessListItem divides by.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return 100f;
        }

        /// <summary>
        /// Reuses or creates a cell from CellViewPrefab; the cast needs the prefab to carry a
        /// FriendItemView.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            FriendItemView friendItemView = scroller.GetCellView(CellViewPrefab) as FriendItemView;
            friendItemView.name = "Cell " + dataIndex.ToString();
            friendItemView.SetData(_lstFriendData[dataIndex]);
            return friendItemView;
        }
        #endregion
    }
}
