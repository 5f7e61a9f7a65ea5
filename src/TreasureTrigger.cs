/*
 * Relays a press on this collider and the OnOpenTreasureComplete call to the parent's
 * TreasureOnclick and OnOpenTreasureComplete handlers.
 */
using UnityEngine;

public class TreasureTrigger : MonoBehaviour
{
    private void OnMouseDown()
    {
        transform.parent.SendMessage("TreasureOnclick");
    }

    public void OnOpenTreasureComplete()
    {
        transform.parent.SendMessage("OnOpenTreasureComplete");
    }
}
