/*
 * Drives the farm screen. LoadMe builds it under the "2dui" canvas, then chains two requests:
 * seeds first, then fields. InitFarm runs after that, groups fields three per block, and slides
 * the panel in. Clicks on a field are routed by its data to buying, the seed picker, harvesting or
 * speed-up. Each server reply replaces the matching FieldData by fieldId and refreshes its Field
 * view. DestroyMe slides the panel out, restarts the harvest countdown tracker, and clears the
 * static prefab caches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

namespace Farm {
    public class FarmManager : MonoBehaviour {
        /// <summary>
        /// Height of one block in the scroll content. The content height is this times the block
        /// count.
        /// </summary>
        private const float BlockHeight = 610f;
        /// <summary>
        /// Maximum number of fields in one FieldBlock.
        /// </summary>
        private const int TotalField = 3;
        public static GameObject prefField;
        /// <summary>
        /// Static caches shared by all instances. DestroyMe nulls them so the next farm loads them
        /// again.
        /// </summary>
        public static GameObject prefFieldBlock;

        public RectTransform rectTransform;
        public RectTransform scrollRectContentFarm;
        public Button btnClose;

        [HideInInspector]
        public List<FieldBlock> lstFieldBlock;
        private List<FieldData> _lstFieldInfo;
        private List<UserSeedData> _lstUserSeedData;
        private FarmShopManager _farmShopManager;
        private BundleData _bundleData;
        private GameObject _prefFarmShop;

        /// <summary>
        /// Callers get the instance back at once, while its data is still loading from the server.
        /// </summary>
        public static FarmManager LoadMe() {
            var bd = new BundleData();
            var prefabFarm = bd.GetPrefabFarm();
            var goFarm = Instantiate(prefabFarm);
            var farmManager = goFarm.GetComponent<FarmManager>();
            var rt = GameObject.FindGameObjectWithTag("2dui").GetComponent<RectTransform>();
            if(rt == null) {
                Debug.Log("rt is null");
            }
            // Passing false keeps the prefab's local layout rather than its world position.
            farmManager.rectTransform.SetParent(rt, false);
            farmManager.btnClose.onClick.AddListener(delegate() {
                farmManager.DestroyMe();
            });
            // Starts the seed request, then the field request, then InitFarm.
            // StartMoveMeToAppearPos hides the loading box at the end.
            farmManager.LoadDataFromServer();
            GameController.Api.ShowLoadingBox();
            return farmManager;
        }


		// Use this for initialization
		void Awake() {
            rectTransform = GetComponent<RectTransform>();
            _bundleData = new BundleData();
		}
		
		void Start() {
		
		}

        private void LoadDataFromServer() {
            ShowLoading();
            GameService.Api.RequestGetUserSeed(OnRequestGetUserSeedConplete);
        }

        /// <summary>
        /// The seed list must exist before the field request, because clicking an empty field reads
        /// _lstUserSeedData.
        /// </summary>
        private void OnRequestGetUserSeedConplete(object[] responseData) {
            var response = (Dictionary<string, object>)responseData[0];
            var lstItem_Param = Utils.Get<List<object>>(response, "items");
            _lstUserSeedData = new List<UserSeedData>();
            for (int i = 0; i < lstItem_Param.Count; i++) {
                var item = lstItem_Param[i] as Dictionary<string, object>;
                var data = new UserSeedData();
                data.ParseData(item);
                _lstUserSeedData.Add(data);
            }
            GameService.Api.RequestGetUserField(OnRequestGetUserFieldConplete);
        }

        private void OnRequestGetUserFieldConplete(object[] responseData) {
            var response = (Dictionary<string, object>)responseData[0];
            _lstFieldInfo = new List<FieldData>();
            var lstItem_Param = Utils.Get<List<object>>(response, "items");
            for (int i = 0; i < lstItem_Param.Count; i++) {
                var item = lstItem_Param[i] as Dictionary<string, object>;
                var data = new FieldData();
                data.ParseData(item);
                _lstFieldInfo.Add(data);
            }
            InitFarm();
            HideLoading();
        }

        /// <summary>
        /// Refreshes only the seed list, so the seed picker shows current quantities. Blocks and
        /// fields are untouched.
        /// </summary>
        public void ReloadUserSeed() {
            GameService.Api.RequestGetUserSeed(OnReloadUserSeedConplete);
        }

        private void OnReloadUserSeedConplete(object[] responseData) {
            var response = (Dictionary<string, object>)responseData[0];
            var lstItem_Param = Utils.Get<List<object>>(response, "items");
            _lstUserSeedData = new List<UserSeedData>();
            for (int i = 0; i < lstItem_Param.Count; i++) {
                var item = lstItem_Param[i] as Dictionary<string, object>;
                var data = new UserSeedData();
                data.ParseData(item);
                _lstUserSeedData.Add(data);
            }
        }

        private FieldBlock CreateFieldBlock() {
            var bd = new BundleData();
            if (prefFieldBlock == null) {
                prefFieldBlock = bd.GetPrefabFieldBlock();
            }
            var goFieldBlock = Instantiate(prefFieldBlock);
            return goFieldBlock.GetComponent<FieldBlock>();
        }

        /// <summary>
        /// The outer loop does not advance i. The inner loop does, filling up to TotalField fields
        /// per block. For example, 7 fields give blocks of 3, 3 and 1, and the content height is
        /// 610 * 3 = 1830.
        /// </summary>
        public void InitFarm() {
            lstFieldBlock = new List<FieldBlock>();
            var totalField = _lstFieldInfo.Count;
            FieldBlock blockInit;
            for (int i = 0; i < totalField; ) {
                int j = 0;
                blockInit = CreateFieldBlock();
                blockInit.InitMe(this);
                for (; j < TotalField && i < totalField; i++, j++) {
                    blockInit.AddField(_lstFieldInfo[i]);
                }
                lstFieldBlock.Add(blockInit);
                blockInit.rectTransform.SetParent(scrollRectContentFarm, false);
            }
            scrollRectContentFarm.sizeDelta = new Vector2(scrollRectContentFarm.sizeDelta.x, BlockHeight * lstFieldBlock.Count);
            StartMoveMeToAppearPos();

        }

        /// <summary>
        /// The prefab is cached per instance. The shop is parented under this panel, so it draws
        /// over the farm and is destroyed with it.
        /// </summary>
        public void OnShopClick() {
            _farmShopManager = null;
            if (_prefFarmShop == null) {
                _prefFarmShop = _bundleData.GetPrefabFarmShop();
            }
            var goFarmShop = Instantiate(_prefFarmShop);
            _farmShopManager = goFarmShop.GetComponent<FarmShopManager>();
            _farmShopManager.InitMe(this);
            _farmShopManager.rectTransform.SetParent(rectTransform, false);
            SoundFxController.Api.PlayFarmOpenStoreSeed();
        }

        /// <summary>
        /// Clears and closes only pickers that are currently active.
        /// </summary>
        private void CloseAllPlantSeedBox() {
            for (int i = 0; i < lstFieldBlock.Count; i++) {
                if (lstFieldBlock[i].planSeedManager.gameObject.activeSelf) {
                    lstFieldBlock[i].planSeedManager.ClearAllLoadedSeed();
                    lstFieldBlock[i].planSeedManager.CloseMe();
                }
            }
        }

        /// <summary>
        /// Cases are chosen by field data in order. A fieldId below 1 is a slot that can be bought.
        /// A seedId below 1 is an empty field that opens the seed picker. A remainTime below 1
        /// triggers the action request. Anything else offers speed-up.
        /// </summary>
        public void ClickOnFieldButtonCommand(FieldBlock fb, Field f) {
            var fieldData = f.fieldData;
            if(f.fieldData.fieldId < 1) {
                CloseAllPlantSeedBox();
                UserBuyField();
            } else if (fieldData.seedId < 1) {
                #region trong thái trống
                // A second click on a field whose picker is already showing does nothing.
                if (!fb.planSeedManager.isShow) {
                    CloseAllPlantSeedBox();
                    fb.planSeedManager.gameObject.SetActive(true);
                    fb.planSeedManager.LoadSeed(fb, f, _lstUserSeedData);
                    // When the user owns no seeds, the picker opens empty with a label asking the
                    // user to buy seeds.
                    if (_lstUserSeedData.Count == 0) {
                        fb.ShowLabelNeedBuySeed();
                    } else {
                        fb.CloseLabelNeedBuySeed();
                    }
                    SoundFxController.Api.PlayFarmOpenStoreSeed();

                }
                #endregion
            } else {
                CloseAllPlantSeedBox();
                if (fieldData.remainTime < 1) {
                    #region trạng thái có thế thu hoạch
                    ActionOnField(fb, f);
                    #endregion
                } else {
                    #region edit time
                    SpeedUpField(fb, f);
                    #endregion
                }
            }
        }

        public void UserChooseSeed(FieldBlock fb ,Field f, ChooseSeed chooseSeed) {
            ShowLoading();
            // The reply carries the updated field. OnRequestPlantSeedConplete applies it.
            GameService.Api.RequestPlantSeed(f.fieldData.fieldId, chooseSeed.userSeedData.seedId, OnRequestPlantSeedConplete);
        }

        private void OnRequestPlantSeedConplete(object[] responseData) {
            HideLoading();
            var response = (Dictionary<string, object>)responseData[0];
            var result = Utils.Get<Dictionary<string, object>>(response, "field");
            var fi = new FieldData();
            fi.ParseData(result);
            var field = UpdateField(fi);
            // Reloads seeds so quantities in the next picker match the server after planting.
            ReloadUserSeed();
            CloseAllPlantSeedBox();
            field.Plant();
        }

        public void UserBuyField() {
            ShowLoading();
            GameService.Api.RequestBuyField(OnUserBuyFieldConplete);
        }

        /// <summary>
        /// The first returned item overwrites the last field entry, in both the data list and the
        /// last block. A second item, when present, is appended as a new slot. It goes into the
        /// last block if that block has fewer than three fields; otherwise a new block is created.
        /// For example, with three full blocks the height grows to 610 * 4 = 2440.
        /// </summary>
        private void OnUserBuyFieldConplete(object[] responseData) {
            HideLoading();
            var response = (Dictionary<string, object>)responseData[0];
            var items = Utils.Get<List<object>>(response, "items");
            var item1 = items[0] as Dictionary<string, object>;
            var fi = new FieldData();
            fi.ParseData(item1);
            _lstFieldInfo[_lstFieldInfo.Count - 1] = fi;
            lstFieldBlock[lstFieldBlock.Count - 1].UpdateLastField(fi);
            if (items.Count >= 2) {
                var fi1 = new FieldData();
                var item2 = items[1] as Dictionary<string, object>;
                fi1.ParseData(item2);
                _lstFieldInfo.Add(fi1);
                var fb = lstFieldBlock[lstFieldBlock.Count - 1];
                if (fb.fields.Count < TotalField) {
                    fb.AddField(fi1);
                } else {
                    fb = CreateFieldBlock();
                    fb.InitMe(this);
                    fb.AddField(fi1);
                    fb.rectTransform.SetParent(scrollRectContentFarm, false);
                    lstFieldBlock.Add(fb);
                }
            }
            scrollRectContentFarm.sizeDelta = new Vector2(scrollRectContentFarm.sizeDelta.x, BlockHeight * lstFieldBlock.Count);
        }

        public void ActionOnField(FieldBlock fb, Field f) {
            ShowLoading();
            GameService.Api.RequestActionOnField(f.fieldData.fieldId, OnRequestActionOnFieldConplete);
        }

        private void OnRequestActionOnFieldConplete(object[] responseData) {
            HideLoading();
            var response = (Dictionary<string, object>)responseData[0];
            var result = Utils.Get<Dictionary<string, object>>(response, "field");
            var icon = Utils.Get<string>(response, "icon");
            FieldData fi = new FieldData();
            fi.ParseData(result);
            var field = UpdateField(fi);
            // A seedId below 1 after the action means the field was emptied, so the reward effect
            // plays. Otherwise the field stays planted and plays the shower animation.
            if (fi.seedId < 1) {
                CollectSuccess(field, icon);
            } else {
                field.Shower();
            }
        }
        public void SpeedUpField(FieldBlock fb, Field f) {
            // The request is sent only when the user confirms the message box. Its reply is
            // handled in OnRequestSpeedUpFieldConplete.
            GameController.Api.ShowMessageBox("ID_THONG_BAO", "ID_ASK_TANG_TOC", "ID_TANG_TOC", () => {
                try {
                    GameService.Api.RequestSpeedUpField(f.fieldData.fieldId, OnRequestSpeedUpFieldConplete);
                } catch (Exception e) {
                }
                 
            });
        }

        private void OnRequestSpeedUpFieldConplete(object[] responseData) {
            HideLoading();
            var response = (Dictionary<string, object>)responseData[0];
            var result = Utils.Get<Dictionary<string, object>>(response, "field");
            FieldData fi = new FieldData();
            fi.ParseData(result);
            UpdateField(fi);
        }

        /// <summary>
        /// The effect is parented under the field and flies to the close button's world position.
        /// </summary>
        private void CollectSuccess(Field field, string rewardIcon) {
            field.Collect();
            var bd = new BundleData();
            var goFxGetItem = bd.GetPrefabFarm_FX_GetItem();
            var goGetItem = Instantiate(goFxGetItem);
            var fxGetItem = goGetItem.GetComponent<FX_GetItem>();
            fxGetItem.rectTransform.SetParent(field.rectTransform, false);
            fxGetItem.ChangeItem(rewardIcon, btnClose.transform.position);
            SoundFxController.Api.PlayFarmCollect();
        }

        /// <summary>
        /// Replaces the stored data whose fieldId matches, then asks the block holding that field
        /// to refresh it. Returns null when the id is not found or no block contains it.
        /// </summary>
        private Field UpdateField(FieldData fi) {
            Field field = null;
            for (int i = 0; i < _lstFieldInfo.Count; i++) {
                if (_lstFieldInfo[i].fieldId == fi.fieldId) {
                    _lstFieldInfo[i] = fi;
                    for (int j = 0; j < lstFieldBlock.Count; j++) {
                        if (lstFieldBlock[j].ContainsField(fi)) {
                            field = lstFieldBlock[j].UpdateField(fi);
                            break;
                        }
                    }
                    break;
                }
            }
            return field;
        }

        public void DestroyMe() {
            // The panel slides left by the content width, ending at x = -width.
            var width = scrollRectContentFarm.rect.width;
            //đếm ngược nếu có thu hoạch
            CoundDownPlantCanHarvert.Api.StartGetUserInfoField();
            LeanTween.value(this.gameObject, OnMoveMeToDestroyPosUpdateValue, rectTransform.anchoredPosition.x, width * -1f
                , (.5f)
            ).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnReadyClose);
            prefField = null;
            prefFieldBlock = null;

        }

        private void OnMoveMeToDestroyPosUpdateValue(float val) {
            rectTransform.anchoredPosition = new Vector3(val, rectTransform.anchoredPosition.y);
        }

        private void OnReadyClose() {
            // Shows the island object under Cam_My_Island again before the farm object is
            // destroyed.
            GameObject.FindGameObjectWithTag("3dui").transform.FindChild("Cam_My_Island").FindChild("Island").gameObject.SetActive(true);
            GameController.Api.SetUiAction(UiActionName.CloseFarm);
            Destroy(this.gameObject);
        }

        public void StartMoveMeToAppearPos() {
            GameController.Api.HideLoadingBox();
            // Starts four screen heights above its place and tweens y to 0 over one second. For
            // example, a 1080-pixel screen starts it at y = 4320.
            rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, Screen.height * 4, rectTransform.transform.localPosition.z);
            LeanTween.value(this.gameObject, OnMoveMeToAppearPosUpdateValue, rectTransform.transform.localPosition.y, 0f
                , (1f)
            ).setEase(LeanTweenType.easeOutCubic);
        }

        private void OnMoveMeToAppearPosUpdateValue(float val) {
            rectTransform.transform.localPosition = new Vector3(rectTransform.transform.localPosition.x, val, rectTransform.transform.localPosition.z);
        }
        public void ShowLoading() {
            GameController.Api.ShowLoadingBox();
        }

        public void HideLoading() {
            GameController.Api.HideLoadingBox();
        }
    }
}
