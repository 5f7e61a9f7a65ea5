/*
 * Runs the slide-in build shop panel. A ViewState turns global UI actions into Show, Hide or
 * Close, and each of these tweens the panel's vertical anchored position. On Start the view
 * subscribes to UI actions and island changes, then builds five item views (house, tree, pet,
 * ship, icon) for each house price level, with matching rows stacked at the same offset in their
 * groups. Clicking an item checks the player's gold and then asks the game service to build. The
 * completions of the show and hide tweens also chain the shop tutorials: ending the show-shop
 * tutorial arms the build tutorial, which then hands off to the home view.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopView : MonoBehaviour
{
    /// <summary>
    /// These are the tween duration in seconds and the target y positions for shown and closed.
    /// Hidden is y = 0.
    /// </summary>
    private const float TimeTween = 0.5f;
    private const int ShowPos = 1400;
    private const int ClosePos = -200;

    public GameObject ContainGroup;
    public Transform GroupTree;
    public Transform GroupShip;
    public Transform GroupPet;
    public Transform GroupHouse;
    public Transform GroupIcon;
    public Transform ItemShop;
    public RectTransform MySelfTransform;
    bool _isOpenShop;
    ViewState _viewStatus;
    List<ItemShopView> _item;

    public ManageTut tutShowShop, tutBuild;
    public RectTransform panelMaskTutorial;
    public HomeView homeView;

    /// <summary>
    /// Row i (i ≥ 1) uses entry i - 1 as the height of the row above, so these five entries cover
    /// rows 1 to 5.
    /// </summary>
    private readonly int[] _itemPos = { 113, 141, 150, 170, 216 };

    void Start()
    {
        GameController.Api.AddUiActionListener(OnUiActionChange);
        GameModel.Api.OnNewIslandChange += OnNewIslandChange;
        // The ViewState gets OnStatusChange as its callback, so it has to exist before UI actions
        // start being handled.
        _viewStatus = new ViewState(OnStatusChange);
        InitUi();
    }

    /// <summary>
    /// On a new island the container is shown again and every existing item view is refreshed. The
    /// views aren't rebuilt, so their count stays the one set up at Start.
    /// </summary>
    void OnNewIslandChange()
    {
        ContainGroup.SetActive(true);
        foreach (var itemShopView in _item)
        {
            itemShopView.InitView();
        }
    }

    private void OnStatusChange(ViewStatus val)
    {
        switch (val)
        {
            case ViewStatus.Show:
                Show();
                break;
            case ViewStatus.Hide:
                Hide();
                break;
            case ViewStatus.Close:
                Close();
                break;
        }
    }

    private void OnUiActionChange(UiActionName val)
    {
        // Opening another screen or menu closes the shop. Closing those screens only hides the
        // shop back to y = 0, and only in the Home scene. The boss and pet screens are the
        // exception: closing them hides the shop in any scene.
        switch (val)
        {
            case UiActionName.ShowMenu:
            case UiActionName.ShowContentMenu:

            case UiActionName.CloseShop:
            case UiActionName.HideAllUi:

            case UiActionName.ShowIslands:
            case UiActionName.ShowLeaderBoard:
            case UiActionName.ShowNews:
            case UiActionName.ShowInviteFriend:
            case UiActionName.ShowCashShopGold:
            case UiActionName.ShowCashShopSpin:
            case UiActionName.ShowCashShopGem:
            case UiActionName.ShowCashShopVip:
            case UiActionName.ShowCashShopItem:
            case UiActionName.ShowMission:
            case UiActionName.ShowVipInfo:
            case UiActionName.ShowFirstGift:
            case UiActionName.ShowFarm:
            case UiActionName.ShowSanBoss:
            case UiActionName.ShowPetScreen:
                _viewStatus.SetStatus(ViewStatus.Close);
                break;
            case UiActionName.ShowShop:
                _viewStatus.SetStatus(ViewStatus.Show);
                break;
            case UiActionName.HideMenu:
            case UiActionName.CloseIslands:
            case UiActionName.CloseLeaderBoard:
            case UiActionName.CloseNews:
            case UiActionName.CloseInvifriend:
            case UiActionName.CloseCashShop:
            case UiActionName.CloseMission:
            case UiActionName.CloseVipInfo:
            case UiActionName.CloseFirstGift:
            case UiActionName.CloseFarm:
                if (GameController.Api.GetSceneState() == SceneName.Home)
                {
                    _viewStatus.SetStatus(ViewStatus.Hide);
                }
                break;
            case UiActionName.HideShop:
            case UiActionName.ShowNormal:
                if (GameController.Api.GetSceneState() == SceneName.Home)
                {
                    _viewStatus.SetStatus(ViewStatus.Hide);
                }
                break;
            case UiActionName.CloseSanBoss:
            case UiActionName.ClosePetScreen:
                _viewStatus.SetStatus(ViewStatus.Hide);
                break;
        }
    }

    public void TitleOnclick()
    {
        if (!GameController.Api.IsReady) return;
        // The title works as a toggle. It hides the shop only while the status is Show, and
        // otherwise shows it.
        GameController.Api.SetUiAction(_viewStatus.GetStatus() == ViewStatus.Show
            ? UiActionName.HideShop
            : UiActionName.ShowShop);
    }

    void InitUi()
    {
        _item = new List<ItemShopView>();

        var data = GameModel.Api.Me.BaseData.CurrentIsland;
        // One prefab is loaded once and instantiated five times per row.
        var prefabItem = Resources.Load<GameObject>("General/Item_Shop");
        float pos = 0;

        for (int i = 0; i < data.House.Price.Length; i++)
        {
            // Row 0 sits at 0 + 20 + 5 = 25, row 1 at 25 + 113 + 5 = 143, and row 2 at 143 + 141 +
            // 5 = 289. Each row adds the height of the row above plus a 5 unit gap.
            var calculatePos = pos + ((i != 0 ? _itemPos[Mathf.Max(0, i - 1)] : 20) + 5);// shop items differ in height

            var itemHome = GameObject.Instantiate(prefabItem).GetComponent<ItemShopView>();
            itemHome.Init(ItemType.House, i, GroupHouse, calculatePos, ItemOnclick);

            var itemTree = GameObject.Instantiate(prefabItem).GetComponent<ItemShopView>();
            itemTree.Init(ItemType.Tree, i, GroupTree, calculatePos, ItemOnclick);

            var itemPet = GameObject.Instantiate(prefabItem).GetComponent<ItemShopView>();
            itemPet.Init(ItemType.Pet, i, GroupPet, calculatePos, ItemOnclick);

            var itemShip = GameObject.Instantiate(prefabItem).GetComponent<ItemShopView>();
            itemShip.Init(ItemType.Ship, i, GroupShip, calculatePos, ItemOnclick);

            var itemIcon = GameObject.Instantiate(prefabItem).GetComponent<ItemShopView>();
            itemIcon.Init(ItemType.Icon, i, GroupIcon, calculatePos, ItemOnclick);

            // The running offset carries into the next row.
            pos = calculatePos;

            //Pos Item in SHOP
            _item.Add(itemHome);
            _item.Add(itemTree);
            _item.Add(itemPet);
            _item.Add(itemShip);
            _item.Add(itemIcon);
        }

        // Items are activated and their views set up only after every row has been created and
        // positioned.
        foreach (var itemShopView in _item)
        {
            itemShopView.gameObject.SetActive(true);
            itemShopView.InitView();
        }
    }

    void ItemOnclick(ItemType type, int level)
    {
        if (!GameController.Api.IsReady) return;

        // When gold falls short, GoldTemp stores the amount from GetGoldEnoughBuyItem for the
        // cash-gold message box, and no build request is sent.
        var price = GameModel.Api.GetPriceItem(type, level);
        if(!GameModel.Api.Me.IsEnoughGold(price))
        {
            GameModel.Api.GoldTemp = GameModel.Api.Me.GetGoldEnoughBuyItem(price);
            GameController.Api.ShowMessageBox(MessageBoxType.CashGold);
            return;
        }

        GameController.Api.ShowLoadingBox();
        // Only the item type is sent, cast to int. The clicked level isn't part of the request.
        GameService.Api.RequestBuildIsland((int)type, OnSubmitComplete);
    }

    private void OnSubmitComplete(object[] val)
    {
        // A successful build hides the shop through the same UI action path that the title toggle
        // uses.
        GameController.Api.SetUiAction(UiActionName.HideShop);
    }

    void Show()
    {
        // Ignored once the shop has finished opening, until it hides or closes. The flag is set only
        // when the show tween completes.
        if (_isOpenShop) return;
        ContainGroup.SetActive(true);
        // The tween starts from the current y, so an interrupted tween carries on from where it
        // stopped. easeOutBack overshoots the target slightly before it settles.
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, ShowPos, TimeTween)
            .setEase(LeanTweenType.easeOutBack)
            .setOnComplete(ShowComplete);
    }

    void Hide()
    {
        // Hide slides the panel back to y = 0 but leaves ContainGroup active until HideComplete
        // runs.
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, 0, TimeTween)
            .setEase(LeanTweenType.easeOutBack)
            .setOnComplete(HideComplete);
    }

    void Close()
    {
        // The flag is cleared at once, so a later Show can run before this tween ends. Close has
        // no completion callback, so ContainGroup stays active.
        _isOpenShop = false;
        LeanTween.value(gameObject, OnUpdatePos, MySelfTransform.anchoredPosition.y, ClosePos, TimeTween)
            .setEase(LeanTweenType.easeOutBack);
    }

    private void OnUpdatePos(float val)
    {
        // x is pinned to 0 on every tween update.
        MySelfTransform.anchoredPosition = new Vector2(0, val);
    }

    void ShowComplete()
    {
        // The build tutorial starts when the shop finishes opening, provided the end of the
        // show-shop tutorial has armed it.
        if (GameController.Api.isRunTutorialBuild == true)
            RunTutorialBuild();

        _isOpenShop = true;
    }

    void HideComplete()
    {
        // The show-shop tutorial starts on any hide completion while its flag is set. This check
        // comes before the open check, so it also runs when the shop was never opened.
        if (GameController.Api.isRunTutorialShowShop == true)
            RunTutorialShowShop();

        if (!_isOpenShop) return;
        ContainGroup.SetActive(false);
        _isOpenShop = false;
    }

    void RunTutorialShowShop()
    {
        tutShowShop.gameObject.SetActive(true);
        tutShowShop.SetData(GameModel.Api.Config.tutorialData);
        tutShowShop.RequestTutorial(GameModel.Api.Config.tutorialIdShowShop);
        // The handler unsubscribes itself when it runs, so each tutorial run leaves no extra
        // subscription behind.
        tutShowShop.OnEndTutorials += OnEndTutorialShowShop;
    }

    void OnEndTutorialShowShop()
    {
        tutShowShop.OnEndTutorials -= OnEndTutorialShowShop;
        tutShowShop.gameObject.SetActive(false);
        GameController.Api.isRunTutorialShowShop = false;
        // Ending one tutorial arms the next, which starts the next time the shop finishes opening.
        GameController.Api.isRunTutorialBuild = true;
    }

    void RunTutorialBuild()
    {
        tutBuild.gameObject.SetActive(true);
        tutBuild.SetData(GameModel.Api.Config.tutorialData);
        tutBuild.RequestTutorial(GameModel.Api.Config.tutorialIdBuild);
        tutBuild.OnEndTutorials += OnEndTutorialBuild;
    }

    void OnEndTutorialBuild()
    {
        tutBuild.OnEndTutorials -= OnEndTutorialBuild;
        tutBuild.gameObject.SetActive(false);
        GameController.Api.isRunTutorialBuild = false;
        // Ending the build tutorial also clears the first-spin flag, hides the tutorial mask and
        // hands over to the home view's pet manager tutorial.
        GameModel.Api.Me.isFirstSpin = false;
        panelMaskTutorial.gameObject.SetActive(false);
        homeView.RunTutorialGotoPetManager();
    }
}
