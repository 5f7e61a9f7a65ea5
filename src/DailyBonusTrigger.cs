/*
 * Forwards a mouse press on this collider to the parent's DailyBonusOnclick handler.
 */
using UnityEngine;

public class DailyBonusTrigger : MonoBehaviour
{
    public void OnMouseDown()
    {
        transform.parent.SendMessage("DailyBonusOnclick");
    }
}
