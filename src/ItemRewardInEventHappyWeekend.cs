/*
 * Holds the data of one weekend event reward row and the view that shows it, setting its icon,
 * check mark and localized description.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemRewardInEventHappyWeekendInfo
{
    public string NameItem;

    public int Id;

    public int Status;

    public string TitleId;

    public string TitleParam;

    public string DescId;

    public string Asset;

    public int Quantity;

    public int Value;

}

public class ItemRewardInEventHappyWeekend : MonoBehaviour
{
    /// <summary>
    /// link text description 
    /// </summary>
    public Text2 LabelDesctription;

    /// <summary>
    /// link image icon item
    /// </summary>
    public ImageUIHelper ImageIcon;

    /// <summary>
    /// if have receive reward, show check image
    /// </summary>
    public Image IconCheck;

    public void InitData(ItemRewardInEventHappyWeekendInfo info)
    {
        string spriteName = info.Asset == "item_spin" ? "spin_1" : info.Asset;
        ImageIcon.SetSprite(spriteName, false);

        // The check mark shows only when Status is 1.
        IconCheck.enabled = info.Status == 1;

        // DescId is filled with Quantity and then Value, and the item name follows after a space.
        LabelDesctription.SetLocalize(info.DescId, new string[2] { info.Quantity.ToString(), info.Value.ToString() });
        LabelDesctription.text += " "+info.NameItem;
    }

}
