/*
 * Shows the player's name, Facebook avatar, flag and VIP-dependent borders on a tag. It follows
 * VIP and flag change events from Awake until OnDestroy, and pops in and out with scale tweens.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandNameTagView : MonoBehaviour {

    public Text NameText;
    public RawImage AvatarImage;
    public ImageUIHelper FlagBorderImage;
    public ImageUIHelper FlagImage;
    public ImageUIHelper BorderAvatarImage;

    private void Awake()
    {
        // The avatar URL is the config format string filled with the player's Facebook id.
        ResourceUtils.SetTextureFromUrl(AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, GameModel.Api.Me.BaseData.FacebookId));
        GameModel.Api.OnVipChange += OnVipChange;
        GameModel.Api.OnFlagChange += OnFlagChange;
    }

    private void OnDestroy()
    {
        GameModel.Api.OnVipChange -= OnVipChange;
        GameModel.Api.OnFlagChange -= OnFlagChange;
    }

    void OnFlagChange()
    {
        FlagImage.SetSprite(GameUtils.GetFlagImage(GameModel.Api.Me.BaseData.CurrentFlag), false);
    }

    void OnVipChange()
    {
        // Running Init again also replays the pop-in effect.
        Init();
    }

	public void Init() {
	    NameText.text = GameModel.Api.Me.BaseData.PlayerName;
        bool isVip = GameModel.Api.Me.IsVip();
        FlagBorderImage.SetSprite(GameUtils.GetBorderFlagImage(isVip), false);
        BorderAvatarImage.SetSprite(GameUtils.GetBorderAvatarImage(isVip), false);
        FlagImage.SetSprite(GameUtils.GetFlagImage(GameModel.Api.Me.BaseData.CurrentFlag), false);
        ShowEffect();
    }

    public void Hide()
    {
        HideEffect();
    }

    /// <summary>
    /// The scale starts at zero so the tag grows to full size over half a second.
    /// </summary>
    void ShowEffect()
    {
        gameObject.transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutExpo);
    }

    void HideEffect()
    {
        gameObject.transform.localScale = Vector3.one;
        LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutExpo);
    }
}
