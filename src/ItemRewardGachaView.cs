/*
 * The reward item shown by the gacha panel. ChangeItem records the asset name, sets the quantity
 * text to "x" plus the count ("100" gives "x100") while keeping the label hidden, and passes the
 * icon to ImageUIHelper. OnUpdateAlpha applies one color to both icon and label. HideItem and
 * Destroy remove the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardGachaView : MonoBehaviour
{

    public Image Icon;
    public ImageUIHelper ImageUiHelperIcon;
    public Text LabelQuantity;

    private string _rewardBundleName = string.Empty;


    public void ChangeItem(string assetName, string quantity)
    {
        LabelQuantity.enabled = false;
        _rewardBundleName = assetName;
        LabelQuantity.text = "x" + quantity;
        ImageUiHelperIcon.SetSprite(_rewardBundleName, false);
    }

    public void HideItem()
    {
        Destroy();
    }

    /// <summary>
    /// Inside this method, Destroy(gameObject) resolves to Unity's Object.Destroy overload, not
    /// back to this method.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }


    public void OnUpdateAlpha(Color color)
    {
        Icon.color = color;
        LabelQuantity.color = color;
    }

    private void OnLoadFarmRewardComplete(AssetBundle bundle)
    {
        if (bundle == null)
        {
            Debug.Log("bundle is null");
            return;
        }


        Icon.enabled = true;
        LabelQuantity.enabled = true;
        Icon.sprite = bundle.LoadAsset<Sprite>(_rewardBundleName);

    }
}
