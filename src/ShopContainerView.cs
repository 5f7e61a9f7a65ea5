using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ShopItem;
using Facebook.Unity;

#if USING_IAP
using UnityEngine.Purchasing;
#endif

public class ShopContainerView : MonoBehaviour {

    /// <summary>
    /// The shop tabs, as indices of TogglesButton.
    /// </summary>
    public enum KindItemType
    {
        Gem = 2
    }

	public GameObject otherResource;
    public GameObject goVipInfo;
    public GameObject PrefabShopItemView;
    public GameObject ImageMectel;
    public GemContainerView gemContainerView;

	public RectTransform rtShopItemContainer;
    public RectTransform rtGemContainerContent;
	public RectTransform rtMain;

    public Toggle[] TogglesButton;

    public Text2 txtTitle;
    public Button btnVipInfo;

    public Text txtGem;

    private List<GameObject> lstShopItemView;

    private float _shopItemPrefabHeight;

    private static GameObject _shopContainerViewPrefab;

    public static ShopContainerView LoadMe(ShopItemDataType shopItemDataType, RectTransform rtParent)
    {
        if (_shopContainerViewPrefab == null)
        {
            var bundleData = new BundleData();
            _shopContainerViewPrefab = bundleData.GetPrefabShopItemContainer();
        }

        var cashShopObj = rtParent.transform.Find("CashShop");
        if (cashShopObj != null)
        {
            var cashShop = cashShopObj.GetComponent<ShopContainerView>();
            cashShop.LoadShopItemData(shopItemDataType);
            return cashShop;
        }

        var obj = Instantiate(_shopContainerViewPrefab);
        obj.name = "CashShop";
        var shopContainerView = obj.GetComponent<ShopContainerView>();
        shopContainerView.LoadShopItemData(shopItemDataType);

        var objRectTransform = shopContainerView.gameObject.GetComponent<RectTransform>();

        objRectTransform.SetParent(rtParent);
        objRectTransform.localScale = new Vector3(1f, 1f, 1f);
        objRectTransform.offsetMin = new Vector2(0f, 0f);
        objRectTransform.offsetMax = new Vector2(0f, 0f);
		
	    shopContainerView.MoveMeToHidePos();
        shopContainerView.MoveMeToAppearPos();

        return shopContainerView;
    }

    public void Start()
    {
        gemContainerView.InitMe(this);

        GameModel.Api.OnGemChange -= DisplayGem;
        GameModel.Api.OnGemChange += DisplayGem;

        ImageMectel.SetActive(GameModel.Api.Config.IsShowImageMectel);

        CheckOpenButton();
    }

	public void DisplayGem()
    {
        if (txtGem == null)
        {
            return;
        }
	    txtGem.text = Utils.GetMoneyFormat(GameModel.Api.Me.Gem.Data);
    }

    private void ClearShopItemList()
    {
        if (lstShopItemView == null)
        {
            return;
        }

        for (int i = 0; i < lstShopItemView.Count; i++)
        {
            Destroy(lstShopItemView[i]);
        }

        lstShopItemView.Clear();
    }

    public void LoadShopItemData(ShopItemDataType shopItemDataType)
    {
        if (shopItemDataType != ShopItemDataType.item)
        {
            otherResource.gameObject.SetActive(false);

            gemContainerView.gameObject.SetActive(false);
            btnVipInfo.gameObject.SetActive(false);
        }

        switch (shopItemDataType)
        {
            case ShopItemDataType.gem:
                if (!FB.IsLoggedIn)
                {
                    GameController.Api.ShowConfirmMessageBox("ID_CONFIRM_LOGIN_FACEBOOK", ConfirmLoginFacebook, () => OpenGemShop(shopItemDataType));
                    return;
                }
                OpenGemShop(shopItemDataType);

                break;
            case ShopItemDataType.gold:
                otherResource.gameObject.SetActive(true);

                txtTitle.SetLocalize("ID_MUA_VANG");
                TogglesButton[1].isOn = true;
                LoadOtherResource(rtShopItemContainer, shopItemDataType);

                break;
            case ShopItemDataType.spin:
                otherResource.gameObject.SetActive(true);

                txtTitle.SetLocalize("ID_MUA_LUOT_QUAY");
                LoadOtherResource(rtShopItemContainer, shopItemDataType);

                TogglesButton[0].isOn = true;
                break;
            case ShopItemDataType.vip:
                otherResource.gameObject.SetActive(true);

                txtTitle.SetLocalize("ID_MUA_VIP");
		        btnVipInfo.gameObject.SetActive(true);
                TogglesButton[3].isOn = true;

                LoadOtherResource(rtShopItemContainer, shopItemDataType);
                break;
            case ShopItemDataType.item:
                TogglesButton[4].isOn = true;
                GameService.Api.RequestGetShopItem(OnGetItemComplete);
                break;
        }

	    DisplayGem();
    }

    private void OnGetItemComplete(object[] data)
    {
        var result = data[0] as Dictionary<string, object>;
        var msg = Utils.Get<string>(result, "MessageNotify");
        if (string.IsNullOrEmpty(msg))
        {
            otherResource.gameObject.SetActive(false);
            gemContainerView.gameObject.SetActive(false);
            btnVipInfo.gameObject.SetActive(false);

            txtTitle.SetLocalize("ID_VAT_PHAM");
            otherResource.gameObject.SetActive(true);

            var specialItemData = Utils.Get<List<object>>(result, "shop");
            List<SpecialItemInfo> itemList = new List<SpecialItemInfo>();
            for (int i = 0; i < specialItemData.Count; i++)
            {
                var itemInfo = new SpecialItemInfo(specialItemData[i] as Dictionary<string, object>);
                itemList.Add(itemInfo);
            }
            LoadSpecialItem(rtShopItemContainer, itemList);
        }
        else
        {
            TogglesButton[(int)KindItemType.Gem].isOn = true;
            GameController.Api.ShowMessageBox(msg);
        }
    }

    private void LoadSpecialItem(RectTransform parent, List<SpecialItemInfo> lst)
    {
        ClearShopItemList();
        lstShopItemView = new List<GameObject>();

        float y = 0f;
        for (int i = 0; i < lst.Count; i++)
        {
            SpecialItemInfo item = lst[i];

            var obj = Instantiate(Resources.Load<Transform>("ShopItem/ShopSpecialItem"));

            var itemView = obj.GetComponent<SpecialItemView>();
            var rt = obj.GetComponent<RectTransform>();
            obj.SetParent(parent.transform);
            obj.localPosition = new Vector3(0, y, 0);
            obj.localScale = Vector3.one;
            rt.offsetMin = new Vector2(0f, rt.offsetMin.y);
            rt.offsetMax = new Vector2(0f, rt.offsetMax.y);

            lstShopItemView.Add(obj.gameObject);
            itemView.Init(item, this);
            y -= 300f;
        }

        parent.sizeDelta = new Vector2(parent.sizeDelta.x, y * -1f);
    }

    private void LoadOtherResource(RectTransform parent, ShopItemDataType shopItemDataType)
    {
        var lst = new List<ShopItemData>();

        if (shopItemDataType == ShopItemDataType.gem)
        {
            lst = new List<ShopItemData>();
            for (int i = 0; i < GameModel.Api.Config.lstGemVNDExchangeRate.Count; i++)
            {
                var item = GameModel.Api.Config.lstGemVNDExchangeRate[i];
                if (item.type == 3)
                {
                    lst.Add(new ShopItemData
                            {
                                id = item.id,
                                iconPath = "gem_1",
                                priceDisplay = item.vnd,
                                valueDisplay = item.gem,
                                shopItemDataType = ShopItemDataType.gem,
                                ProductId = item.ProductId
                    });
                }
            }
        }
        else
        {
            lst = GameModel.Api.ShopItem.GetShopItemDataList(shopItemDataType);
        }

        ClearShopItemList();
        lstShopItemView = new List<GameObject>();
        
        var y = 0f;
        for (int i = 0; i < lst.Count; i++)
        {
            var item = lst[i];

            var obj = Instantiate(PrefabShopItemView);
            obj.SetActive(true);

            var shopItemView = obj.GetComponent<ShopItemView>();

            shopItemView.rt.SetParent(parent.transform);

            shopItemView.rt.localPosition = new Vector3(0f, y, shopItemView.rt.localPosition.z);
            shopItemView.rt.localScale = new Vector3(1f, 1f, 1f);
            shopItemView.rt.offsetMin = new Vector2(0f, shopItemView.rt.offsetMin.y);
            shopItemView.rt.offsetMax = new Vector2(0f, shopItemView.rt.offsetMax.y);

            if (_shopItemPrefabHeight == 0f)
            {
                _shopItemPrefabHeight = shopItemView.rt.sizeDelta.y;
            }

            item.iapItemIdx = i;
            shopItemView.InitMe(this);
            shopItemView.SetData(item);

            lstShopItemView.Add(obj);

            y -= _shopItemPrefabHeight;
        }

        parent.sizeDelta = new Vector2(parent.sizeDelta.x, y * -1f);
    }

    public void LoadSpin(bool value)
    {
        if (!value)
        {
            return;
        }

        LoadShopItemData(ShopItemDataType.spin);
    }

    public void LoadGold(bool value)
    {
        if (!value)
        {
            return;
        }

        LoadShopItemData(ShopItemDataType.gold);
    }

    public void LoadGem(bool value)
    {
        if (!value)
        {
            return;
        }

        LoadShopItemData(ShopItemDataType.gem);
    }

    public void LoadVip(bool value)
    {
        if (!value)
        {
            return;
        }

        LoadShopItemData(ShopItemDataType.vip);
    }

    public void LoadItem(bool value)
    {
        if (!value)
        {
            return;
        }

        LoadShopItemData(ShopItemDataType.item);
    }

    public void OnClickClose()
    {
        MoveMeToDestroyPos();
    }

    public void UncheckAllButton()
    {

    }

    private void UncheckButton(Button btn)
    {
        btn.image.color = new Color(1,1,1,1);
    }

    private void CheckButton(Button btn)
    {
        btn.image.color = new Color32(161,161,161,255);
    }

    private void MoveMeToDestroyPos()
    {
        LeanTween.value(gameObject, OnMoveMeToDestroyPosUpdateValue, 0f, Screen.height * 4f, 1f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnReadyClose);
    }

    private void OnReadyClose()
    {
        GameModel.Api.OnGemChange -= DisplayGem;
        Destroy(gameObject);
        if (GameController.Api.GetSceneState() == SceneName.PetManager)
        {
            GameController.Api.SetUiAction(UiActionName.ShowPetScreen);
        }
        else
        {
            GameController.Api.SetUiAction(UiActionName.CloseCashShop);
        }
    }

    private void OnMoveMeToDestroyPosUpdateValue(float val)
    {
        rtMain.localPosition = new Vector3(0f, val, 0f);
    }

    private void MoveMeToHidePos()
    {
        rtMain.localPosition = new Vector3(0f, Screen.height * 4f, 0f);
    }

    private void MoveMeToAppearPos()
    {
        LeanTween.value(gameObject, OnMoveMeToAppearPosUpdateValue, rtMain.localPosition.y, 0f, 1f).setEase(LeanTweenType.easeOutCubic);
    }

    private void OnMoveMeToAppearPosUpdateValue(float val)
    {
        rtMain.localPosition = new Vector3(0f, val, 0f);
    }

    public void OnClickShowVipInfo()
    {
        goVipInfo.SetActive(true);
    }

    public void OnClickHideVipInfo()
    {
        goVipInfo.SetActive(false);
    }

    public void CheckOpenButton()
    {
        TogglesButton[1].gameObject.SetActive(GameModel.Api.Config.IsOpenBuyGold);

        TogglesButton[(int)KindItemType.Gem].gameObject.SetActive(!GameModel.Api.Config.IsCloseShop);
    }

    public void OpenGemShop(ShopItemDataType shopItemDataType)
    {
        if (!GameModel.Api.Config.IsCloseShop)
        {
            gemContainerView.gameObject.SetActive(true);
            txtTitle.SetLocalize("ID_MUA_GEM");
            TogglesButton[(int)KindItemType.Gem].isOn = true;
            LoadOtherResource(rtGemContainerContent, shopItemDataType);
        }
        else
        {
            LoadShopItemData(ShopItemDataType.spin);
            GameController.Api.ShowMessageBox(com.torlabex.LanguageManager.api.GetKey("ID_SHOP_IS_NOT_READY"));
        }
    }

    public void ConfirmLoginFacebook()
    {
        LoginToFacebook();
    }

    private void LoginToFacebook(Dictionary<string, object> data = null)
    {
        NativeToolkit.FacebookInit(() => {
            NativeToolkit.FacebookLogin((Dictionary<string, object> parms) => {
                if (!FB.IsLoggedIn)
                {
                    OpenGemShop(ShopItemDataType.gem);
                    return;
                }

                string accessToken = Utils.Get<string>(parms, "access_token");
                WebService.Api.RequestLoginFacebookFromGuest(accessToken, HandleLinkAccComplete);
            });
        });
    }

    public void HandleLinkAccComplete(Dictionary<string, object> data)
    {
        int status = Utils.Get<int>(data, "status");
        if (status == 2)
        {
            GameController.Api.ShowConfirmMessageBox("ID_ALREADY_HAVE_ACC_FACEBOOK", LinkFacebook, OnClickNo);
            return;
        }
        LinkFacebook();
    }

    public void OnClickNo()
    {
        if (FB.IsLoggedIn)
        {
            NativeToolkit.FacebookLogout();
        }
        OpenGemShop(ShopItemDataType.gem);
    }

    public void LinkFacebook()
    {
        GameModel.Api.Config.isPlayAsGuest = false;
        GameModel.Api.Config.IdUser = string.Empty;
        GameController.Api.Logout();
    }
}
