/*
 * Keeps a player profile panel in step with the shared player model. On wake it registers handlers
 * for star, gold and gem values, fills in the name and name tag, builds the flag list from config,
 * and loads the avatar picture from a URL template filled with the player's Facebook id. The same
 * three handlers are removed on destroy, so the model keeps no callbacks into a destroyed panel.
 */
using System;
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

public class ProfileView : MonoBehaviour
{
	public RawImage AvatarImage;
	public Text NameText;
	public Text StarText;
	public Text Star2Text;
	public Text GoldText;
	public Text GemText;
	public FlagListView flagListView;

	public Text txtStaticGem;
	public Text txtStaticGold;
    public IslandNameTagView NameTag;

	void Awake ()
	{
		GameModel.Api.Me.BaseData.Star.AddLsn (OnStarChange);
		GameModel.Api.Me.Gold.AddLsn (OnGoldChange);
		GameModel.Api.Me.Gem.AddLsn (OnGemChange);
		Init ();
		flagListView.InitMe (GameModel.Api.Config.lstFlagInfo);
		ResourceUtils.SetTextureFromUrl (AvatarImage, String.Format (GameModel.Api.Config.UrlAvatarFacebook, GameModel.Api.Me.BaseData.FacebookId));
	}

	void OnDestroy ()
	{
		GameModel.Api.Me.BaseData.Star.RemoveLsn (OnStarChange);
		GameModel.Api.Me.Gold.RemoveLsn (OnGoldChange);
		GameModel.Api.Me.Gem.RemoveLsn (OnGemChange);
	}

	private void OnGemChange (long val)
	{
		GemText.text = val.ToString ();
	}

	private void OnGoldChange (long val)
	{
		// Gold goes through the money formatter, while gems and stars are shown as plain numbers.
		GoldText.text = Utils.GetMoneyFormat (val);
	}

	private void OnStarChange (int val)
	{
		StarText.text = val.ToString ();
		Star2Text.text = val.ToString ();
	}

	void Init ()
	{
		NameText.text = GameModel.Api.Me.BaseData.PlayerName;
        NameTag.Init();
	}

	public void OnInviteClick ()
	{
		// The panel hides itself before asking the controller to show the invite screen.
		gameObject.SetActive (false);
		GameController.Api.SetUiAction (UiActionName.ShowInviteFriend);
	}
}
