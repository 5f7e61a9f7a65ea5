using UnityEngine;

/// <summary>
/// A reward won by a boss hit, flying from the hit to the reward list, where it goes.
/// </summary>
public class ItemRewardHunterBossView : MonoBehaviour
{
    public ImageUIHelper Icon;
    public float FlyTime = 1f;

    /// <summary>
    /// rewardId is the reward's sprite name: item_1 (gold), item_gem or the item's assetNamePrefix.
    /// </summary>
    public void ChangeItem(string rewardId, Vector3 destinyPos)
    {
        Icon.SetSprite(rewardId);
        LeanTween.move(gameObject, destinyPos, FlyTime).setEase(LeanTweenType.easeOutCubic).setOnComplete(() => Destroy(gameObject));
    }
}
