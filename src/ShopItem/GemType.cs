/*
 * A selectable gem option that darkens its inherited card background and sets isSelectedMe when
 * selected, then restores white and clears the flag when unselected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ShopItem
{
    public class GemType : CardType {

        public string Gem;
        public int Id;

        public void Awake()
        {
            rt = GetComponent<RectTransform>();
        }

        public void SelectMe()
        {
            imgCardBackground.color = new Color32(100,100,100,255);
            isSelectedMe = true;
        }

        public void UnSelectMe()
        {
            imgCardBackground.color = new Color32(255,255,255,255);
            isSelectedMe = false;
        }
    }
}
