/*
 * Shows the seed shop over the farm panel. InitMe must run right after Instantiate: it stores the
 * farm, creates the item list, and starts listening to the gem balance, all before Start slides
 * the panel in and requests the shop list. Each item's buy button opens a confirmation, sends the
 * chosen quantity, and applies the returned quantity to matching items. Closing reloads the farm's
 * seeds, slides up, and removes the gem listener before destroying.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Farm {
    public class FarmShopManager : MonoBehaviour {

        /// <summary>
        /// Height of one shop row. The content height is this times the item count.
        /// </summary>
        private const float BlockHeight = 235f;
        public RectTransform rectTransform;
        public RectTransform rectTransformContent;
        public Text txtGem;
        private FarmManager _farmManager;

        private List<ShopSeedItem> _lstShopSeedItem;
        private BundleData bd;

        void Awake() {
            rectTransform = GetComponent<RectTransform>();
        }

		// Use this for initialization
		void Start() {
            GameController.Api.ShowLoadingBox();
            MoveMeToAppearPos();
            // Runs after InitMe, because Unity calls Start after the Instantiate call returns.
            // InitShopItem needs the list that InitMe creates.
            LoadShopDataFromServer();
		}

        public void InitMe(FarmManager farmManager) {
            _farmManager = farmManager;
            _lstShopSeedItem = new List<ShopSeedItem>();
            GameModel.Api.Me.Gem.AddLsn(OnGemChange, true);
            // Shows the current balance at once, instead of waiting for the next change.
            OnGemChange(GameModel.Api.Me.Gem.Data);
        }

        private void OnGemChange(long val) {
            txtGem.text = Utils.GetMoneyFormat(val);

        }

        private void LoadShopDataFromServer() {
            GameService.Api.RequestLoadShopSeed(OnRequestLoadShopSeedConplete);
        }

        private void OnRequestLoadShopSeedConplete(object[] responseData) {
            var response = (Dictionary<string, object>)responseData[0];
            var lstShopSeedItemData = new List<ShopSeedItemData>();
            var lstItem_Param = Utils.Get<List<object>>(response, "shop");
            for (int i = 0; i < lstItem_Param.Count; i++) {
                var item = lstItem_Param[i] as Dictionary<string, object>;
                var data = new ShopSeedItemData();
                data.ParseData(item);
                lstShopSeedItemData.Add(data);
            }
            InitShopItem(lstShopSeedItemData);
        }

        public void OnClickClose() {
            // Reloads the farm's seed list so seeds bought here appear in its picker.
            _farmManager.ReloadUserSeed();
            MoveMeToDestroyPos();
        }

        private ShopSeedItem CreateShopSeedItem() {
            if(bd == null) {
                bd = new BundleData();
            }
            var prefab = bd.GetPrefabShopSeedItem();
            var goShopSeedItem = Instantiate(prefab);
            return goShopSeedItem.GetComponent<ShopSeedItem>();
        }

        public void InitShopItem(List<ShopSeedItemData> lstData) {
            for (int i = 0; i < lstData.Count; i++) {
                var item = CreateShopSeedItem();
                item.InitMe(lstData[i]);
                item.rectTransform.SetParent(rectTransformContent, false);
                // item is declared inside the loop, so each button's listener captures its own
                // row.
                item.btnBuy.onClick.AddListener(() => {
                    UserBuySeed(item);
                });
                _lstShopSeedItem.Add(item);
            }
            GameController.Api.HideLoadingBox();
            // For example, 4 shop items give a content height of 235 * 4 = 940.
            rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, BlockHeight * lstData.Count);
        }

        /// <summary>
        /// Updates every row whose shop id matches. It resets the chosen buy quantity and redraws
        /// the row with the new stock.
        /// </summary>
        public void UpdateSeed(int id, int currentQuantity) {
            for (int i = 0; i < _lstShopSeedItem.Count; i++) {
                if (_lstShopSeedItem[i].shopSeedItemData.id == id) {
                    var seedData = _lstShopSeedItem[i].shopSeedItemData;
                    seedData.currentQuantity = currentQuantity;
                    _lstShopSeedItem[i].ResetQuanityBuy();
                    _lstShopSeedItem[i].UpdateMe(seedData);
                }
            }
        }

        private void MoveMeToDestroyPos() {
            LeanTween.value(this.gameObject, OnMoveMeToDestroyPosUpdateValue, rectTransform.transform.localPosition.y, Screen.height * 4
            , (.5f)
            ).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnReadyClose);
        }

        private void OnReadyClose() {
            // Removes the listener so gem changes stop reaching this destroyed panel's text.
            GameModel.Api.Me.Gem.RemoveLsn(OnGemChange);
            Destroy(this.gameObject);
        }

        private void OnMoveMeToDestroyPosUpdateValue(float val) {
            rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
        }

        private void MoveMeToAppearPos() {
            rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, Screen.height * 4, rectTransform.transform.localPosition.z);
            LeanTween.value(this.gameObject, OnMoveMeToAppearPosUpdateValue, rectTransform.transform.localPosition.y, 0f
                , (.5f)
            ).setEase(LeanTweenType.easeOutCubic);
        }

        private void OnMoveMeToAppearPosUpdateValue(float val) {
            rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
        }

        #region user buy
        public void UserBuySeed(ShopSeedItem item) {
            // The buy request is sent only on confirmation, with the row's id and its currently
            // chosen QuantityBuy.
            GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_MUA", "ID_MUA", () => {
                try {
                    GameService.Api.RequestBuySeed(item.shopSeedItemData.id, item.QuantityBuy, OnUserBuySeedConplete);

                } catch (Exception e) {
                }
            });
            
        }

        private void OnUserBuySeedConplete(object[] responseData) {

            var response = (Dictionary<string, object>)responseData[0];
            var id = Utils.Get<int>(response, "id");
            var currentQuantity = Utils.Get<int>(response, "currentQuantity");
            UpdateSeed(id, currentQuantity);
        }
        #endregion
    }
}
