/*
 * AnimationFinish passes on to the linked ItemRewardGachaView, which destroys its game object.
 */
using UnityEngine;

public class ItemRewardGachaThump : MonoBehaviour
{
    public ItemRewardGachaView GachaView;
    public ItemRewardGachaThump()
    {
    }
    public void AnimationFinish()
    {
        GachaView.HideItem();
    }
}
