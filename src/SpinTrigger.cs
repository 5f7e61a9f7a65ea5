/*
 * Relays mouse press and release on this collider to the grandparent object's OnMouseDown and
 * OnMouseUp handlers.
 */
using UnityEngine;

public class SpinTrigger : MonoBehaviour
{
    public void OnMouseUp()
    {
        transform.parent.parent.SendMessage("OnMouseUp");

    }

    public void OnMouseDown()
    {
        transform.parent.parent.SendMessage("OnMouseDown");
    }
}
