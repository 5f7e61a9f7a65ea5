using UnityEngine;

public class CardView : MonoBehaviour
{
    /// <summary>
    /// click li xi card
    /// </summary>
    private void OnMouseDown()
    {
        // Sends to the card's grandparent, which must have a CardOnclick(CardView) receiver.
        // OnMouseDown also needs a collider on this object.
        transform.parent.parent.SendMessage("CardOnclick", this);
    }
}
