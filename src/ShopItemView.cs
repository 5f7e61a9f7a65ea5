/*
 * Shows one shop offer and runs its purchase. InitMe has to run before a purchase completes,
 * because LoadAgain uses the stored container. SetData fills the texts and icon and keeps the data
 * that the buy callbacks read. A buy click first asks for confirmation. After acceptance, gem
 * offers go through the in-app purchase library and send the receipt to the web service once the
 * purchase succeeds. Other types are bought through the game service, and the spin shop list is
 * then requested and rebuilt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemView : MonoBehaviour
{
    public ImageUIHelper ImgIcon;
    public Image imgDiscount;
    public Text2 txtResourceValue;
    public Text2 txtPriceValue;
    public Text2 LabelDiscound;
    public Button btnBuy;
    public RectTransform rt;
    ShopContainerView _shopContainerView;
    ShopItemData _shopItemData;

    public void InitMe(ShopContainerView shopContainerView)
    {
        _shopContainerView = shopContainerView;
        imgDiscount.gameObject.SetActive(false);
    }

    public void SetData(ShopItemData data)
    {
        this._shopItemData = data;
        txtResourceValue.SetTokens(data.valueDisplay);
        imgDiscount.gameObject.SetActive(data.Issaleoff);
        txtPriceValue.SetTokens(data.priceDisplay);
        LabelDiscound.text = data.discoundPercent.ToString();
        // Gem offers pass their display strings as localize ids, while other types use their own
        // localize ids.
        if (data.shopItemDataType != ShopItemDataType.gem)
        {
            txtPriceValue.SetLocalize(data.localizeId);
            txtResourceValue.SetLocalize(data.localizeValueId);
        }
        else if (data.shopItemDataType == ShopItemDataType.gem)
        {
            txtPriceValue.SetLocalize(data.priceDisplay);
            txtResourceValue.SetLocalize(data.valueDisplay);
        }
        // This is the discount text that finally shows, so a discoundPercent of 20 reads as -20%.
        LabelDiscound.text = "-" + data.discoundPercent + "%";

        ImgIcon.SetSprite(data.iconPath);
        // For icon path v_6, a SUPER VIP line is put in front of the resource text after
        // localization has set it.
        if (data.iconPath == "v_6")
        {
            txtResourceValue.text = "SUPER VIP \n" + txtResourceValue.text;
        }
    }

    public void OnClickBuy()
    {
        // VIP offers other than v_6 ask with a separate warning key, and every other case uses the
        // same prompt.
        if (_shopItemData.shopItemDataType == ShopItemDataType.vip)
        {
            if (_shopItemData.iconPath == "v_6")
            {
                GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_MUA", "ID_MUA", OnAcceptBuy);
            }
            else
            {
                GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_VIP_WARNING_BUY", "ID_MUA", OnAcceptBuy);
            }
        }
        else
        {
            GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_MUA", "ID_MUA", OnAcceptBuy);
        }
    }

    void OnAcceptBuy()
    {
        if (_shopItemData.shopItemDataType == ShopItemDataType.gem)
        {
            BuyGem();
        }
        else
        {
            GameService.Api.BuyShopItem(_shopItemData.id, OnBuyConplete);
        }
    }

    void OnBuyConplete(object[] responseData)
    {
        GameController.Api.ShowMessageBox("ID_THANH_TOAN_XONG");
        GameService.Api.RequestGetShopSpin(LoadAgain);
    }

    public void LoadAgain(object[] data)
    {
        // The cached spin entries are dropped before the fresh response is parsed, so the spin
        // list is rebuilt rather than added to. The container then redraws it.
        GameModel.Api.ShopItem.Data.Remove(ShopItemDataType.spin);
        GameModel.Api.ShopItem.Parse(data, ShopItemDataType.spin, "shop");
        _shopContainerView.LoadSpin(true);
    }

    void BuyGem()
    {
        if (GameConfig.IsUnibillReady)
        {
            // Each handler is removed before it is added, so repeated purchases from this view
            // never subscribe the same handler twice.
            Unibiller.onPurchaseComplete -= Unibiller_onPurchaseComplete;
            Unibiller.onPurchaseComplete += Unibiller_onPurchaseComplete;

            Unibiller.onPurchaseFailed -= Unibiller_onPurchaseFailed;
            Unibiller.onPurchaseFailed += Unibiller_onPurchaseFailed;

            GameController.Api.ShowLoadingBox();
            // The loading box stays up until one of the purchase events hides it. Nothing happens
            // when the purchase library isn't ready.
            Unibiller.initiatePurchase(Unibiller.AllPurchasableItems[_shopItemData.iapItemIdx], string.Empty);
        }
    }

    void Unibiller_onPurchaseFailed(Unibill.PurchaseFailedEvent obj)
    {
        GameController.Api.HideLoadingBox();
        GameController.Api.ShowMessageBox(com.torlabex.LanguageManager.api.GetKey("ID_THANH_TOAN_KHONG_THANH_CONG") + " " + obj.Message);
    }

    void Unibiller_onPurchaseComplete(PurchasableItem product)
    {
        GameController.Api.HideLoadingBox();
        GameController.Api.ShowMessageBox(com.torlabex.LanguageManager.api.GetKey("ID_THANH_TOAN_XONG"));
        WebService.Api.PaymentViaIAP(_shopItemData.id.ToString(), product.receipt, OnSendCardPaymentCompleted);
    }

    void OnSendCardPaymentCompleted(System.Collections.Generic.Dictionary<string, object> data)
    {
        GameController.Api.HideLoadingBox();
        try
        {
            GameController.Api.ShowMessageBox("ID_THANH_TOAN_XONG");
        }
        catch (Exception)
        {
        }
    }
}
