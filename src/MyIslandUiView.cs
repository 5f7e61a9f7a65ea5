/*
 * Overlays the player's island with "fix" buttons for the ship, tree, house, pet and icon. Show
 * places each button at its item's UI position and makes it visible only while that item's status
 * is Broken. Each click handler checks readiness and gold, then either opens the cash-gold box or
 * requests a rebuild. The server callback calls Show again, so the buttons reflect the new
 * statuses.
 */
using UnityEngine;

public class MyIslandUiView : MonoBehaviour
{
    public IslandView MyIsland;
    public IslandNameTagView NameTag;
    public GameObject FixTree;
    public GameObject FixHouse;
    public GameObject FixPet;
    public GameObject FixShip;
    public GameObject FixIcon;

    public void Awake()
    {
        // Sets up the name tag once, when the overlay first wakes.
        NameTag.Init();
    }
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
    public void Show()
    {
        this.gameObject.SetActive(true);
        BasePlayerData p = GameModel.Api.Me.BaseData;

        FixShip.transform.position = MyIsland.GetPosUi(ItemType.Ship);
        FixTree.transform.position = MyIsland.GetPosUi(ItemType.Tree);
        FixHouse.transform.position = MyIsland.GetPosUi(ItemType.House);
        FixPet.transform.position = MyIsland.GetPosUi(ItemType.Pet);
        FixIcon.transform.position = MyIsland.GetPosUi(ItemType.Icon);

        FixHouse.SetActive(p.StatusHouse == ItemStatus.Broken);
        FixTree.SetActive(p.StatusTree == ItemStatus.Broken);
        FixPet.SetActive(p.StatusPet == ItemStatus.Broken);
        FixShip.SetActive(p.StatusShip == ItemStatus.Broken);
        FixIcon.SetActive(p.StatusIcon == ItemStatus.Broken);
        MyIsland.ChangePetAnimationToStand();
    }

    /// <summary>
    /// Ignored while GameController is not ready. The price index is one less than the item level,
    /// so LevelTree 1 looks up price index 0. If gold is short, GoldTemp receives the amount from
    /// GetGoldEnoughBuyItem before the cash-gold box opens, and no request is sent. The other four
    /// handlers follow the same steps for their own item type.
    /// </summary>
    public void OnFixTreeClick()
    {
        if (GameController.Api.IsReady == false)
        {
            return;
        }
        int level = GameModel.Api.Me.BaseData.LevelTree - 1; 
        if (!GameModel.Api.Me.IsEnoughGold(GameModel.Api.GetPriceItem(ItemType.Tree, level)))
        {
            GameModel.Api.GoldTemp = GameModel.Api.Me.GetGoldEnoughBuyItem(GameModel.Api.GetPriceItem(ItemType.Tree, level));
            GameController.Api.ShowMessageBox(MessageBoxType.CashGold);
            return;
        }
        // The item type is sent as its integer enum value.
        GameService.Api.RequestBuildIsland((int)ItemType.Tree, OnFixComplete);
    }
    public void OnFixHouseClick()
    {
        if (GameController.Api.IsReady == false)
        {
            return;
        }
        int level = GameModel.Api.Me.BaseData.LevelHouse - 1; 
        if (!GameModel.Api.Me.IsEnoughGold(GameModel.Api.GetPriceItem(ItemType.House, level)))
        {
            GameModel.Api.GoldTemp = GameModel.Api.Me.GetGoldEnoughBuyItem(GameModel.Api.GetPriceItem(ItemType.House, level));
            GameController.Api.ShowMessageBox(MessageBoxType.CashGold);
            return;
        }
        GameService.Api.RequestBuildIsland((int)ItemType.House, OnFixComplete);
    }
    public void OnFixPetClick()
    {
        if (GameController.Api.IsReady == false)
        {
            return;
        }
        int level = GameModel.Api.Me.BaseData.LevelPet - 1; 
        if (!GameModel.Api.Me.IsEnoughGold(GameModel.Api.GetPriceItem(ItemType.Pet, level)))
        {
            GameModel.Api.GoldTemp = GameModel.Api.Me.GetGoldEnoughBuyItem(GameModel.Api.GetPriceItem(ItemType.Pet, level));
            GameController.Api.ShowMessageBox(MessageBoxType.CashGold);
            return;
        }
        GameService.Api.RequestBuildIsland((int)ItemType.Pet, OnFixComplete);
    }
    public void OnFixShipClick()
    {
        if (GameController.Api.IsReady == false)
        {
            return;
        }
        int level = GameModel.Api.Me.BaseData.LevelShip - 1; 
        if (!GameModel.Api.Me.IsEnoughGold(GameModel.Api.GetPriceItem(ItemType.Ship, level)))
        {
            GameModel.Api.GoldTemp = GameModel.Api.Me.GetGoldEnoughBuyItem(GameModel.Api.GetPriceItem(ItemType.Ship, level));
            GameController.Api.ShowMessageBox(MessageBoxType.CashGold);
            return;
        }
        GameService.Api.RequestBuildIsland((int)ItemType.Ship, OnFixComplete);
    }
    public void OnFixIconClick()
    {
        if (GameController.Api.IsReady == false)
        {
            return;
        }
        int level = GameModel.Api.Me.BaseData.LevelIcon - 1; 
        if (!GameModel.Api.Me.IsEnoughGold(GameModel.Api.GetPriceItem(ItemType.Icon, level)))
        {
            GameModel.Api.GoldTemp = GameModel.Api.Me.GetGoldEnoughBuyItem(GameModel.Api.GetPriceItem(ItemType.Icon, level));
            GameController.Api.ShowMessageBox(MessageBoxType.CashGold);
            return;
        }
        GameService.Api.RequestBuildIsland((int)ItemType.Icon, OnFixComplete);
    }

    /// <summary>
    /// The response data is not read; redrawing through Show picks up the updated statuses.
    /// </summary>
    public void OnFixComplete(object[] val)
    {
        this.Show();
    }
}
