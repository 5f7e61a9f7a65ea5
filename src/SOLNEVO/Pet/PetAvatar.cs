/*
 * Displays one pet in a selection grid: its avatar plus "selected" and "equipped" markers. InitMe
 * stores the PetInfo, sets the equipped marker from isActive, clears the selected marker and loads
 * the avatar sprite. The select and activate methods toggle the two markers independently.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SOLNEVO.Pet
{
    public class PetAvatar : MonoBehaviour
    {
        public RectTransform rectTransform;
        public Button btnPet;
        public Image imgAvatar;
        public ImageUIHelper imgUiHelperAvatar;
        public Image imgIconSelected;
        public Image imgIconEquipped;
        public PetInfo petInfo;

        public void LoadAvatar()
        {
            imgUiHelperAvatar.SetSprite(petInfo.avatarAsset);
        }

        /// <summary>
        /// A null bundle only logs an error and returns. Otherwise the sprite is assigned and the
        /// image takes its native size. For pets that are not eggs, the rect's current width and
        /// height are then written back into sizeDelta.
        /// </summary>
        private void OnLoadAvatarComplete(AssetBundle bundle)
        {
            if (bundle == null)
            {
                Debug.LogError("bundle is null");
                return;
            }
            imgAvatar.gameObject.SetActive(true);
            imgUiHelperAvatar.SetSprite(petInfo.avatarAsset);
            imgAvatar.SetNativeSize();
            if (petInfo.isEgg == false)
            {
                imgAvatar.rectTransform.sizeDelta = new Vector2(imgAvatar.rectTransform.rect.width, imgAvatar.rectTransform.rect.height);
            }
        }

        /// <summary>
        /// The selected marker always starts hidden. The equipped marker follows petInfo.isActive
        /// through ActivePet or UnActivePet.
        /// </summary>
        public void InitMe(PetInfo petInfo)
        {
            this.petInfo = petInfo;
            imgIconSelected.gameObject.SetActive(false);
            imgIconEquipped.gameObject.SetActive(false);
            if (petInfo.isActive == true)
            {
                ActivePet();
            }
            else
            {
                UnActivePet();
            }

            LoadAvatar();
        }

        public void SelectMe()
        {
            imgIconSelected.gameObject.SetActive(true);
        }
        public void UnSelectMe()
        {
            imgIconSelected.gameObject.SetActive(false);
        }
        public void ActivePet()
        {
            imgIconEquipped.gameObject.SetActive(true);
        }
        public void UnActivePet()
        {
            imgIconEquipped.gameObject.SetActive(false);
        }
    }
}
