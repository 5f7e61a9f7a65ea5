/*
 * Holds one daily reward item parsed from a dictionary by DailyRewardButtonChooseView;
 * HideInInspector hides every field from Unity's Inspector.
 */
using UnityEngine;

/// <summary>
/// model item reward dailyreward
/// </summary>
public class DailyRewardItemModel
{
    [HideInInspector]
    public string Title;

    [HideInInspector]
    public string Des;

    [HideInInspector]
    public string AssetNamePrefix;

    [HideInInspector]
    public int Quantity;

    [HideInInspector]
    public int Type;

    [HideInInspector]
    public int Id;

}
