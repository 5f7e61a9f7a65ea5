/*
 * Fills one news entry with the sender's avatar, name, event text and elapsed time, and picks a
 * right-hand icon from the event key. Refresh only rewrites the time label from Data, so Init must
 * run first.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class ItemNewsView : MonoBehaviour
{
    public RawImage AvatarImage;
    public Text InfoText;
    public Image IconImage;
    public ImageUIHelper RightIconImage;
    public Text RightIconText;
    public Text NameText;

    public NewsInfo Data;

    #region public method

    public void Init(NewsInfo data)
    {
        Data = data;

        string url = string.Format(GameModel.Api.Config.UrlAvatarFacebook, data.FacebookId);
        // Exceptions thrown while starting the avatar load are logged with the URL and swallowed,
        // so the rest of the row still fills.
        try
        {
            ResourceUtils.SetTextureFromUrl(AvatarImage, url);
        }
        catch (Exception)
        {
            Debug.Log(url);
        }

        NameText.text = Data.PlayerName;
        InfoText.text = GameUtils.GetTextNewsInfo(Data);
        RightIconText.text = GameUtils.GetTextTime(Data.GetTime());

        // Keys not listed leave the right icon with whatever sprite it already had. On a reused
        // row, that is the previous entry's icon.
        switch (data.NewsKey) {
            case "NEW_LOGIN_USER":
                RightIconImage.SetSprite("ico_friend");
                break;
            case "STEAL":
                RightIconImage.SetSprite("ico_coin");
                break;
            case "ATTACK_BROKEN":
            case "ATTACK_DESTROY":
            case "ATTACK_FLECT":
            case "ATTACK_SHIELD":
                RightIconImage.SetSprite("ico_attack");
                break;
            case "BONUS_SPIN_INVITE_FRIEND":
                RightIconImage.SetSprite("ico_friend");
                break;
            case "BONUS_SPIN_FRIEND_BUY_VIP":
                RightIconImage.SetSprite("ico_vip");
                break;
        }

        // Resizes IconImage to its current sprite, which this method never changes.
        IconImage.SetNativeSize();
    }

    public void Refresh()
    {
        RightIconText.text = GameUtils.GetTextTime(Data.GetTime());
    }

    #endregion
}
