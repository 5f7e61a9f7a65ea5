/*
 * Drives one modal panel that can show a localized text message, a confirm question, or one of
 * several preset prompts such as shop offers, disconnect, VIP daily award and info. Every show
 * path except ShowMessageBox calls HideAll first and then enables one content section, so only one
 * layout is visible at a time. It stores the caller's action in _onClick, and for confirms also in
 * _onClose. The show methods clear GameController.Api.IsReady while the box is up, and
 * OnCloseClicked sets it back to true. Both button handlers close the box before running any
 * stored action, and the text and confirm layouts start Waiting, which resizes the background two
 * frames later.
 */
using System;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxView :MonoBehaviour
{
    public Text2 txtTitle;
    public Text2 txtMessage;
    public Text2 txtMessageConfirm;

    public RectTransform rt;
    public Image imgClose;
    public Text2 txtButtonTitle;

    public Button ButtonProcess, ButtonYes, ButtonNo;

    public RectTransform RectBg;
    public GameObject TextObj;
    public GameObject SpinObj;
    public GameObject CashObj;
    public GameObject DisConnectObj;
    public GameObject VipDailyAward;
    public GameObject GemObj;
    public GameObject ConfirmObj;
    public GameObject InfoReddotObj;
    public Text2 txtSpinReward;
    public Text GoldText;

    public GameObject BananaObj;

    public bool IsHideCloseButton;

    /// <summary>
    /// Action run by ProcessOnclick. ShowOther, both ShowText overloads and ShowConfirmBox clear it
    /// before assigning, while ShowMessageBox leaves the previous one in place.
    /// </summary>
    private Action _onClick;
    /// <summary>
    /// Only ShowConfirmBox sets this, after first resetting it to null, and only OnClickNo runs it.
    /// </summary>
    private Action _onClose;

    /// <summary>
    /// Set only by ShowOther. ProcessOnclick uses it to pick a shop when no action was given; the
    /// other show methods leave it unchanged, so that fallback follows the latest ShowOther call.
    /// </summary>
    private MessageBoxType _current;

    /// <summary>
    /// The null checks let a prefab leave any section unassigned. Callers rely on this running
    /// before they enable their own section.
    /// </summary>
    private void HideAll()
    {
        if (TextObj != null) TextObj.SetActive(false);
        if (SpinObj != null) SpinObj.SetActive(false);
        if (CashObj != null) CashObj.SetActive(false);
        if (DisConnectObj != null) DisConnectObj.SetActive(false);
        if (VipDailyAward != null) VipDailyAward.SetActive(false);
        if (GemObj != null) GemObj.SetActive(false);
        if (BananaObj != null) BananaObj.SetActive(false);
        if (ConfirmObj != null) ConfirmObj.SetActive(false);
        if (InfoReddotObj != null) InfoReddotObj.SetActive(false);
    }

    public void ShowOther(MessageBoxType messageType, Action onProcess = null)
    {
        GameController.Api.IsReady = false;
        _current = messageType;

        HideAll();

        switch (messageType)
        {
            case MessageBoxType.CashGold:
                // The gold prompt joins a localized label with the formatted GoldTemp amount from
                // the model.
                GoldText.text = LanguageManager.api.GetKey("ID_BAN_CAN_THEM") +  Utils.GetMoneyFormat(GameModel.Api.GoldTemp);
                CashObj.SetActive(true);
                break;
            case MessageBoxType.Disconnect:
                DisConnectObj.SetActive(true);
                break;
            case MessageBoxType.CashSpin:
                SpinObj.SetActive(true);
                break;
            case MessageBoxType.VipDailyAward:
                VipDailyAward.SetActive(true);
                // The VIP icon child is looked up by name and shown only for VIP players. The
                // reward line shows the bonus spin count, e.g. "+3 " followed by the localized
                // spin word.
                var icon = VipDailyAward.transform.Find("Image_IconVip");
                icon.gameObject.SetActive(GameModel.Api.Me.BaseData.IsVip);
                txtSpinReward.text = "+" + GameModel.Api.Me.VipDailyBonusSpin + " " + LanguageManager.api.GetKey("ID_LUOT_QUAY");
                break;
            case MessageBoxType.CashGem:
                GemObj.SetActive(true);
                break;
            case MessageBoxType.Banana:
                BananaObj.SetActive(true);
                break;
            case MessageBoxType.Confirm:
                ConfirmObj.SetActive(true);
                break;
            case MessageBoxType.InfoReddot:
                InfoReddotObj.SetActive(true);
                break;
        }

        // With no onProcess, _onClick stays null and ProcessOnclick falls back to the shop chosen
        // by _current.
        _onClick = null;
        if (onProcess != null) _onClick += onProcess;

        gameObject.SetActive(true);
        // Moving the box to the last sibling draws it above every other child of its parent.
        rt.SetAsLastSibling();
    }

    public void ShowText(string title, string message, string buttonTitle, string[] token, Action onCloseClick, bool isHideCloseButton = false)
    {
        GameController.Api.IsReady = false;
        HideAll();
        TextObj.SetActive(true);
        // A null title falls back to the ID_THONG_BAO key and a null button title to an empty key.
        // The tokens are applied to the message after its localization key is set.
        txtTitle.SetLocalize(title == null ? "ID_THONG_BAO" :title);
        txtMessage.SetLocalize(message);
        txtMessage.SetTokens(token);
        txtButtonTitle.SetLocalize(buttonTitle == null ? String.Empty : buttonTitle);

        // The process button appears only when there is an action to run. That also makes Waiting
        // add 300 instead of 200 to the background height.
        ButtonProcess.gameObject.SetActive(onCloseClick != null);

        _onClick = null;
        if (onCloseClick != null) _onClick += onCloseClick;

        gameObject.SetActive(true);
        rt.SetAsLastSibling();
        imgClose.gameObject.SetActive(!isHideCloseButton);

        StartCoroutine(Waiting());

        
    }

    /// <summary>
    /// Shows the same layout without tokens. Unlike the other overload, it does not clear IsReady
    /// itself and leaves that to Waiting two frames later.
    /// </summary>
    public void ShowText(string title, string message, string buttonTitle = null, Action onCloseClick = null,
        bool isHideCloseButton = false)
    {
        rt.SetAsFirstSibling();

        HideAll();
        TextObj.SetActive(true);
        txtTitle.SetLocalize(title == null ? "ID_THONG_BAO" : title);
        txtMessage.SetLocalize(message);
        txtButtonTitle.SetLocalize(buttonTitle == null ? String.Empty : buttonTitle);
        ButtonProcess.gameObject.SetActive(onCloseClick != null);

        _onClick = null;
        if (onCloseClick != null) _onClick += onCloseClick;

        gameObject.SetActive(true);
        rt.SetAsLastSibling();
        imgClose.gameObject.SetActive(!isHideCloseButton);

        StartCoroutine(Waiting());
    }

    public void ShowConfirmBox(string message,  Action onProcess, Action onClose = null)
    {
        GameController.Api.IsReady = false;
        HideAll();
        ConfirmObj.SetActive(true);
        txtMessageConfirm.SetLocalize(message);
       

        _onClick = null;
        _onClose = null;

        if (onProcess != null) _onClick += onProcess;

        if (onClose != null) 
        {
            _onClose = onClose;
            // The No button's listeners are replaced only when onClose is given; otherwise
            // whatever listeners it already had stay attached.
            ButtonNo.onClick.RemoveAllListeners();
            ButtonNo.onClick.AddListener(OnClickNo);
        }


        gameObject.SetActive(true);
        rt.SetAsLastSibling();

        // Waiting sizes the background from txtMessage, not from txtMessageConfirm.
        StartCoroutine(Waiting());

        rt.SetAsLastSibling();
    }

    /// <summary>
    /// Waits two frames so the message text has its laid-out height. It then sets the background
    /// height to that height plus 300 when the process button is active, or plus 200 otherwise;
    /// e.g. a 400-high message with the button gives 700. Finally it moves the background to the
    /// close image's vertical position.
    /// </summary>
    System.Collections.IEnumerator Waiting()
    {
        yield return null;
        yield return null;
        GameController.Api.IsReady = false;
        
        RectBg.sizeDelta = new Vector2(RectBg.sizeDelta.x, txtMessage.GetComponent<RectTransform>().sizeDelta.y) +
                        (ButtonProcess.gameObject.activeInHierarchy == true
                            ? new Vector2(0.0f, 300.0f)
                            : new Vector2(0.0f, 200.0f));

        RectBg.position = new Vector2(RectBg.position.x, imgClose.GetComponent<RectTransform>().position.y);
    }

    /// <summary>
    /// Shows raw text without localization, HideAll or any change to the stored callbacks. The zero
    /// offsets stretch the box to fill its parent.
    /// </summary>
    public void ShowMessageBox(string message, bool isHideCloseButton = false)
    {
        GameController.Api.IsReady = false;
        gameObject.SetActive(true);
        txtMessage.text = message;
        imgClose.gameObject.SetActive(!isHideCloseButton);

        rt.localScale = new Vector3(1, 1, 1);
        rt.offsetMin = new Vector2(0, 0);
        rt.offsetMax = new Vector2(0, 0);
        rt.SetAsLastSibling();
    }

    /// <summary>
    /// Closes the box, then runs the close callback if the box was given one.
    /// </summary>
    public void OnClickNo()
    {
        OnCloseClicked();
        if (_onClose != null) _onClose();
    }

    /// <summary>
    /// Both button handlers call this before running their action. An action that opens the box
    /// again is therefore not immediately hidden, and it sees IsReady already true.
    /// </summary>
    public void OnCloseClicked()
    {
        HideAll();
        gameObject.SetActive(false);
        GameController.Api.IsReady = true;
    }

    public void ProcessOnclick()
    {
        OnCloseClicked();

        if (_onClick != null) _onClick();
        else
        {
            switch (_current)
            {
                case MessageBoxType.CashGold:
                    GameController.Api.SetUiAction(UiActionName.ShowCashShopGold);
                    break;
                case MessageBoxType.CashSpin:
                // A disconnect prompt, like the spin prompt, leads to the spin shop.
                case MessageBoxType.Disconnect:
                    GameController.Api.SetUiAction(UiActionName.ShowCashShopSpin);
                    break;
                case MessageBoxType.CashGem:
                    GameController.Api.SetUiAction(UiActionName.ShowCashShopGem);
                    break;
                case MessageBoxType.Banana:
                    GameController.Api.SetUiAction(UiActionName.ShowCashShopItem);
                    break;
                default:
                    break;
            }
        }
    }

    public void ShowUrlStore() {
        // The store address comes from the localization table, so it can differ per language.
        var url = LanguageManager.api.GetKey("ID_URL_STORE");
        Application.OpenURL(url);
    }

    public void ShowUrlTuto()
    {
        var url = LanguageManager.api.GetKey("ID_URL_TUTO");
        Application.OpenURL(url);
    }
    
}
