/*
 * Runs the main side menu: the player info header, currency and star counters, notification badges
 * and the buttons that open shops, scenes and popups. Input arrives in two ways: button handlers
 * raise UI actions through GameController, and the global UI action listener (OnUiActionChange)
 * turns each action into a menu ViewStatus. The ViewState then calls OnMenuStatusChange, which
 * starts a LeanTween slide of the menu. The _isCanMoveMenu flag acts as a lock: most slides and
 * button handlers do nothing while it is false. OnHideComplete and OnShowComplete clear the lock
 * again.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using com.torlabex;
using Farm;
using MyIsland;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

#endregion

public class MenuView : MonoBehaviour
{
    /// <summary>
    /// Duration in seconds of the opening slides (ShowMenu and ShowMenuContent).
    /// </summary>
    private const float TimeTween = 1f;
    /// <summary>
    /// Duration in seconds of the hiding and closing slides (HideMenu and CloseMenu).
    /// </summary>
    private const float TimeTweenClose = 0.3f;
    public RectTransform MCanvas;
    public RectTransform RectMenu;
    public LeaderBoardView LeaderBoard;
    public NewsView News;
    public MyIslandView IslandMap;
    public GameObject ProfileObj;
    public GameObject SettingObj;

    public MissionView MissionUi;

    public MyIslandUiView MyIslandUi;
    public ShowLocalize ChooseLanguage;
    public ChangeSkyBox ChooseSkyBoxBackground;
    public GameObject ObjRightMenu;

    public ImageUIHelper FlagBorderImage;
    public ImageUIHelper FlagImage;
    public ImageUIHelper BorderAvatarImage;
    public RawImage AvatarImage;

    public Text NameText;
    public Text StarText;
    public Text Star2Text;
    public Text GoldText;
    public Text GemText;
    public Text txtVipHours;

    public Text NotifyText;
    public GameObject goCredit;

    public ImageUIHelper FlagImageProfile;
    public ImageUIHelper FlagImageBorderProfile;
    public ImageUIHelper BorderAvatarImageProfile;

    public GameObject NotifyObj;
    public GameObject NotifyIslandObj;
    public GameObject NotifyShopObj;
    public GameObject NotifyNewsObj;
    public GameObject NotifyDailyObj;
    public GameObject NotifyFarm;

    /// <summary>
    /// Holds the current menu status. It is created in Start with OnMenuStatusChange as its change
    /// callback, so every SetStatus call leads to a slide.
    /// </summary>
    private ViewState _menu;
    private Button _btnPlay;
    private Button _btnSpaceView;
    private Button _btnMySpace;
    private Button _btnShop;
    private Button _btnNews;
    private Button _btnLeaderBoard;
    private Button _btnBuyCash;
    private Button _btnDailyBonus;
    private Button _btnInviteFriend;
    private Button _btnSetting;
    private Button _btnFarm;

    /// <summary>
    /// Lock for menu movement. ShowMenu, HideMenu and HideMenuOnButtonSecond set it false, and the
    /// completion callbacks set it true again. Most button handlers return early while it is false,
    /// so clicks made during a slide are ignored.
    /// </summary>
    private bool _isCanMoveMenu = true;

    /// <summary>
    /// The ViewState must exist before the UI action listener is registered, because
    /// OnUiActionChange calls _menu.SetStatus. InitButtonEvent must run before anything calls
    /// CheckOpenButton.
    /// </summary>
    private void Start()
    {
        _menu = new ViewState(OnMenuStatusChange);
        StartCoroutine(WaitingCanvasReady());
        DisplayUserInfo();
        InitButtonEvent();
        GameController.Api.AddUiActionListener(OnUiActionChange);
        GameModel.Api.OnVipChange += OnVipChange;
        GameModel.Api.OnFlagChange += OnFlagChange;
        GameModel.Api.OnNotifyChange += OnNotifyChange;
        GameModel.Api.Me.BaseData.Star.AddLsn(OnStarChange, true);
        GameModel.Api.Me.Gold.AddLsn(OnGoldChange, true);
        GameModel.Api.Me.Gem.AddLsn(OnGemChange, true);
        // The avatar URL is built by putting the player's Facebook id into the configured format
        // string.
        ResourceUtils.SetTextureFromUrl(
            AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, GameModel.Api.Me.BaseData.FacebookId));
    }


    /// <summary>
    /// Sets the total badge count and shows it only when the count is positive. Each per-feature
    /// badge is then switched on or off separately from its own model query.
    /// </summary>
    private void InitNotify()
    {
        var total = GameModel.Api.GetTotalNotify();
        NotifyObj.SetActive(total > 0);
        NotifyText.text = total.ToString();
        NotifyIslandObj.SetActive(GameModel.Api.IsIslandNotify());
        NotifyShopObj.SetActive(GameModel.Api.IsShopNotify());
        NotifyNewsObj.SetActive(GameModel.Api.IsNewsNotify());
        NotifyDailyObj.SetActive(GameModel.Api.IsDailyBonusNotify());
        NotifyFarm.SetActive(GameModel.Api.IsFarmNotify());
    }

    /// <summary>
    /// FlagImage has to be updated first, because the profile flag copies the sprite name that
    /// FlagImage now holds.
    /// </summary>
    private void OnFlagChange()
    {
        FlagImage.SetSprite(GameUtils.GetFlagImage(GameModel.Api.Me.BaseData.CurrentFlag));
        FlagImageProfile.SetSprite(FlagImage.NameTexUi);
    }

    private void OnVipChange()
    {
        DisplayUserInfo();
    }

    /// <summary>
    /// Maps each status to a slide: Show opens the menu, ShowMore slides it out to show the content
    /// panel, Hide and Close move it off-screen. Any other status does nothing.
    /// </summary>
    private void OnMenuStatusChange(ViewStatus val)
    {
        switch (val)
        {
            case ViewStatus.ShowMore:
                ShowMenuContent();
                break;
            case ViewStatus.Show:
                ShowMenu();
                break;
            case ViewStatus.Hide:
                HideMenu();
                break;
            case ViewStatus.Close:
                CloseMenu();
                break;
        }
    }

    private void OnNotifyChange()
    {
        InitNotify();
    }

    /// <summary>
    /// Gems are shown as a raw number, while gold goes through Utils.GetMoneyFormat.
    /// </summary>
    private void OnGemChange(long val)
    {
        GemText.text = val.ToString();
    }

    private void OnGoldChange(long val)
    {
        GoldText.text = Utils.GetMoneyFormat(val);
    }

    /// <summary>
    /// The star count is written to two labels so that both places stay in step.
    /// </summary>
    private void OnStarChange(int val)
    {
        StarText.text = val.ToString();
        Star2Text.text = val.ToString();
    }

    /// <summary>
    /// Polls once per frame until the canvas has a non-zero scale, which avoids a division by zero.
    /// It then sets the menu width to the screen width in canvas units. For example, a
    /// 1080-pixel-wide screen at scale 0.5625 gives 1080 / 0.5625 = 1920. The height is fixed at
    /// 1920.
    /// </summary>
    private IEnumerator WaitingCanvasReady()
    {
        while (true)
        {
            if (MCanvas.localScale.x != 0)
            {
                RectMenu.sizeDelta = new Vector2(Screen.width/MCanvas.localScale.x, 1920);
                yield break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Also called again on every VIP change, because the border sprites for the flag and the
    /// avatar depend on IsVip.
    /// </summary>
    public void DisplayUserInfo()
    {
        NameText.text = GameModel.Api.Me.BaseData.PlayerName;
        var isvip = GameModel.Api.Me.IsVip();
        FlagBorderImage.SetSprite(GameUtils.GetBorderFlagImage(isvip));
        BorderAvatarImage.SetSprite(GameUtils.GetBorderAvatarImage(isvip));
        FlagImage.SetSprite(GameUtils.GetFlagImage(GameModel.Api.Me.BaseData.CurrentFlag));

        // The profile copies read NameTexUi from the header images, so they must come after the
        // header sprites are set.
        FlagImageProfile.SetSprite(FlagImage.NameTexUi);
        FlagImageBorderProfile.SetSprite(FlagBorderImage.NameTexUi);
        BorderAvatarImageProfile.SetSprite(BorderAvatarImage.NameTexUi);
    }

    private void OnTimeVipStop()
    {
        // Fills the localized VIP hours text with a fixed "0h" argument.
        txtVipHours.text = LanguageManager.api.GetKey("ID_VIP_HOUR", new[] {"0h"});
    }

    private void OnUpdateTimeVip(float val)
    {
        // The label may be unassigned, so the update is skipped in that case.
        if (txtVipHours != null)
        {
            txtVipHours.text = LanguageManager.api.GetKey("ID_VIP_HOUR", new[] {GameUtils.GetTextTime(val)});
        }
    }

    /// <summary>
    /// Central dispatcher for global UI actions. Actions that open a full-screen view or popup set
    /// the menu to Close. Actions that close such a view, or go back to normal, set it to Hide.
    /// ShowMenu and ShowContentMenu move the menu between its two open positions.
    /// </summary>
    public void OnUiActionChange(UiActionName val)
    {
        switch (val)
        {
            case UiActionName.ShowMenu:
                _menu.SetStatus(ViewStatus.Show);
                break;
            case UiActionName.ShowContentMenu:
                _menu.SetStatus(ViewStatus.ShowMore);
                break;
            case UiActionName.CloseMenu:
            case UiActionName.HideAllUi:
            case UiActionName.ShowIslands:
            case UiActionName.ShowLeaderBoard:
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowMission:
                MissionUi.Init();
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowVipInfo:

                // The VIP info prefab is loaded from Resources and placed under the object tagged
                // "2dui". Scale is reset to one, and size delta and position are set to zero, so
                // it takes the rectangle its anchors define within that parent.
                var vipInfoParent = GameObject.FindGameObjectWithTag("2dui").transform;
                var vipInfo = Instantiate(Resources.Load<Transform>("General/VipInfo"));
                vipInfo.SetParent(vipInfoParent);
                vipInfo.localScale = Vector3.one;

                RectTransform rectTransform = vipInfo.GetComponent<RectTransform>();
                rectTransform.sizeDelta = Vector2.zero;
                rectTransform.anchoredPosition = Vector2.zero;
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowFirstGift:

                var firstGiftParent = GameObject.FindGameObjectWithTag("2dui").transform;
                var firstGift = Instantiate(Resources.Load<Transform>("General/FirstGift"));
                // Init is called on the first gift popup before it is given a parent. Parenting
                // and layout are done in the same way as for the VIP info popup.
                firstGift.GetComponent<FirstGiftView>().Init();

                firstGift.SetParent(firstGiftParent);
                firstGift.localScale = Vector3.one;

                RectTransform rectTransform2 = firstGift.GetComponent<RectTransform>();
                rectTransform2.sizeDelta = Vector2.zero;
                rectTransform2.anchoredPosition = Vector2.zero;
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowNews:
                News.Init();
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowInviteFriend:
                ShowInviteFriend();
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowCashShopGold:
                ShowCashShop(ShopItemDataType.gold);
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowCashShopGem:
                ShowCashShop(ShopItemDataType.gem);
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowCashShopVip:
                ShowCashShop(ShopItemDataType.vip);
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowCashShopSpin:
                ShowCashShop(ShopItemDataType.spin);
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowCashShopItem:
                ShowCashShop(ShopItemDataType.item);
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.HideMenu:
            case UiActionName.ShowShop:
            case UiActionName.ShowNormal:
            case UiActionName.CloseIslands:
            case UiActionName.CloseLeaderBoard:
            case UiActionName.CloseNews:
            case UiActionName.CloseInvifriend:
            case UiActionName.CloseCashShop:
            case UiActionName.CloseMission:
            case UiActionName.CloseVipInfo:
            case UiActionName.CloseFirstGift:
                _menu.SetStatus(ViewStatus.Hide);
                break;
            // Leaving the farm or the boss scene brings the island UI back before the menu returns
            // to its hidden position.
            case UiActionName.CloseFarm:
            case UiActionName.CloseSanBoss:
                MyIslandUi.Show();
                _menu.SetStatus(ViewStatus.Hide);
                break;
            // The menu is closed first, and the farm is then loaded in place of the island view.
            case UiActionName.ShowFarm:
                _menu.SetStatus(ViewStatus.Close);
                ShowFarm();
                break;
            // The boss and gacha actions also close the island UI before the scene state changes.
            case UiActionName.ShowSanBoss:
                _menu.SetStatus(ViewStatus.Close);
                MyIslandUi.Close();
                GameController.Api.SetSceneState(SceneName.HunterBoss);
                break;
            case UiActionName.ShowGacha:
                _menu.SetStatus(ViewStatus.Close);
                MyIslandUi.Close();
                GameController.Api.SetSceneState(SceneName.Gacha);
                break;
            case UiActionName.ShowPetScreen:
                _menu.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ClosePetScreen:
                _menu.SetStatus(ViewStatus.Hide);
                break;
        }
    }

    /// <summary>
    /// Tween step callback. It writes the tweened value to the x position of this component's own
    /// RectTransform and keeps y at 0.
    /// </summary>
    private void UpdateValue(float val)
    {
        GetComponent<RectTransform>().anchoredPosition = new Vector2(val, 0);
    }

    /// <summary>
    /// Slides to x = -640 over 0.3 s with an overshoot ease. It locks movement until OnHideComplete
    /// runs. If a slide is already running, the call is ignored.
    /// </summary>
    private void HideMenu()
    {
        if (_isCanMoveMenu)
        {
            LeanTween.value(
                gameObject, UpdateValue, RectMenu.anchoredPosition.x, -640, TimeTweenClose).setEase(
                    LeanTweenType.easeOutBack).
                setOnComplete(OnHideComplete);
            _isCanMoveMenu = false;
        }
    }

    /// <summary>
    /// Second-click hide. It does nothing while a slide is running or when the status is already
    /// Hide. Otherwise it raises HideMenu through the controller, keeps the right-hand buttons
    /// visible and takes the lock.
    /// </summary>
    public void HideMenuOnButtonSecond()
    {
        if (_isCanMoveMenu)
        {
            if (_menu.GetStatus() == ViewStatus.Hide)
            {
                return;
            }
            GameController.Api.SetUiAction(UiActionName.HideMenu);
            ObjRightMenu.SetActive(true);
            _isCanMoveMenu = false;
            SoundFxController.Api.PlayClickOnMenu();
        }
    }

    /// <summary>
    /// The click sound plays even when the lock blocks the slide. The slide goes to x = 0 over 1 s,
    /// and OnShowComplete releases the lock.
    /// </summary>
    public void ShowMenu()
    {
        SoundFxController.Api.PlayClickOnMenu();
        if (_isCanMoveMenu)
        {
            ObjRightMenu.SetActive(true);
            LeanTween.value(
                gameObject, UpdateValue, RectMenu.anchoredPosition.x, 0, TimeTween).setEase(LeanTweenType.easeOutCirc).
                setOnComplete(OnShowComplete);
            _isCanMoveMenu = false;
        }
    }

    /// <summary>
    /// Releases the lock. The right-hand buttons stay visible only if the status is Show by the
    /// time the slide ends. The profile and settings panels are always hidden.
    /// </summary>
    private void OnHideComplete()
    {
        _isCanMoveMenu = true;
        var isshow = _menu.GetStatus() == ViewStatus.Show;
        ObjRightMenu.SetActive(isshow);
        ProfileObj.SetActive(false);
        SettingObj.SetActive(false);
    }

    private void OnShowComplete()
    {
        _isCanMoveMenu = true;
    }

    /// <summary>
    /// Slides further off-screen than HideMenu, to -910. It neither checks nor sets the lock, yet
    /// it still ends in OnHideComplete, which releases the lock.
    /// </summary>
    private void CloseMenu()
    {
        LeanTween.value(
            gameObject, UpdateValue, RectMenu.anchoredPosition.x, -910, TimeTweenClose).setEase(LeanTweenType.easeOutBack).
            setOnComplete(OnHideComplete);
    }

    /// <summary>
    /// Slides to the menu width set by WaitingCanvasReady, which uncovers the content panel. There
    /// is no completion callback, so the lock is left as it is.
    /// </summary>
    private void ShowMenuContent()
    {
        LeanTween.value(
            gameObject, UpdateValue, RectMenu.anchoredPosition.x, RectMenu.sizeDelta.x, TimeTween).setEase(
                LeanTweenType.easeOutCirc);
    }

    /// <summary>
    /// Ignored until the controller is ready and while a tutorial runs. A first click opens the
    /// menu. A click while it is shown expands it to the content view.
    /// </summary>
    public void MenuOnclick()
    {
        if (!GameController.Api.IsReady || GameController.Api.isTutorialRunning)
        {
            return;
        }

        if (_menu.GetStatus() == ViewStatus.Show)
        {
            GameController.Api.SetUiAction(UiActionName.ShowContentMenu);
        }
        else
        {
            GameController.Api.SetUiAction(UiActionName.ShowMenu);
        }
    }

    /// <summary>
    /// Collapses the expanded content back to the plain Show position.
    /// </summary>
    public void CloseContentMenuOnclick()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowMenu);
    }

    /// <summary>
    /// Switches the content panel to the profile, requests the list of skybox backgrounds (answered
    /// in CreateIconBackground) and expands the menu.
    /// </summary>
    public void AvatarOnclick()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        SettingObj.SetActive(false);
        ProfileObj.SetActive(true);
        GameService.Api.RequestGetSkyboxBackground(CreateIconBackground);
        GameController.Api.SetUiAction(UiActionName.ShowContentMenu);
    }

    /// <summary>
    /// Reads the response dictionary from objs[0] and takes its "lnsk" list. Each entry is turned
    /// into a SkyBoxData from its "isactive", "id" and "asset" values. The list is passed on in the
    /// same order to the skybox chooser.
    /// </summary>
    private void CreateIconBackground(object[] objs)
    {
        var data = (Dictionary<string, object>)objs[0];
        var list = Utils.Get<List<object>>(data, "lnsk", true);
        var listSkyBoxData = new List<SkyBoxData>();
        for (var i = 0; i < list.Count; i++)
        {
            var skyBox = list[i] as Dictionary<string, object>;
            var isActive = Utils.Get<bool>(skyBox, "isactive", true);
            var id = Utils.Get<int>(skyBox, "id", true);
            var asset = Utils.Get<string>(skyBox, "asset", true);
            listSkyBoxData.Add(new SkyBoxData {isActive = isActive, id = id, nameSkybox = asset});
        }
        ChooseSkyBoxBackground.CreateIconBackground(listSkyBoxData);
    }

    private void InitButtonEvent()
    {
        // Every button is looked up by name under Panel_Right/Menu, so renaming an object in that
        // hierarchy breaks this lookup.
        var btnListTransform = transform.FindChild("Panel_Right").FindChild("Menu").transform;
        _btnPlay = btnListTransform.FindChild("btnPlay").GetComponent<Button>();
        _btnSpaceView = btnListTransform.FindChild("btnSpaceView").GetComponent<Button>();
        _btnMySpace = btnListTransform.FindChild("btnMySpace").GetComponent<Button>();
        _btnShop = btnListTransform.FindChild("btnShop").GetComponent<Button>();
        _btnNews = btnListTransform.FindChild("btnNews").GetComponent<Button>();
        _btnLeaderBoard = btnListTransform.FindChild("btnLeaderBoard").GetComponent<Button>();
        _btnBuyCash = btnListTransform.FindChild("btnBuyCash").GetComponent<Button>();
        _btnDailyBonus = btnListTransform.FindChild("btnDailyBonus").GetComponent<Button>();
        _btnInviteFriend = btnListTransform.FindChild("btnInviteFriend").GetComponent<Button>();
        _btnSetting = btnListTransform.FindChild("btnSetting").GetComponent<Button>();
        _btnFarm = btnListTransform.FindChild("btnFarm").GetComponent<Button>();
        _btnPlay.onClick.AddListener(OnBtnPlayClicked);
        _btnSpaceView.onClick.AddListener(OnBtnSpaceViewClicked);
        _btnMySpace.onClick.AddListener(OnBtnMySpaceClicked);
        _btnShop.onClick.AddListener(OnBtnShopClicked);
        _btnNews.onClick.AddListener(OnBtnNewsClicked);
        _btnLeaderBoard.onClick.AddListener(OnBtnLeaderBoardClicked);
        _btnBuyCash.onClick.AddListener(OnBtnBuyCashClicked);
        _btnDailyBonus.onClick.AddListener(OnBtnDailyBonusClicked);
        _btnInviteFriend.onClick.AddListener(OnBtnInviteFriendClicked);
        _btnSetting.onClick.AddListener(OnBtnSettingClicked);
        _btnFarm.onClick.AddListener(OnBtnFarmClicked);
        // Must run after _btnDailyBonus has been assigned above.
        CheckOpenButton();
    }

    /// <summary>
    /// Each handler below needs the controller to be ready and no slide to be running. Play hides
    /// the menu and then moves to the Spin scene with CloseShop.
    /// </summary>
    private void OnBtnPlayClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.HideMenu);
        GameController.Api.SetSceneState(SceneName.Spin, UiActionName.CloseShop, true);
    }

    private void OnBtnSpaceViewClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.HideMenu);
        GameController.Api.SetSceneState(SceneName.Home, UiActionName.HideShop, false);
    }

    /// <summary>
    /// Opens the island map. The ShowIslands action closes the menu through OnUiActionChange.
    /// </summary>
    private void OnBtnMySpaceClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowIslands);
        IslandMap.Show();
    }

    private void OnBtnShopClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.HideMenu);
        GameController.Api.SetSceneState(SceneName.Home, UiActionName.ShowShop, false);
    }

    private void OnBtnNewsClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowNews);
    }

    /// <summary>
    /// The leaderboard is initialized before the scene change, which then requests ShowLeaderBoard.
    /// </summary>
    private void OnBtnLeaderBoardClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        LeaderBoard.Init();
        GameController.Api.SetUiAction(UiActionName.HideMenu);
        GameController.Api.SetSceneState(SceneName.Spin, UiActionName.ShowLeaderBoard, true);
    }

    private void OnBtnBuyCashClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowCashShopSpin);
    }

    private void OnBtnDailyBonusClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.HideMenu);
        GameController.Api.SetSceneState(SceneName.Daily, UiActionName.CloseShop, true);
    }

    private void OnBtnInviteFriendClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowInviteFriend);
    }

    /// <summary>
    /// Creates the invite-friend popup from a BundleData prefab under the main canvas. The
    /// sizeDelta is set last and overrides the zero offsets, so the final size is 960 × 1600
    /// relative to its anchors.
    /// </summary>
    private void ShowInviteFriend()
    {
        var bundleData = new BundleData();
        var popup = bundleData.GetPrefabInviteFriend();
        var inviteFriend = Instantiate(popup);
        inviteFriend.transform.SetParent(MCanvas);
        inviteFriend.transform.localScale = new Vector3(1f, 1f, 1f);
        RectTransform rectTransform = inviteFriend.GetComponent<RectTransform>();
        rectTransform.offsetMax = new Vector2(0, 0);
        rectTransform.offsetMin = new Vector2(0, 0);
        rectTransform.sizeDelta = new Vector2(960, 1600);
    }

    /// <summary>
    /// Loading and placing the shop is left to ShopContainerView. This method only passes the shop
    /// type and the canvas.
    /// </summary>
    private void ShowCashShop(ShopItemDataType shopType)
    {
        ShopContainerView.LoadMe(shopType, MCanvas);
    }

    /// <summary>
    /// Mirror of AvatarOnclick: shows the settings panel instead of the profile and builds the
    /// language flags before expanding the menu.
    /// </summary>
    private void OnBtnSettingClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        ProfileObj.SetActive(false);
        SettingObj.SetActive(true);
        ChooseLanguage.CreateFlag();
        GameController.Api.SetUiAction(UiActionName.ShowContentMenu);
    }

    public void OnShowCreditClick()
    {
        goCredit.SetActive(true);
    }

    public void OnHideCreditClick()
    {
        goCredit.SetActive(false);
    }

    public void OnClickGold()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowCashShopGold);
    }

    public void OnClickGem()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowCashShopGem);
    }

    public void OnClickVip()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }
        GameController.Api.SetUiAction(UiActionName.ShowCashShopVip);
    }

    /// <summary>
    /// When the model does not allow entering the farm, the configured lock message is shown and
    /// nothing else happens. Otherwise it requests ShowFarm and closes the menu directly, without
    /// the controller.
    /// </summary>
    private void OnBtnFarmClicked()
    {
        if (!GameController.Api.IsReady || !_isCanMoveMenu)
        {
            return;
        }

        if (!GameModel.Api.AllowEnterFarm())
        {
            GameController.Api.ShowMessageBox(GameModel.Api.Config.lockFarmMessageShowFarm);
            return;
        }
        GameController.Api.SetSceneState(SceneName.Home, UiActionName.ShowFarm, false);
        _menu.SetStatus(ViewStatus.Close);
    }

    /// <summary>
    /// Checks only readiness, not the movement lock, before requesting the boss action in the Home
    /// scene.
    /// </summary>
    private void OnBtnGoToBossClicked()
    {
        if (!GameController.Api.IsReady)
        {
            return;
        }
        GameController.Api.SetSceneState(SceneName.Home, UiActionName.ShowSanBoss, false);
    }

    /// <summary>
    /// Turns off the Island object under 3dui/Cam_My_Island so that the loaded farm shows in its
    /// place.
    /// </summary>
    private void ShowFarm()
    {
        FarmManager.LoadMe();
        MyIslandUi.Close();
        GameObject.FindGameObjectWithTag("3dui").transform.FindChild("Cam_My_Island").FindChild("Island").gameObject.
            SetActive(false);
    }

    /// <summary>
    /// Shows the daily bonus button only when the config's IsOpenFlipCard flag is set.
    /// </summary>
    public void CheckOpenButton()
    {
        _btnDailyBonus.gameObject.SetActive(GameModel.Api.Config.IsOpenFlipCard);
    }
}
