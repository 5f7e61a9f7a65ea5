/*
 * Shows one enemy entry. Init fills in the name, the distance text and a VIP-dependent avatar
 * border from an EnemyData, Start fetches the avatar from the configured URL formatted with the
 * entry's Facebook id, and MeOnclick passes this view to the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemFriendView : MonoBehaviour
{
    public RawImage AvatarImage;
    public Text NameText;
    public Text DistanceText;
    public ImageUIHelper BorderAvatarImage;
    public EnemyData Data;

    private System.Action<ItemFriendView> _onClick;

    /// <summary>
    /// Data must be set by Init before this runs, since the avatar URL is built from
    /// Data.FacebookId.
    /// </summary>
    void Start()
    {
        ResourceUtils.SetTextureFromUrl(AvatarImage, string.Format(GameModel.Api.Config.UrlAvatarFacebook, Data.FacebookId));
    }

    public void Init(EnemyData data, System.Action<ItemFriendView> onClick, bool isRandom = false)
    {
        Data = data;
        NameText.text = Data.PlayerName;
        DistanceText.text = GameUtils.GetDistanceFormat(Data.Distance, isRandom);
        BorderAvatarImage.SetSprite(GameUtils.GetBorderAvatarImage(Data.IsVip), false);

        // Removing before adding keeps a single subscription when the same delegate is passed
        // again; a different delegate from a later Init is added alongside the earlier one.
        _onClick -= onClick;
        _onClick += onClick;
    }

    public void MeOnclick()
    {
        if (_onClick != null)
        {
            _onClick(this);
        }
    }
}
