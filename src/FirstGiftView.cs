/*
 * Shows the first-purchase gift panel. Init hides the panel and requests its info.
 * OnGetInfoComplete then fills the name and description of the vip, spin, shield and gold rewards
 * and shows the panel. The isactive flag decides the button: when the flag is 1 the gift can be
 * claimed, so the close control is hidden and the button reads the claim text. Otherwise the close
 * control shows and the button leads to the gem shop. Both buttons report a UI action to
 * GameController and destroy the panel.
 */
using System.Collections.Generic;
using com.torlabex;
using LanguageManager = com.torlabex.LanguageManager;
using UnityEngine;
using UnityEngine.UI;

public class FirstGiftView : MonoBehaviour
{
	public Text VipTitle;
    public Text SpinTitle;
    public Text ShieldTitle;
    public Text GoldTitle;
    public Text VipDes;
    public Text SpinDes;
    public Text ShieldDes;
    public Text GoldDes;
	public GameObject CloseObj;
	public Text ButtonText;

	private bool _isActive;
	public void Init()
	{
		gameObject.SetActive(false);
		GameService.Api.RequestGetFirstGiftInfo(OnGetInfoComplete);
	}

	public void OnGetInfoComplete(object[] data)
	{
		// The reply is expected to carry a dictionary as its first element.
		var dict = data[0] as Dictionary<string, object>;
		var vip = Utils.Get<Dictionary<string, object>>(dict, "vipid");
		var spin = Utils.Get<Dictionary<string, object>>(dict, "spin");
		var shield = Utils.Get<Dictionary<string, object>>(dict, "shield");
		var gold = Utils.Get<Dictionary<string, object>>(dict, "gold");
		// Only a value of exactly 1 counts as active.
		_isActive = Utils.Get<int>(dict, "isactive") == 1;

		VipTitle.text = Utils.Get<string>(vip, "name");
		SpinTitle.text = Utils.Get<string>(spin, "name");
		ShieldTitle.text = Utils.Get<string>(shield, "name");
		GoldTitle.text = Utils.Get<string>(gold, "name");

		VipDes.text = Utils.Get<string>(vip, "desc");
		SpinDes.text = Utils.Get<string>(spin, "desc");
		ShieldDes.text = Utils.Get<string>(shield, "desc");
		GoldDes.text = Utils.Get<string>(gold, "desc");

		CloseObj.SetActive(!_isActive);
		ButtonText.text = _isActive ? LanguageManager.api.GetKey("ID_NHAN") : LanguageManager.api.GetKey("ID_NAP_NGAY");
		gameObject.SetActive(true);
	}

	public void CloseOnclick()
	{
		GameController.Api.SetUiAction(UiActionName.CloseFirstGift);
		Destroy(gameObject);
	}

	public void GoShopOnclick()
	{
		// When the gift is not yet active, the button opens the gem cash shop; otherwise it closes
		// the panel like the close button.
		if (!_isActive)
		{
			GameController.Api.SetUiAction(UiActionName.ShowCashShopGem);
		}
		else
		{
			GameController.Api.SetUiAction(UiActionName.CloseFirstGift);
		}
		Destroy(gameObject);
	}
}
