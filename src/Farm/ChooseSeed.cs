/*
 * Fills one seed-picker entry with the user's seed data, showing its current quantity and icon,
 * and keeps the data for the click handler to read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Farm {
    public class ChooseSeed : MonoBehaviour {
        public UserSeedData userSeedData;
        public Button btnChooseSeed;
        public RectTransform rectTransform;

        public Text txtQuantity;
        public ImageUIHelper ImgSeed;

        public void InitMe(UserSeedData userSeedData) {
            this.userSeedData = userSeedData;
            txtQuantity.text = userSeedData.currentQuantity.ToString();
            LoadSeed();
        }

        private void LoadSeed() {
            ImgSeed.SetSprite(userSeedData.icon);
        }
    }
}
