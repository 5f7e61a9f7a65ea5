// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): plain state, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<UnityAction> listeners = new List<UnityAction>();

        public void RemoveAllListeners()
        {
            this.listeners.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            this.listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            this.listeners.Remove(call);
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
    public class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        private Material graphicMaterial;

        public Color color { get; set; } = Color.white;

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

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        private string content = "";

        public virtual string text
        {
            get { return this.content; }
            set { this.content = value; }
        }
    }

    public class Image : MaskableGraphic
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

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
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

    public class ScrollRect : UIBehaviour
    {
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class Outline : UIBehaviour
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
