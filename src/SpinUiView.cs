/*
 * Drives the spin screen's row of support-item buttons, the first-purchase gift marker and the
 * shortcut buttons. Init reads the player's four special items from GameModel. It greys out and
 * blanks the label of any item the player lacks, and labels the rest with "X" plus the count. Each
 * item click toggles GameModel.Api.CurrentItemSelect between that item and None, enlarging the
 * chosen button and moving the shared Efect marker under it, so at most one item is selected at a
 * time. Controller events for the first gift and item changes re-run the refresh, and config flags
 * decide which buttons are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpinUiView : MonoBehaviour
{
    /// <summary>
    /// Shown only while the player has not yet received the first-purchase gift; hidden again when
    /// GameController raises OnFirstGiftReceive.
    /// </summary>
    public GameObject FirstPayObj;
    public Button X2Button;
    public Button ShieldButton;
    public Button GunButton;
    public Button StealButton;
    public Button OpenAdButton;
    public Button OpenHappyButton;
    public Button ButtonGachaSpin;
    public Text X2Text;
    public Text ShieldText;
    public Text GunText;
    public Text StealText;
    /// <summary>
    /// Single highlight object shared by all four item buttons; placed 10 units below whichever
    /// button is selected and hidden when none is.
    /// </summary>
    public Transform Efect;
    
    public void OnFirstGiftReceive()
    {
        // Sets the flag as well as hiding the object, so a later Init, which derives visibility
        // from IsFirstPay, keeps it hidden.
        GameModel.Api.Me.IsFirstPay = true;
        FirstPayObj.SetActive(false);
    }

    public void OnItemsChange()
    {
        // Any change to the item set clears the selection before the refresh, so an item that is
        // no longer held cannot stay chosen.
        GameModel.Api.CurrentItemSelect = SpecialItemType.None;
        Init();
    }

    public void Start()
    {
        // Applies the visibility rules before the events are wired, so the buttons start in their
        // configured state.
        CheckLimitFunction();
        GameController.Api.OnFirstGiftReceive += OnFirstGiftReceive;
        GameController.Api.OnSpecialItemChange += OnItemsChange;
        OpenHappyButton.onClick.AddListener(OpenHappyWeekend);
    }

    private void OnDestroy()
    {
        // Removes both handlers so GameController does not keep calling into this view after it is
        // destroyed.
        GameController.Api.OnFirstGiftReceive -= OnFirstGiftReceive;
        GameController.Api.OnSpecialItemChange -= OnItemsChange;
    }

    /// <summary>
    /// Opens the weekend event under the "2dui" object; the event's data fills it when it arrives.
    /// </summary>
    private void OpenHappyWeekend()
    {
        var glass = GameObject.FindGameObjectWithTag("2dui").transform;
        var view = Instantiate(new BundleData().GetPrefabEventHappyWeekendView()).GetComponent<EventHappyWeekend>();
        // SetParent keeps the world transform by default, which can leave an odd local scale under
        // the new parent; the next line resets it to one so the view shows at its prefab size.
        view.transform.SetParent(glass);
        view.transform.localScale = Vector3.one;
        GameService.Api.OpenEvenHappyWeekend(view.OpenHappyWeekendView);
    }

    public void Show()
    {
        // Showing always starts with nothing selected.
        GameModel.Api.CurrentItemSelect = SpecialItemType.None;
        Init();
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Init()
    {
        // Restores normal button scale and hides the marker before the buttons are redrawn.
        Reset();
        FirstPayObj.SetActive(!GameModel.Api.Me.IsFirstPay);
        Dictionary<int,SpecialItemInfo> ItemsSupport = GameModel.Api.Me.ItemsSupport;
        // Each lookup may return null when the player does not own that item; the null branches
        // below leave visibility alone, and the item is only greyed out and its label blanked.
        SpecialItemInfo XItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.X2);
        SpecialItemInfo SheildItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Shield);
        SpecialItemInfo GunItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Attack);
        SpecialItemInfo StealItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Steal);
        //X2
        if (XItem == null)
        {
        }
        else
        {
        X2Button.gameObject.SetActive(XItem.IsActive);
        }

        //Shield
        if (SheildItem == null)
        {
        }
        else
        {
        ShieldButton.gameObject.SetActive(SheildItem.IsActive);
        }

        //Gun
        if (GunItem == null)
        {
        }
        else
        {
        GunButton.gameObject.SetActive(GunItem.IsActive);
        }

        //Steal
        if (StealItem == null)
        {
        }
        else
        {
        StealButton.gameObject.SetActive(StealItem.IsActive);
        }

        // Example: a Shield item with Quantity 3 gives a white button labelled X3; a missing Gun
        // item gives a grey button with an empty label.
        X2Button.image.color = XItem == null ? Color.gray : Color.white;
        ShieldButton.image.color = SheildItem == null ? Color.gray : Color.white;
        GunButton.image.color = GunItem == null ? Color.gray : Color.white;
        StealButton.image.color = StealItem == null ? Color.gray : Color.white;
        X2Text.text = XItem == null ? string.Empty : "X" + XItem.Quantity;
        ShieldText.text = SheildItem == null ? string.Empty : "X" + SheildItem.Quantity;
        GunText.text = GunItem == null ? string.Empty : "X" + GunItem.Quantity;
        StealText.text = StealItem == null ? string.Empty : "X" + StealItem.Quantity;

        // Runs last, so CheckOpenButton's config flag has the final say on whether each of the
        // four item buttons is shown.
        CheckLimitFunction();
    }


    public void X2Onclick()
    {
		// Clicks are ignored while the controller is busy, for instance during a spin, when
		// SpinView has cleared IsReady.
		if (!GameController.Api.IsReady)
			return;
       
        // No item owned: offer the purchase prompt instead of selecting.
        if (GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.X2) == null)
        {
            ShowHint();
            return;
        }
        SpecialItemInfo XItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.X2);
        // An owned item with no uses left shows that item's own error text and leaves the current
        // selection untouched.
        if (XItem.RemainUse < 1)
        {
            GameController.Api.ShowMessageBox(XItem.MessageError);
            return;
        }
        // Reset shrinks every button first, so choosing X2 while another item is selected switches
        // the selection rather than adding to it.
        Reset();
        // Clicking the item that is already selected deselects it.
        if (GameModel.Api.CurrentItemSelect == SpecialItemType.X2)
        {
            X2Button.transform.localScale = Vector3.one;
            GameModel.Api.CurrentItemSelect = SpecialItemType.None;
            Efect.gameObject.SetActive(false);
        }
        else
        {
            // The chosen button is drawn at 120% in x and y, with the marker 10 units below its
            // centre.
            X2Button.transform.localScale = new Vector3(1.2f,1.2f,1);
            GameModel.Api.CurrentItemSelect = SpecialItemType.X2;
            Efect.localPosition = X2Button.transform.localPosition - new Vector3(0,10);
            Efect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same flow as X2Onclick for the Shield item: ignore when not ready, prompt a purchase when
    /// missing, report when out of uses, otherwise toggle the selection.
    /// </summary>
    public void ShieldOnclick()
    {
		if (!GameController.Api.IsReady)
			return;

        if (GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Shield) == null)
        {
            ShowHint();
            return;
        }
        SpecialItemInfo ShieldItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Shield);
        if (ShieldItem.RemainUse < 1)
        {
            GameController.Api.ShowMessageBox(ShieldItem.MessageError);
            return;
        }
        Reset();

        if (GameModel.Api.CurrentItemSelect == SpecialItemType.Shield)
        {
            ShieldButton.transform.localScale = Vector3.one;
            GameModel.Api.CurrentItemSelect = SpecialItemType.None;
            Efect.gameObject.SetActive(false);
        }
        else
        {
            ShieldButton.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            GameModel.Api.CurrentItemSelect = SpecialItemType.Shield;
            Efect.localPosition = ShieldButton.transform.localPosition - new Vector3(0, 10);
            Efect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same flow for the Attack item behind the gun button.
    /// </summary>
    public void GunOnclick()
    {
		if (!GameController.Api.IsReady)
			return;

        if (GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Attack) == null)
        {
            ShowHint();
            return;
        }
        SpecialItemInfo GunItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Attack);
        if (GunItem.RemainUse < 1)
        {
            GameController.Api.ShowMessageBox(GunItem.MessageError);
            return;
        }
        Reset();
        if (GameModel.Api.CurrentItemSelect == SpecialItemType.Attack)
        {
            GunButton.transform.localScale = Vector3.one;
            GameModel.Api.CurrentItemSelect = SpecialItemType.None;
            Efect.gameObject.SetActive(false);
        }
        else
        {
            GunButton.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            GameModel.Api.CurrentItemSelect = SpecialItemType.Attack;
            Efect.localPosition = GunButton.transform.localPosition - new Vector3(0, 10);
            Efect.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same flow for the Steal item.
    /// </summary>
    public void StealOnclick()
    {
		if (!GameController.Api.IsReady)
			return;
        if (GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Steal) == null)
        {
            ShowHint();
            return;
        }
        SpecialItemInfo StealItem = GameModel.Api.Me.GetSpecialItemByType(SpecialItemType.Steal);
        if (StealItem.RemainUse < 1)
        {
            GameController.Api.ShowMessageBox(StealItem.MessageError);
            return;
        }
        Reset();
        if (GameModel.Api.CurrentItemSelect == SpecialItemType.Steal)
        {
            StealButton.transform.localScale = Vector3.one;
            GameModel.Api.CurrentItemSelect = SpecialItemType.None;
            Efect.gameObject.SetActive(false);
        }
        else
        {
            StealButton.transform.localScale = new Vector3(1.2f, 1.2f, 1);
            GameModel.Api.CurrentItemSelect = SpecialItemType.Steal;
            Efect.localPosition = StealButton.transform.localPosition - new Vector3(0, 10);
            Efect.gameObject.SetActive(true);
        }
    }

    public void FirstPayOnclick()
    {
		if (!GameController.Api.IsReady)
			return;

		// Hands off to the controller to open the first-gift UI.
		GameController.Api.SetUiAction(UiActionName.ShowFirstGift);
    }

    void Reset()
    {
        // Each reference is null-checked, so Reset does nothing harmful before the inspector
        // fields are assigned.
        if (X2Button != null)
            X2Button.transform.localScale = Vector3.one;
        if (ShieldButton != null)
            ShieldButton.transform.localScale = Vector3.one;
        if (GunButton != null)
            GunButton.transform.localScale = Vector3.one;
        if (StealButton != null)
            StealButton.transform.localScale = Vector3.one;
        if (Efect != null)
            Efect.gameObject.SetActive(false);
    }

    void ShowHint()
    {
        // Passes OnProcessPopup as the callback for the message box's action button, which leads
        // on to the item shop.
        GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_BAN_CHUA_CO_VAT_PHAM", "ID_MUA", OnProcessPopup);
    }

    void OnProcessPopup()
    {
		// Checked again because the popup's button can be pressed later, when the controller may
		// be busy.
		if (!GameController.Api.IsReady)
			return;

        GameController.Api.SetUiAction(UiActionName.ShowCashShopItem);
    }

    public void CheckLimitFunction()
    {
        // All four item buttons go through the same limit rule under one key before
        // CheckOpenButton applies the config flags.
        GameModel.Api.ServiceConfig.ProcessLimitFunction("vat_pham_ho_tro", X2Button);
        GameModel.Api.ServiceConfig.ProcessLimitFunction("vat_pham_ho_tro", ShieldButton);
        GameModel.Api.ServiceConfig.ProcessLimitFunction("vat_pham_ho_tro", GunButton);
        GameModel.Api.ServiceConfig.ProcessLimitFunction("vat_pham_ho_tro", StealButton);
        CheckOpenButton();
    }

    public void CheckOpenButton()
    {
        // Each button's visibility follows one config flag; the four item buttons share
        // IsOpenSuportItem.
        bool isOpen = GameModel.Api.Config.IsOpenSuportItem;
        X2Button.gameObject.SetActive(isOpen);
        ShieldButton.gameObject.SetActive(isOpen);
        GunButton.gameObject.SetActive(isOpen);
        StealButton.gameObject.SetActive(isOpen);
        OpenAdButton.gameObject.SetActive(GameModel.Api.Config.IsOpenAdModVer3);
        OpenHappyButton.gameObject.SetActive(GameModel.Api.Config.IsOpenEventHappy);
        ButtonGachaSpin.gameObject.SetActive(GameModel.Api.Config.IsOpenGachaSpin);
    }

}
