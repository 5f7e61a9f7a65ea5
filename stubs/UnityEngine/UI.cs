// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain state, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            this.listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            this.listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in this.listeners.ToArray())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : MonoBehaviour
    {
        private Material graphicMaterial;

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// With none set, this stub makes a new Material for each graphic and keeps it. Unity
        /// returns the shared default material instead.
        /// </summary>
        public virtual Material material
        {
            get { return this.graphicMaterial ?? (this.graphicMaterial = new Material()); }
            set { this.graphicMaterial = value; }
        }

        public RectTransform rectTransform
        {
            get { return (RectTransform)this.transform; }
        }
    }

    public class Text : Graphic
    {
        private string content = "";

        public virtual string text
        {
            get { return this.content; }
            set { this.content = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;

        public virtual void SetNativeSize()
        {
            if (this.sprite != null)
            {
                this.rectTransform.sizeDelta = new Vector2(this.sprite.rect.width, this.sprite.rect.height);
            }
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        private Image targetImage;

        // As in a scene, a selectable has an image: the object's own, or a blank one.
        public Image image
        {
            get { return this.targetImage ?? (this.targetImage = this.GetComponent<Image>() ?? this.gameObject.AddComponent<Image>()); }
            set { this.targetImage = value; }
        }

        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class ToggleGroup : MonoBehaviour
    {
    }

    public class Outline : MonoBehaviour
    {
    }

    public static class LayoutUtility
    {
        // No layout is made: a text's width is taken as 10 units a character.
        public static float GetPreferredWidth(RectTransform rect)
        {
            Text text = rect.GetComponent<Text>();
            return text != null ? text.text.Length * 10f : rect.sizeDelta.x;
        }
    }
}
