/*
 * Shows one special shop item with its price, owned count, sale badge and an optional quantity
 * editor, and buys it through the game service. Init has to run before the other members, because
 * they read the stored data and container. Awake and OnDestroy pair the subscriptions to the
 * controller's item-change and package-bought events. Items of type UuDai follow their own path.
 * While their remaining time is positive, a named timer counts down in the description and makes
 * the item buyable again at zero. Clicking buy on them switches the container to the gem tab
 * instead of buying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpecialItemView : MonoBehaviour
{
    public Text NameText;
    public Text DesText;
    public Text2 PriceText;
    public Text QuantityText;
    public Text LabelDiscount;
    public InputField QuantityBuyText;
    public ImageUIHelper IconImage;
    public Button BuyButton;
    public GameObject SaleOffObj;
    public GameObject ObjModifyQuantity;
    int _quantitybuy;
    SpecialItemInfo _data;
    ShopContainerView _shopContainerView;

    void OnDestroy()
    {
        // The timer name has to match the one InitTime builds, so an item with Id 7 uses
        // timeshop7.
        Timer.Api.Stop("timeshop" + _data.Id, false);
        GameController.Api.OnSpecialItemChange -= OnShopChange;
        GameController.Api.OnBuyItemPackage -= OnBuyItemPackage;
    }

    void Awake()
    {
        GameController.Api.OnSpecialItemChange += OnShopChange;
        GameController.Api.OnBuyItemPackage += OnBuyItemPackage;
    }

    void OnBuyItemPackage()
    {
        // Any package purchase the controller reports marks a UuDai item inactive and redraws it.
        // Other types ignore the event.
        if (_data.Type == SpecialItemType.UuDai)
        {
            _data.IsActive = false;
            InitTime();
        }
    }

    private void OnShopChange()
    {
        InitTextDes();
    }

    public void UpdateQuantity(string quantity)
    {
        // The value comes from the input field, not the parameter. Empty text becomes 1,
        // unparsable text parses to 0 and the clamp raises it to 1, and 2500 is clamped to 1000.
        // With a price of 30 and a quantity of 4, the label reads 120 Gem.
        if (QuantityBuyText.text == string.Empty) QuantityBuyText.text = "1";

        int.TryParse(QuantityBuyText.text, out _quantitybuy);
        _quantitybuy = Mathf.Clamp(_quantitybuy, 1, 1000);
        QuantityBuyText.text = _quantitybuy.ToString();
        PriceText.text = _data.Price * _quantitybuy + " Gem";
    }

    public void ResetQuanityBuy()
    {
        QuantityBuyText.text = "1";
    }

    public void Init(SpecialItemInfo data, ShopContainerView shopContainerView)
    {
        if(data.isModifyQuantity)
        {
            ObjModifyQuantity.SetActive(true);
        }
        _quantitybuy = 1;
        _shopContainerView = shopContainerView;
        _data = data;
        NameText.text = _data.Name;
        QuantityText.text = "x" + data.Quantity;
        SaleOffObj.SetActive(data.IsSaleOff);
        LabelDiscount.text = "-" + _data.Discount + "%";
        IconImage.enabled = true;
        IconImage.SetSprite(_data.Icon);

        InitTime();
    }

    void InitTime()
    {
        // Inactive items get a grey buy button, and BuyOnclick also ignores them.
        BuyButton.image.color = _data.IsActive ? Color.white : Color.gray;

        switch (_data.Type)
        {
            case SpecialItemType.UuDai:

                // A positive remaining time means the offer is in use. The price slot shows a
                // localized status, and the timer drives the description until OnTimeStop.
                if (_data.CurrentTime > 0)
                {
                    PriceText.text = com.torlabex.LanguageManager.api.GetKey("ID_DANG_DUNG");
                    DesText.text = _data.Description;
                    Timer.Api.NewTimer("timeshop" + _data.Id, _data.CurrentTime, OnTimeUpdate, OnTimeStop);
                    return;
                }

                // Otherwise the price shows through a localized template with the price as its
                // token, and the container refreshes its gem display.
                PriceText.SetLocalize("ID_NAP_K");
                PriceText.SetTokens(_data.Price.ToString());
                DesText.text = _data.Description;
                _shopContainerView.DisplayGem();

                break;

            default:
                InitTextDes();
                PriceText.text = _data.Price + " Gem";
                break;
        }
    }

    void InitTextDes()
    {
        var item = GameModel.Api.Me.GetSpecialItemByType(_data.Type);
        var description = _data.Description;
        var ownedText = com.torlabex.LanguageManager.api.GetKey("ID_SO_LUONG_CO") + (item == null ? 0 : item.Quantity);
        // Combo items show only the description. Other types add the owned count, which is 0 when
        // the player has none of that type.
        DesText.text = description + "\n" + (_data.Type != SpecialItemType.Combo ? ownedText : string.Empty);
    }

    void OnTimeStop()
    {
        // When the countdown ends, the item becomes buyable again at its plain gem price.
        _data.IsActive = true;
        PriceText.text = _data.Price + " Gem";
        BuyButton.image.color = _data.IsActive ? Color.white : Color.gray;
        SaleOffObj.SetActive(_data.IsSaleOff);
    }

    void OnTimeUpdate(float val)
    {
        // Each tick rebuilds the description, with the formatted remaining time on a coloured
        // rich-text line above it.
        DesText.text = "<color=#FF6E00FF>" + "Còn: " + GameUtils.GetTextTime(val) + "</color>\n" + _data.Description;
    }


    public void BuyOnclick()
    {
        if (!GameController.Api.IsReady || !_data.IsActive) return;

        if (_data.Type == SpecialItemType.UuDai)
        {
            GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_MUA_UU_DAI", "ID_MUA", OnChangeToGem);
        }
        else
        {
            GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_MUA", "ID_MUA", OnAcceptBuy);
        }
    }

    void OnChangeToGem()
    {
        _shopContainerView.TogglesButton[(int) ShopContainerView.KindItemType.Gem].isOn = true;
    }

    void OnAcceptBuy()
    {
        // This sends the quantity last clamped by UpdateQuantity, or 1 if it hasn't run since
        // Init.
        GameService.Api.BuyShopItem(_data.Id, _quantitybuy, OnBuyComplete);
    }

    void OnBuyComplete(object[] data)
    {
        if (GameController.Api.OnShopChange != null)
            GameController.Api.OnShopChange();

        GameController.Api.ShowMessageBox("ID_MUA_THANH_CONG");

        _shopContainerView.DisplayGem();

        // The first response element is read as a dictionary. Only when its id matches this item
        // are the active flag (1 means active) and the remaining time copied in. For UuDai items
        // the package event is then raised, which also marks this view inactive through
        // OnBuyItemPackage.
        var result = data[0] as Dictionary<string, object>;
        var id = Utils.Get<int>(result, "id", true);
        if (_data.Id == id)
        {
            var active = Utils.Get<int>(result, "isactive", true) == 1;
            var currentTime = Utils.Get<int>(result, "remaintime", true);
            _data.CurrentTime = currentTime;
            _data.IsActive = active;
            if (_data.Type == SpecialItemType.UuDai)
            {
                if (GameController.Api.OnBuyItemPackage != null) GameController.Api.OnBuyItemPackage();
            }
        }
        // The container reloads the item category, and the input text resets to 1. _quantitybuy
        // itself is left unchanged.
        _shopContainerView.LoadShopItemData(ShopItemDataType.item);
        ResetQuanityBuy();
    }
}
