/*
 * Fills one leaderboard row from a player dictionary: name, score, an avatar loaded from a URL
 * built from the configured format and facebookId, and rank art. Ranks 1 to 3 get their own
 * background and a medal. Any other rank gets the last background and no medal.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UserLeaderBoardInEventHappyWeekend : MonoBehaviour {
    public Text LabelName;
    public Text LabelScore;
    public RawImage ImageAvatar;
    public ImageUIHelper MedalImage;
    public ImageUIHelper BorderAvatarImage;
    public ImageUIHelper BackgroundRank;

    /// <summary>
    /// The first three entries are indexed by rank - 1. The last entry is the background for every
    /// other rank.
    /// </summary>
    private string[] _listSpriteRank = new string[] {"1st", "2nd", "3rd", "4normal"};
    
    // Use this for initialization
    public void Init(Dictionary<string, object> data) {
        gameObject.SetActive(true);
        var name = Utils.Get<string>(data, "plname");
        var score = Utils.Get<int>(data, "score");
        var rank = Utils.Get<  int>(data, "rank");
        var facebookId = Utils.Get<string>(data, "facebookId");
        ResourceUtils.SetTextureFromUrl(ImageAvatar, string.Format( GameModel.Api.Config.UrlAvatarFacebook, facebookId));
        
        switch (rank) {
            case 1:
                // For example, rank 2 uses index 1, "2nd", with medal sprite "rank_2".
                BackgroundRank.SetSprite(_listSpriteRank[rank - 1]);
                MedalImage.SetSprite("rank_"+rank);
                MedalImage.gameObject.SetActive(true);
                break;
            case 2:
                BackgroundRank.SetSprite(_listSpriteRank[rank - 1]);
                MedalImage.SetSprite("rank_" + rank);
                MedalImage.gameObject.SetActive(true);
                break;
            case 3:
                BackgroundRank.SetSprite(_listSpriteRank[rank - 1]);
                MedalImage.SetSprite("rank_" + rank);
                MedalImage.gameObject.SetActive(true);
                break;
            default:
                BackgroundRank.SetSprite(_listSpriteRank[_listSpriteRank.Length - 1]);
                // Rows are reused by the leaderboard pool, so the medal must be hidden here in
                // case a previous rank 1 to 3 showed it.
                MedalImage.gameObject.SetActive(false);
                break;
        }

        LabelName.text = name;
        LabelScore.text = score.ToString();
        ResourceUtils.SetTextureFromUrl(ImageAvatar, string.Format(GameModel.Api.Config.UrlAvatarFacebook, facebookId));
    }
}
