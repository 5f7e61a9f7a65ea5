using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace MyIsland
{
    public class MySpaceView : MonoBehaviour
    {
        /// <summary>
        /// One slot image per worker position; UpdateIslandData fills slots by index, so this list
        /// needs at least islandData.totalWorker entries.
        /// </summary>
        public List<Image> Worker;
        public GameObject landActive;
        public GameObject landLock;

        public Image landActiveImage;
        public Image landLockImage;
        public ImageUIHelper ImageUiHelperLandActiveImage;

        public GameObject goUpgradeContainer;
        public GameObject goUpgradeFull;

        public UpgradeWorkerContainer upgradeWorkerContainer;
        public WorkerContainerView workerContainerView;
        public Text2 islandName;

        public Button btnAddWorker;

        /// <summary>
        /// Each entry is faded together by LeanTween.color, so they appear and vanish as one group.
        /// </summary>
        public List<RectTransform> lstUpgradeContainerItem;
        public ImHereView imHereView;

        public Sprite spriteSlotHasWorker;    
        public Sprite spriteSlotNoWorker;

        /// <summary>
        /// Set true by UpdateIslandData when the island is not yet fully built; while true, FocusMe
        /// and UnFocusMe return at once.
        /// </summary>
        [HideInInspector]
        public bool isCurrentIsland;

        [HideInInspector]
        public IslandData islandData;

        #region Monobehaviours
        /// <summary>
        /// Caches the Image and ImageUIHelper components from the land objects. It runs before
        /// UpdateIslandData or LoadIslandImage can use them.
        /// </summary>
        public void Awake()
        {
            landActiveImage = landActive.GetComponent<Image>();
            ImageUiHelperLandActiveImage = landActive.GetComponent<ImageUIHelper>();
            landLockImage = landLock.GetComponent<Image>();
        }
        #endregion

        /// <summary>
        /// Stores the record only and redraws nothing; UpdateIslandData stores it and also
        /// refreshes the card.
        /// </summary>
        public void InitIslandData(IslandData islandData)
        {
            this.islandData = islandData;
        }

        /// <summary>
        /// Resets every slot to the empty sprite so that a lower worker count than before leaves no
        /// stale filled slots.
        /// </summary>
        private void HideAllWorker()
        {
            for (int i = 0; i < Worker.Count; i++)
            {
                Worker[i].sprite = spriteSlotNoWorker;
            }
        }

        /// <summary>
        /// The order matters: isCurrentIsland is set before UnFocusMe so the current island skips
        /// the unfocus, and the child views receive the id before the current-island branch hides
        /// them. For example, totalWorker 2 with five slots gives slots 0 and 1 filled and slots 2
        /// to 4 empty.
        /// </summary>
        public void UpdateIslandData(IslandData islandData)
        {
            this.islandData = islandData;
            this.isCurrentIsland = !islandData.isFullBuilding;
            this.islandName.SetLocalize(islandData.islandName);
            HideAllWorker();
            for (int i = 0; i < islandData.totalWorker; i++)
            {
                 Worker[i].sprite = spriteSlotHasWorker;
            }

            // Both land objects are turned off first, so exactly one of them ends up active for
            // the unlocked or locked state.
            landActive.gameObject.SetActive(false);
            landLock.gameObject.SetActive(false);
            if (islandData.isUnlocked)
            {
                landActive.gameObject.SetActive(true);
            }
            else
            {
                landLock.gameObject.SetActive(true);
            }

            UnFocusMe();

            this.upgradeWorkerContainer.SetData(islandData.Id);
            this.workerContainerView.SetData(islandData.Id);

            if (isCurrentIsland)
            {
                this.upgradeWorkerContainer.gameObject.SetActive(false);
                this.goUpgradeContainer.gameObject.SetActive(false);
                this.workerContainerView.gameObject.SetActive(false);
                imHereView.ShowMe();
            }
            else
            {
                imHereView.HideMe();
            }

            LoadIslandImage();
        }

        /// <summary>
        /// The lock image receives whatever sprite landActiveImage holds right after SetSprite
        /// returns, so both land states show the same island art.
        /// </summary>
        private void LoadIslandImage()
        {
            this.ImageUiHelperLandActiveImage.SetSprite(this.islandData.islandFileName);
            this.landLockImage.sprite = this.landActiveImage.sprite;
        }

        public void ShowUpgardeWorkerBox()
        {
            this.upgradeWorkerContainer.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the upgrade box and the full-workers marker, and fades the upgrade items to
        /// transparent.
        /// </summary>
        public void UnFocusMe()
        {
            if (isCurrentIsland == true)
            {
                return;
            }

            this.upgradeWorkerContainer.gameObject.SetActive(false);
            this.goUpgradeFull.gameObject.SetActive(false);            
            this.ShowUpgradeContainer(false);
        }

        /// <summary>
        /// If the island already has GameModel.Api.maximumWorker workers, the full marker appears
        /// and the upgrade items fade out. Otherwise the items fade in. Equality is the only test,
        /// so a count above the maximum takes the fade-in branch.
        /// </summary>
        public void FocusMe()
        {            
            if (isCurrentIsland == true)
            {
                return;
            }

            this.upgradeWorkerContainer.gameObject.SetActive(false);
            if (this.islandData.totalWorker == GameModel.Api.maximumWorker)
            {
                this.goUpgradeFull.gameObject.SetActive(true);                
                this.ShowUpgradeContainer(false);
            }
            else
            {
                this.ShowUpgradeContainer(true);
            }
        }

        /// <summary>
        /// Tweens every item's colour to white over 0.5 s, with alpha 1 when showing and alpha 0
        /// when hiding. Both branches use the same duration.
        /// </summary>
        void ShowUpgradeContainer(bool isShow)
        {
            Color color; 
            float duration;
            if (isShow == true)
            {                
                color = new Color(1,1,1,1);
                duration = 0.5f;
            }
            else
            {
                color = new Color(1, 1, 1, 0);
                duration = 0.5f;
            }

            for (int i = 0; i < lstUpgradeContainerItem.Count; i++)
            {
                LeanTween.color(lstUpgradeContainerItem[i], color, duration);
                
            }
        }

        /// <summary>
        /// Same fade as ShowUpgradeContainer, but after a 0.5 s wait. It runs only when passed to
        /// StartCoroutine.
        /// </summary>
        IEnumerator StartShowUpgradeContainer(bool isShow)
        {
            yield return new WaitForSeconds(0.5f);
            Color color;
            float duration;

            if (isShow == true)
            {                
                color = new Color(1, 1, 1, 1);
                duration = 0.5f;
            }
            else
            {
                color = new Color(1, 1, 1, 0);
                duration = 0.5f;
            }

            for (int i = 0; i < lstUpgradeContainerItem.Count; i++)
            {
                LeanTween.color(lstUpgradeContainerItem[i], color, duration);
                
            }
        }
    }
}
