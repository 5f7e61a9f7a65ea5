using UnityEngine;
using UnityEngine.UI;

namespace ShopItem
{
    /// <summary>
    /// A selectable card of the gem shop; GemType says what selecting it does.
    /// </summary>
    public class CardType : MonoBehaviour
    {
        public RectTransform rt;
        public Image imgCardBackground;
        public bool isSelectedMe;
    }
}
