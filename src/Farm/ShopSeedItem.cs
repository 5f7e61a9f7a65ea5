/*
 * Displays one row of the seed shop: name, description, owned count and icon come from
 * ShopSeedItemData. It also keeps the typed purchase quantity and the total gem price in step.
 * InitMe resets QuantityBuy to 1 and fills the row through UpdateMe, which can also be called
 * alone to refresh.
 */
using com.torlabex;
using UnityEngine;
using UnityEngine.UI;

namespace Farm
{
    public class ShopSeedItem : MonoBehaviour
    {
        public RectTransform rectTransform;
        public Text txtName;
        public Text txtDescription;
        public Text txtCurrentQuantity;

        public InputField txtBuyQuantity;
        public Text txtPrice;

        public int QuantityBuy;

        public Button btnBuy;
        public ImageUIHelper ImgSeed;
        public ShopSeedItemData shopSeedItemData;

        private int _gem;

        public void InitMe(ShopSeedItemData data)
        {
            QuantityBuy = 1;
            UpdateMe(data);
        }

        /// <summary>
        /// The quantity argument is ignored and the input field is read instead. Empty text becomes
        /// "1", "abc" fails to parse to 0 and clamps to 1, and "2500" clamps to 1000, so the price
        /// becomes 1000 times the gem cost.
        /// </summary>
        public void UpdateGold(string quantity)
        {
            if (txtBuyQuantity.text == string.Empty)
            {
                txtBuyQuantity.text = "1";
            }
            int.TryParse(txtBuyQuantity.text, out QuantityBuy);
            QuantityBuy = Mathf.Clamp(QuantityBuy, 1, 1000);
            txtBuyQuantity.text = QuantityBuy.ToString();
            txtPrice.text = (_gem*QuantityBuy).ToString();
        }

        public void ResetQuanityBuy()
        {
            // Only the text is reset; QuantityBuy and the price label keep their last values.
            txtBuyQuantity.text = "1";
        }

        public void UpdateMe(ShopSeedItemData data)
        {
            shopSeedItemData = data;
            txtName.text = data.name;
            txtDescription.text = data.description;
            txtCurrentQuantity.text = LanguageManager.api.GetKey("ID_SO_LUONG_CO") + data.currentQuantity;
            _gem = data.gem;
            // The price shown here is for a single unit.
            txtPrice.text = _gem.ToString();

            LoadSeed();
        }

        private void LoadSeed()
        {
            string IconName = shopSeedItemData.icon;
            ImgSeed.gameObject.SetActive(true);
            ImgSeed.SetSprite(IconName);

        }
    }
}
