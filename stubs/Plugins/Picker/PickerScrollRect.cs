// Stand-in for the "Picker" scroll-picker UI asset: plain state, the item scrolled to is the selected one.
using UnityEngine;

namespace Picker
{
    public class PickerItem : MonoBehaviour
    {
    }

    public class PickerScrollRect : MonoBehaviour
    {
        public RectTransform content;

        private PickerItem selectedItem;

        public PickerItem GetSelectedPickerItem()
        {
            return this.selectedItem;
        }

        public void ScrollTo(PickerItem item, bool animation)
        {
            this.selectedItem = item;
        }
    }
}
