using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// control show item in day x
/// </summary>
public class DailyRewardItemView : MonoBehaviour
{
    public Text LabelNameReward;
    public Text LabelDes;
    public Text LabelQuantity;
    public Image ImgIcon;
    public ImageUIHelper ImgUiHelperIcon;

    private string _assetNamePrefix;
    private string _quantity;

    /// <summary>
    /// call this function when show 
    /// </summary>
    /// <param name="title"></param>
    /// <param name="des"></param>
    /// <param name="imgUrl"></param>
    /// <param name="quantity"></param>
    public void SetupInfo(string title, string des, string imgUrl, int quantity)
    {
        // to increase effect makg animation, active is fault first, and then turn on object
        gameObject.SetActive(false);
        // The three-argument overload re-activates the object in ChangeItem. The lines after it
        // overwrite its labels.
        SetupInfo(title, des, imgUrl);
        _quantity = quantity.ToString();
        LabelQuantity.text = quantity.ToString();
        // The description passed in is replaced. For example, quantity 3 and title "Gem" show "3
        // Gem" while the name label is cleared.
        LabelDes.text = _quantity + " " + title;
        LabelNameReward.text = string.Empty;
    }

    public void SetupInfo(string title, string des, string imgUrl)
    {
		LabelNameReward.text = title;
		LabelDes.text = des;
        _assetNamePrefix = imgUrl;

        ChangeItem();
	}

    public void ChangeItem()
    {
        // Turned off in SetupInfo and on again here, so the item's activation runs again on every
        // setup.
        gameObject.SetActive(true);

        // The asset prefix "item_spin" has no sprite of its own and uses "spin_1".
        string temp = _assetNamePrefix == "item_spin" ? "spin_1" : _assetNamePrefix;

        ImgUiHelperIcon.SetSprite(temp, false);
    }
}
