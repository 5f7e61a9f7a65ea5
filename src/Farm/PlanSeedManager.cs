/*
 * Fills a horizontal scroll content with one ChooseSeed entry per seed the user owns. A pick is
 * reported to FarmManager.UserChooseSeed together with the block and field that opened the list.
 * Each LoadSeed rebuilds the entries from scratch. isShow is set there and cleared by both close
 * methods.
 */
using System.Collections.Generic;
using com.torlabex;
using UnityEngine;

namespace Farm
{
    public class PlanSeedManager : MonoBehaviour
    {
        public RectTransform rectTransformContent;

        private FarmManager farmManager;
        public bool isShow;
        private GameObject _prefChooseSeed;

        /// <summary>
        /// Width of one entry, used to size the scroll content.
        /// </summary>
        private float blockWidth = 180;

        private BundleData bd = new BundleData();
        public void InitMe(FarmManager farmManager)
        {
            this.farmManager = farmManager;
        }

        private ChooseSeed CreateChooseSeed()
        {
            if (_prefChooseSeed == null)
            {
                _prefChooseSeed = bd.GetPrefabFieldChooseSeed();
            }
            return Instantiate(_prefChooseSeed).GetComponent<ChooseSeed>();
        }

        public void ClearAllLoadedSeed()
        {
            // Destroy takes effect at the end of the frame, so the old entries still sit under the
            // content while the new ones are appended.
            foreach (Transform item in rectTransformContent)
            {
                Destroy(item.gameObject);
            }
        }

        public void LoadSeed(FieldBlock fb, Field f, List<UserSeedData> lstUserSeedData)
        {
            isShow = true;
            ClearAllLoadedSeed();

            for (int i = 0; i < lstUserSeedData.Count; ++i)
            {
                var chooseSeed = CreateChooseSeed();
                chooseSeed.InitMe(lstUserSeedData[i]);
                chooseSeed.rectTransform.SetParent(rectTransformContent, false);
                // The closure captures this chooseSeed, so each button reports its own entry.
                chooseSeed.btnChooseSeed.onClick.AddListener(() =>
                {
                    farmManager.UserChooseSeed(fb, f, chooseSeed);
                });
            }
            // The width grows with the entry count, so 4 seeds give 720; the height is kept.
            rectTransformContent.sizeDelta = new Vector2(blockWidth * lstUserSeedData.Count,rectTransformContent.sizeDelta.y);
        }

        public void OnClickCloseMe()
        {
            gameObject.SetActive(false);
            isShow = false;
        }

        public void CloseMe()
        {
            gameObject.SetActive(false);
            isShow = false;
        }
    }
}
