/*
 * Scroller cell that shows one friend's name and a checkbox tied to that friend's data object.
 * SetData must run before the checkbox methods, because they read the stored data. A click flips
 * IsSelected on the shared data object and then tells the owning invite view that a friend was
 * selected or unselected.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace InviteFriend
{
    public class FriendItemView : EnhancedScrollerCellView
    {
        public RectTransform rt;
        public GameObject checkboxSelected;
        public Text txtName;
        FacebookFriendData facebookFriendData;
        InviteFriendView inviteFriendView;
        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="facebookFriendData">Data.</param>
        public void SetData(FacebookFriendData facebookFriendData)
        {
            this.facebookFriendData = facebookFriendData;
            txtName.text = facebookFriendData.Nick;
            UpdateCheckBox();
            inviteFriendView = facebookFriendData.InviteFriendView;
        }

        void UpdateCheckBox()
        {
            checkboxSelected.gameObject.SetActive(facebookFriendData.IsSelected);
        }

        public void SetCheckbox(bool isChecked)
        {
            facebookFriendData.IsSelected = isChecked;
            UpdateCheckBox();
        }

        public void OnClickCheckBox()
        {
            // The flag is flipped first, so the branch below reports the new state.
            SetCheckbox(!facebookFriendData.IsSelected);
            if (facebookFriendData.IsSelected)
                inviteFriendView.SelectFriend();
            else
                inviteFriendView.UnSelectFriend();
        }
    }
}
