/*
 * Holds one friend's display name, Facebook id, selection flag and the invite view that owns the
 * friend.
 */
using UnityEngine;

namespace InviteFriend
{
    public class FacebookFriendData
    {
        public string Nick;
        public bool IsSelected;
        public string FacebookId;
        public InviteFriendView InviteFriendView;
    }

}
