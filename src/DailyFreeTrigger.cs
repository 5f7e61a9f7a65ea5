/*
 * Forwards a mouse press on this collider to the parent's DailyFreeOnclick handler.
 */
using UnityEngine;

public class DailyFreeTrigger : MonoBehaviour
{
    public void OnMouseDown()
    {
        transform.parent.SendMessage("DailyFreeOnclick");
    }
}
