/*
 * Fills one leaderboard row for the scroller with a player's name, score, rank styling, flag, VIP
 * borders and avatar, and forwards taps to a callback. SetData unpacks a ButtonTargetServerInfo
 * into Init. InitForHunterBoss is a separate fill that treats Star.Data as the placement and shows
 * boss damage in the rank label. MeOnclick invokes the callback chain built up by these fills.
 */
using System;

using EnhancedUI.EnhancedScroller;

using UnityEngine;
using UnityEngine.UI;

public class ItemLeaderBoardView : EnhancedScrollerCellView
{
    public RawImage AvatarImage;
    public Text NameText;
    public Text StarText;
    public Text RankText;
    public ImageUIHelper MedalImage;
    public ImageUIHelper FlagIcon;
    public ImageUIHelper FlagBorderImage;
    public ImageUIHelper BorderAvatarImage;
    public ImageUIHelper BackgroundRank;

    public BasePlayerData Data;

    private Action<ItemLeaderBoardView> _onClick;

    /// <summary>
    /// Background sprite names: entries 0 to 2 serve ranks 1 to 3, and entry 3 serves every other
    /// rank.
    /// </summary>
    private string[] _listSpriteRank = new string[] { "1st", "2nd", "3rd", "4normal" };

    #region public method

    public void SetData(ButtonTargetServerInfo info)
    {
        Init(info.Index, info.Data, info.OnClick);
    }

    public void Init(int index, BasePlayerData data, Action<ItemLeaderBoardView> onClick)
    {
        Data = data;

        NameText.text = data.PlayerName;
        StarText.text = "" + data.Star.Data;
        RankText.text = "" + index;

        // Ranks 1 to 3 get their own background and a medal. For example, index 2 uses "2nd" and
        // "rank_2". Any other index, including 0 or a negative one, uses the last background and
        // hides the medal.
        switch (index)
        {
            case 1:
            case 2:
            case 3:
                BackgroundRank.SetSprite(_listSpriteRank[index - 1]);
                MedalImage.SetSprite("rank_" + index);
                MedalImage.gameObject.SetActive(true);
                break;
            default:
                BackgroundRank.SetSprite(_listSpriteRank[3]);
                MedalImage.gameObject.SetActive(false);
                break;
        }

        // Removing before adding keeps the same delegate from being added twice when a recycled
        // cell is filled again. A different delegate passed earlier stays in the chain, and
        // MeOnclick calls both.
        _onClick -= onClick;
        _onClick += onClick;

        FlagIcon.SetSprite(GameUtils.GetFlagImage(data.CurrentFlag));
        FlagBorderImage.SetSprite(GameUtils.GetBorderFlagImage(data.IsVip));
        BorderAvatarImage.SetSprite(GameUtils.GetBorderAvatarImage(Data.IsVip));

        // The config value is used as a format string with the Facebook id as its only argument.
        ResourceUtils.SetTextureFromUrl(AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, Data.FacebookId));
    }

    public void InitForHunterBoss(BasePlayerData data, Action<ItemLeaderBoardView> onClick)
    {
        Data = data;

        NameText.text = data.Star.Data + ". " + data.PlayerName;
        RankText.text = "" + data.DamegeHunterBoss;
        // Here the star value is the placement: 1 to 3 show the matching medal, and other values
        // hide it.
        switch (data.Star.Data)
        {
            case 1:
            case 2:
            case 3:
                // These null checks let a prefab without a medal image use this fill. Init has no
                // such check.
                if (MedalImage == null)
                    break;
                MedalImage.SetSprite("rank_" + data.Star.Data);
                MedalImage.gameObject.SetActive(true);
                break;
            default:
                if (MedalImage != null)
                {
                    MedalImage.gameObject.SetActive(false);
                    break;
                }
                break;
        }

        _onClick -= onClick;
        _onClick += onClick;

        ResourceUtils.SetTextureFromUrl(AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, Data.FacebookId));
    }

    #endregion

    #region callback

    /// <summary>
    /// Does nothing until some fill has registered a callback.
    /// </summary>
    public void MeOnclick()
    {
        if (_onClick != null)
        {
            _onClick(this);
        }
    }

    #endregion
}
