/*
 * Reward list entry that finds the reward's bundle by its asset name prefix and loads it through
 * GameResource. When the bundle arrives, the icon becomes the sprite named by that prefix. The
 * quantity label is set right away, and an unknown prefix shows an error box instead of loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class vItemRewardInListReward : MonoBehaviour 
{
    public Text LabelQuantity;
    public Image imageIconItem;

    private string _rewardBundleName = string.Empty;

    public void ChangeItem(string assetNamePrefix, int quantity) 
    {
        this._rewardBundleName = assetNamePrefix;


        BundleDetail bundleDetail = GameModel.Api.Bundle.GetFarmRewardBundle(this._rewardBundleName);
        if (bundleDetail != null) {
			GameResource.Api.LoadBundleFile (bundleDetail.BundleUrl, bundleDetail.BundleVersion, null, this.OnLoadFarmRewardComplete, true);
        } else {
			GameController.Api.ShowMessageBox ("Error key " + assetNamePrefix);
        }

        this.LabelQuantity.text = quantity.ToString();
    }

    private void OnLoadFarmRewardComplete(AssetBundle bundle) {
        if (bundle == null) {
            Debug.Log("bundle is null");
            return;
        }
        // Kept in a field because the load callback receives only the bundle.
        Sprite rewardSprite = bundle.LoadAsset<Sprite>(this._rewardBundleName);
        this.imageIconItem.sprite = rewardSprite;
    }
}
