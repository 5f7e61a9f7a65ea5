using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a sprite, by name, onto the Image beside it. There is no atlas here: the sprite is a blank
/// one that carries the name.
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
        if (image == null)
        {
            image = this.gameObject.AddComponent<Image>();
        }
        Texture2D texture = new Texture2D(1, 1);
        texture.name = name;
        image.sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
        this.NameTexUi = name;
        if (setNativeSize)
        {
            image.SetNativeSize();
        }
    }
}
