/*
 * Fills one row of the reward history. The name label reads "id. name", so SetData(3, "Ring", …)
 * shows "3. Ring". Commas in the description become line breaks, so "a,b" shows as "a \nb". The
 * icon is given to ImageUIHelper by asset name, and the plain Image is disabled.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HistoryRewardItemGachaView : MonoBehaviour
{
    public Text LabelNameItem;
    public Text LabelMaso;
    public Text LabelSeri;
    public Image ImageIcon;
    public ImageUIHelper ImageIconuiUiHelper;

    private string _rewardBundleName = string.Empty;

    public void SetData(int id, string nameItem, string des, string assetName)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(id).Append(". ").Append(nameItem);

        Debug.Log(des);
        des = des.Replace(",", " \n");
        Debug.Log(des);

        LabelMaso.text = des;

        LabelNameItem.text = stringBuilder.ToString();

        ImageIconuiUiHelper.SetSprite(assetName, false);
        
        ImageIcon.enabled = false;
        _rewardBundleName = assetName;


    }
    private void OnLoadFarmRewardComplete(AssetBundle bundle)
    {
        if (bundle == null)
        {
            Debug.Log("bundle is null");
            return;
        }



        ImageIcon.enabled = true;
        ImageIcon.sprite = bundle.LoadAsset<Sprite>(_rewardBundleName);

    }
}
