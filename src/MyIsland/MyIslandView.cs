/*
 * Runs the island production screen. Show opens it only once enough islands are fully built; it
 * then loads the area prefab, places the panel off-screen, builds one MySpaceView per open island
 * in a horizontal picker and requests island data. The reply, and every worker change event, goes
 * through UpdateIslandData, which parses it into GameModel, refreshes the area views and gold
 * texts, and slides the panel in on first load. Update keeps the gold display in step with the
 * model except while the claim animation runs. A once-a-second coroutine refocuses the island
 * under the picker when scrolling settles.
 */
using Picker;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace MyIsland
{
    public class MyIslandView : MonoBehaviour
    {
        /// <summary>
        /// Area objects are named with this prefix followed by the island id. ShowWorkerProduceGold
        /// and RefreshIslandView parse the id back out of the selected item's name.
        /// </summary>
        private const string _areaNamePrefix = "Area_";
        private const string currency = "$ ";

        public Text txtCurrentGoldProduce;
        public Text txtGoldProducePerHour;
        public Text txtMaximumGoldCanProduce;

        public Button btnClaim;

        public Image currentGoldProduceBar;

        public GameObject goFlyingGold;
        public GameObject goAreaScroller;
        public GameObject goAreaContainer;
        public PickerScrollRect pickerScrollRect;
        public Text2 txtCanNotEnter;
        public GameObject goBottle;
        public GameObject goFotter;
        public GameObject goIconGoldTop;

        [HideInInspector]
        public List<MySpaceView> lstAreaView;

        private bool _isRunClaim;
        /// <summary>
        /// Areas alternate between these two heights and step 500 to the right: x 500 at 70, x 1000
        /// at -150, x 1500 at 70, and so on.
        /// </summary>
        private readonly float posY1 = -150f;
        private readonly float posY2 = 70f;
        private readonly float islandSpacing = 500f;
        private readonly float islandStartPos = 500f;

        /// <summary>
        /// Height of a full bottle; UpdateGoldInBottle scales the gold amount into this range.
        /// </summary>
        private readonly float goldInBottleHeight = 220;

        RectTransform _rt;

        /// <summary>
        /// Set by UpdateIslandData and consumed by the next Update, which jumps there without
        /// animation and clears it.
        /// </summary>
        MySpaceView _scrollToArea;

        /// <summary>
        /// Sampled from the picker content every Update. AutoCheckScrollRect compares it with
        /// lastAnchoredPosition to tell when scrolling has moved.
        /// </summary>
        public Vector2 currentAnchoredPosition;
        public Vector2 lastAnchoredPosition;
        public GameObject goldProduce;

        public RectTransform rtGoldInBottle;

        private bool canEnterMyIsland;

        /// <summary>
        /// Static, so the area prefab is loaded once and shared by every instance and every later
        /// opening.
        /// </summary>
        private static GameObject goArea = null;

        private void Awake()
        {
            // Worker changes feed the same path as the server reply, and OnDestroy removes this
            // handler.
            GameController.Api.OnWorkerChange += OnWorkerChange;
            goldProduce.SetActive(false);
            UpdateGoldInBottle(0);
            txtCanNotEnter.SetLocalize(GameModel.Api.Config.islandNumberToAllowShowMyIslandMessage);
            txtCanNotEnter.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            GameController.Api.OnWorkerChange -= OnWorkerChange;
        }

        private void UpdateGoldInBottle(long currentGold)
        {
            // With no maximum the ratio is undefined, so the bottle keeps its current position.
            if (GameModel.Api.Islands.maximumGoldCanProduce == 0)
            {
                return;
            }

            // E.g. 500 gold out of a 1000 maximum gives y = 500 * 220 / 1000 = 110.
            var goldY = currentGold*goldInBottleHeight/GameModel.Api.Islands.maximumGoldCanProduce;

            rtGoldInBottle.localPosition = new Vector3(rtGoldInBottle.localPosition.x, goldY,
                rtGoldInBottle.localPosition.z);
        }

        private void OnWorkerChange(object[] obj)
        {
            // Passing isReload as true keeps the current scroll position and skips the slide-in.
            UpdateIslandData(obj, true);
        }

        public void Show()
        {
            GameController.Api.ShowLoadingBox();

            gameObject.SetActive(true);
            _rt = GetComponent<RectTransform>();
            _rt.offsetMax = new Vector2(0, 0);
            _rt.offsetMin = new Vector2(0, 0);

            var tmpCount = 0;
            foreach (KeyValuePair<int, IslandData> pair in GameModel.Api.Islands.Data)
            {
                var tmp = pair.Value;
                if (tmp.isFullBuilding)
                {
                    tmpCount++;
                }
            }

            // E.g. if the config requires 3, having two fully built islands shows the
            // can-not-enter text and hides the bottle and footer. The else branch hides the
            // loading box itself because no request follows.
            if (tmpCount >= GameModel.Api.Config.islandNumberToAllowShowMyIsland)
            {
                canEnterMyIsland = true;
                txtCanNotEnter.gameObject.SetActive(false);
                goBottle.gameObject.SetActive(true);
                goFotter.gameObject.SetActive(true);
            }
            else
            {
                GameController.Api.HideLoadingBox();
                canEnterMyIsland = false;
                txtCanNotEnter.gameObject.SetActive(true);
                goBottle.gameObject.SetActive(false);
                goFotter.gameObject.SetActive(false);
                return;
            }
            if (goArea == null)
            {
                var bundleData = new BundleData();
                goArea = bundleData.GetPrefabMyIslandArea();
            }

            if (GameModel.Api == null) return;
            if (GameModel.Api.Islands == null) return;

            if (GameModel.Api.Islands.Data == null) return;

            // Starting far below the screen lets MoveMyIslandToAppearPos slide the panel up once
            // data arrives.
            MoveMyIslandToHidePos();

            SetupIsland();
            GetDataFromServer();
        }

        private void Update()
        {
            // Scrolls to the area chosen in UpdateIslandData without animation and skips gold
            // updates for that frame.
            if (_scrollToArea != null)
            {
                pickerScrollRect.ScrollTo(_scrollToArea.GetComponent<PickerItem>(), false);
                _scrollToArea = null;
                return;
            }
            currentAnchoredPosition = pickerScrollRect.content.anchoredPosition;
            // During a claim, RunClaim drives the text and bar; updating from the model here would
            // overwrite its countdown.
            if (!_isRunClaim)
            {
                UpdateCurrentGoldProduce();
            }
        }

        private void ClearScroll()
        {
            if (lstAreaView != null)
            {
                for (var i = 0; i < lstAreaView.Count; i++)
                {
                    Destroy(lstAreaView[i].gameObject);
                }
                lstAreaView.Clear();
            }
        }

        private void SetupIsland()
        {
            // Previous areas are destroyed so reopening the screen does not stack duplicates.
            ClearScroll();
            lstAreaView = new List<MySpaceView>();
            var posX = islandStartPos;
            var count = 0;
            foreach (KeyValuePair<int, IslandData> pair in GameModel.Api.Islands.Data)
            {
                // At most QuantityIslandOpen areas are built, in the dictionary's enumeration
                // order.
                if (count == GameModel.Api.Config.QuantityIslandOpen)
                {
                    break;
                }
                var tmp = pair.Value;
                var tmpArea = Instantiate(goArea);
                var tmpAreaScript = tmpArea.GetComponent<MySpaceView>();
                tmpAreaScript.gameObject.name = _areaNamePrefix + tmp.Id;
                tmpAreaScript.transform.SetParent(goAreaContainer.transform);
                tmpAreaScript.transform.localScale = new Vector3(1, 1, 1);

                tmpAreaScript.InitIslandData(tmp);
                lstAreaView.Add(tmpAreaScript);

                var tmpAreaRectTranform = tmpArea.GetComponent<RectTransform>();
                var posY = posY1;
                // Even positions (0, 2, ...) use the upper height posY2, and odd ones use posY1.
                if (count%2 == 0)
                {
                    posY = posY2;
                }
                tmpAreaRectTranform.localPosition = new Vector3(posX, posY, tmpAreaRectTranform.localPosition.z);
                posX += islandSpacing;

                //reset content
                var tmpContentRT =
                    tmpArea.transform.FindChild("Content").gameObject.GetComponent<RectTransform>();
                // The area's Content child gets the same height as the area.
                tmpContentRT.localPosition = new Vector3(tmpContentRT.localPosition.x, posY,
                    tmpContentRT.localPosition.z);

                count++;
            }


            var scrollRT = goAreaScroller.GetComponent<RectTransform>();
            // The scroller and its column list get one screen width per island in the data, not
            // per area built; e.g. 5 islands on a 1080-wide screen gives 5400.
            scrollRT.sizeDelta = new Vector2(Screen.width*GameModel.Api.Islands.Data.Count, scrollRT.sizeDelta.y);
            var scrollColumListRT = goAreaScroller.transform.FindChild("ColumnList").GetComponent<RectTransform>();
            scrollColumListRT.sizeDelta = new Vector2(Screen.width*GameModel.Api.Islands.Data.Count, scrollRT.sizeDelta.y);
        }

        private void GetDataFromServer()
        {
            GameService.Api.RequestMyIslandData(OnRequestMyIslandDataConplete);
        }

        private void OnRequestMyIslandDataConplete(object[] responseData)
        {
            UpdateIslandData(responseData, false);
        }

        public void UpdateIslandData(object[] responseData, bool isReload)
        {
            // The first response item must be the island dictionary. It replaces the model's
            // island data before the views read it.
            var data = (Dictionary<string, object>)responseData[0];

            GameModel.Api.Islands.ParseMyIslandData(data);

            for (var i = 0; i < lstAreaView.Count; i++)
            {
                // Views with no island data are skipped.
                if (lstAreaView[i].islandData == null)
                {
                    continue;
                }
                var islandId = lstAreaView[i].islandData.Id;
                lstAreaView[i].UpdateIslandData(GameModel.Api.Islands.Data[islandId]);
                //neu isReload thi van giu trang thai cu, neu isReload = false thi tu chuyen den island dang upgrade hoac to chuc new
                if (!isReload && !GameModel.Api.Islands.Data[islandId].isFullBuilding && GameModel.Api.Islands.Data[islandId].isUnlocked)
                {
                    _scrollToArea = lstAreaView[i];
                    pickerScrollRect.ScrollTo(_scrollToArea.GetComponent<PickerItem>(), true);
                }
            }
            // The per-second rate is multiplied by 3600; e.g. 2.5 per second shows 9000/h.
            var goldPerHour = GameModel.Api.Islands.goldProductPerSecond * 60 * 60;
            txtGoldProducePerHour.text = currency + Utils.GetMoneyFormat((long)goldPerHour) + "/h";
            if (GameModel.Api.Me.IsVip()) {
                // VIP players only get the "(+10%)" suffix; the number shown is not changed.
                txtGoldProducePerHour.text += "(+10%)";
            }
            txtMaximumGoldCanProduce.text = currency + Utils.GetMoneyFormat(GameModel.Api.Islands.maximumGoldCanProduce);
            StartCoroutine(AutoCheckScrollRect());

            UpdateCurrentGoldProduce();
            RefreshIslandView();

            if (canEnterMyIsland)
            {
                goAreaScroller.gameObject.SetActive(true);
            }
            else
            {
                goAreaScroller.gameObject.SetActive(false);
            }
            // The slide-in runs only on the first load, not on worker-change reloads.
            if (!isReload)
            {
                MoveMyIslandToAppearPos();
            }
            GameController.Api.HideLoadingBox();
        }

        /// <summary>
        /// Once a second it checks the content position. If the position differs from the last
        /// settled one and matches the live position, it records it, refocuses the selected island
        /// and hides the gold effect; otherwise it shows the effect for the selected island.
        /// Exceptions are swallowed so the loop keeps going until the object is deactivated, which
        /// stops its coroutines. When the island screen is locked, the coroutine ends at once.
        /// </summary>
        IEnumerator AutoCheckScrollRect()
        {
            if (canEnterMyIsland)
            {
                while (true)
                {
                    yield return new WaitForSeconds(1.0f);
                    try
                    {
                        if (currentAnchoredPosition != lastAnchoredPosition)
                        {
                            if (currentAnchoredPosition == pickerScrollRect.content.anchoredPosition)
                            {
                                lastAnchoredPosition = currentAnchoredPosition;
                                RefreshIslandView();
                                HideWorkerProduceGold();
                                continue;
                            }
                        }
                        ShowWorkerProduceGold();
                    }
                    catch
                    {
                    }
                }
            }

        }

        void HideWorkerProduceGold()
        {
            goldProduce.SetActive(false);
        }

        void ShowWorkerProduceGold()
        {
            var tmpItem = pickerScrollRect.GetSelectedPickerItem();
            if (tmpItem == null)
            {
                return;
            }
            try
            {
                // E.g. an item named "Area_7" gives id 7; a name that does not parse throws, and
                // the exception is ignored.
                var islandId = int.Parse(tmpItem.name.Replace(_areaNamePrefix, string.Empty));
                for (var i = 0; i < lstAreaView.Count; i++)
                {
                    var tmpIslandView = lstAreaView[i];
                    if (tmpIslandView.islandData.Id == islandId)
                    {
                        // The effect shows only when the selected island has at least one worker.
                        if (tmpIslandView.islandData.totalWorker > 0)
                        {
                            goldProduce.SetActive(true);
                        }
                        else
                        {
                            goldProduce.SetActive(false);
                        }
                        return;
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        void RefreshIslandView()
        {
            var tmpItem = pickerScrollRect.GetSelectedPickerItem();
            if (tmpItem == null)
            {
                return;
            }
            try
            {
                var islandId = int.Parse(tmpItem.name.Replace(_areaNamePrefix, string.Empty));
                for (var i = 0; i < lstAreaView.Count; i++)
                {
                    var tmpIslandView = lstAreaView[i];
                    if (tmpIslandView.islandData.Id == islandId)
                    {
                        // Only the selected island is focused; all others are unfocused.
                        tmpIslandView.FocusMe();
                    }
                    else
                    {
                        tmpIslandView.UnFocusMe();
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        void CreateFlyingGold()
        {
            // Each coin is created at the bar and tweened to the top gold icon in one second. It
            // then plays its collect animation and is destroyed 0.4 seconds later.
            GameObject go = Instantiate(goFlyingGold);
            go.transform.SetParent(transform);
            go.transform.position = currentGoldProduceBar.transform.position;
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            go.SetActive(true);
            var fg = go.GetComponent<FlyingGold>();
            fg.PlayAnimationMove();
            LeanTween.move(go, goIconGoldTop.transform.position, 1.0f).setOnComplete(() =>
            {
                fg.PlayAnimationCollect();
                Destroy(go, 0.4f);
            });
        }

        /// <summary>
        /// Drains the display over 3 seconds in 0.1-second steps and spawns one flying coin per
        /// step. The shown amount falls linearly, e.g. 900 gold shows 870 after the first step and
        /// 450 halfway through. The bar fill is measured against the maximum production.
        /// </summary>
        IEnumerator RunClaim(float totalGold)
        {
            _isRunClaim = true;
            var totalTimeRun = 3f;
            var remainTimeRun = totalTimeRun;
            var delay = 0.1f;

            while (remainTimeRun > 0)
            {
                yield return new WaitForSeconds(delay);
                remainTimeRun = remainTimeRun - delay;
                var remainGold = (remainTimeRun * totalGold)/totalTimeRun;
                currentGoldProduceBar.fillAmount = remainGold/GameModel.Api.Islands.maximumGoldCanProduce;
                txtCurrentGoldProduce.text = currency + Utils.GetMoneyFormat((long)remainGold);
                CreateFlyingGold();
            }
            // Restores the text and bar from the model, which the claim reply has already set to
            // zero.
            UpdateCurrentGoldProduce();

            _isRunClaim = false;
        }

        void UpdateCurrentGoldProduce()
        {
            txtCurrentGoldProduce.text = currency + Utils.GetMoneyFormat(GameModel.Api.Islands.totalGoldCanCollect);
            currentGoldProduceBar.fillAmount = (float)GameModel.Api.Islands.totalGoldCanCollect /
                                               GameModel.Api.Islands.maximumGoldCanProduce;
            UpdateGoldInBottle(GameModel.Api.Islands.totalGoldCanCollect);
        }

        public void OnBtnClaimClick()
        {
            if (_isRunClaim)
            {
                return;
            }
            // Below 1 gold there is nothing to claim, so no request is sent.
            if (GameModel.Api.Islands.totalGoldCanCollect < 1)
            {
                return;
            }
            GameService.Api.ClaimGold(OnClaimGoldConplete);
        }

        private void OnClaimGoldConplete(object[] responseData)
        {
            if (GameModel.Api.Islands.totalGoldCanCollect > 0)
            {
                // The amount is passed to the coroutine before the model value is zeroed, so the
                // animation starts from the claimed total.
                StartCoroutine(RunClaim(GameModel.Api.Islands.totalGoldCanCollect));
                GameModel.Api.Islands.totalGoldCanCollect = 0;
            }
            GameModel.Api.NotifyGoldChange();
        }


        public void OnIslandItemSelected()
        {
        }

        public void OnClickClose()
        {
            MoveMyIslandToDestroyPos();
        }


        void MoveMyIslandToDestroyPos()
        {
            // Tweens the panel's bottom offset from 0 down to six screen heights below over one
            // second with ease-out, then finishes in OnHideComplete.
            LeanTween.value(this.gameObject, OnMoveMyIslandToDestroyPosUpdateValue, 0, Screen.height * -6, 1.0f).setEase(LeanTweenType.easeOutCubic).setOnComplete(OnHideComplete);
        }

        void OnHideComplete()
        {
            // Destroying the areas and deactivating the object also stops the polling coroutine.
            ClearScroll();
            gameObject.SetActive(false);
            GameController.Api.SetUiAction(UiActionName.CloseIslands);
        }

        void OnMoveMyIslandToDestroyPosUpdateValue(float val)
        {
            _rt.offsetMax = new Vector2(0, 0);
            _rt.offsetMin = new Vector2(0, val);
        }

        void MoveMyIslandToHidePos()
        {
            _rt.offsetMax = new Vector2(0, 0);
            // Applies instantly the same offset that the close tween ends at.
            _rt.offsetMin = new Vector2(0, Screen.height * -6);
        }

        void MoveMyIslandToAppearPos()
        {
            // Slides the panel from its current bottom offset back to 0 over one second.
            LeanTween.value(this.gameObject, OnMoveMyIslandToAppearPosUpdateValue, _rt.offsetMin.y, 0, 1.0f).setEase(LeanTweenType.easeOutCubic);
        }

        void OnMoveMyIslandToAppearPosUpdateValue(float val)
        {
            _rt.offsetMax = new Vector2(0, 0);
            _rt.offsetMin = new Vector2(0, val);
        }
    }
}
