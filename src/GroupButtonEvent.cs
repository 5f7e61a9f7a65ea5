using UnityEngine;

/// <summary>
/// A group of buttons on the spin screen.
/// </summary>
public class GroupButtonEvent : MonoBehaviour
{
    /// <summary>
    /// Folds the group away; SpinView calls it when the spin button is released.
    /// </summary>
    public void ButtonClose()
    {
        gameObject.SetActive(false);
    }
}
