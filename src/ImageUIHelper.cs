using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a sprite, by name, onto the Image beside it. The sprite is loaded from Resources by its name.
/// </summary>
public class ImageUIHelper : MonoBehaviour
{
    /// <summary>
    /// The name of the sprite shown now.
    /// </summary>
    public string NameTexUi;

    public void SetSprite(string name, bool setNativeSize = true)
    {
        Image image = this.GetComponent<Image>();
        image.sprite = Resources.Load<Sprite>(name);
        this.NameTexUi = name;
        if (setNativeSize)
        {
            image.SetNativeSize();
        }
    }
}
