/*
 * A dialog for typing a gift code, with its buttons wired in Awake. Opening it moves it three
 * screen heights below and slides it up. Claiming sends the text to WebService. An empty "msg" in
 * the reply counts as success and hides the dialog. Any other msg is used as a localization key
 * for the error box.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftCodeView : MonoBehaviour
{
    public RectTransform rtMain;
    public InputField InputGiftCode;
    public Button ButtonClose;
    public Button ButtonClaim;

    public void Awake()
    {
        ButtonClose.onClick.AddListener(HideRewardBoard);
        ButtonClaim.onClick.AddListener(ClaimGiftCode);
    }

    public void OpenGiftCodeView()
    {
        transform.localPosition = new Vector3(0, -Screen.height * 3, 0);
        ShowRewardBoard();
    }

    public void ShowRewardBoard()
    {
        gameObject.SetActive(true);
        LeanTween.moveLocalY(gameObject, 0, 0.2f);
    }


    public void HideRewardBoard()
    {
        // Hiding also switches the scene state to Spin and tweens the dialog back below the
        // screen.
        gameObject.SetActive(false);
        GameController.Api.SetSceneState(SceneName.Spin);
        LeanTween.moveLocalY(gameObject, -Screen.height * 3, 0.2f);
    }

    public void ClaimGiftCode()
    {
        string code = InputGiftCode.text;
        WebService.Api.RequestConfirmGiftCode(code, HandleCompleteClaimGiftCode);
    }

    public void HandleCompleteClaimGiftCode(System.Collections.Generic.Dictionary<string, object> data )
    {
        string msg = Utils.Get<string>(data,"msg",true);
        // Only an empty string means success; a null msg goes to the error branch.
        if(msg == string.Empty)
        {
            GameController.Api.ShowMessageBox(com.torlabex.LanguageManager.api.GetKey("ID_NHAN_PHAN_THUONG_THANH_CONG"));
            HideRewardBoard();
        }
        else
        {
            GameController.Api.ShowMessageBox(com.torlabex.LanguageManager.api.GetKey(msg));
        }
    }
}
