/*
 * Renders one worker upgrade slot: its formatted upgrade price and an active or inactive worker
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MyIsland
{
    public class WorkerLevel : MonoBehaviour
    {
        public Text txtGoldRequrie;

        public Image worker;
        public Image workerNotActive;

        public Button btnWorker;

        public WorkerInfo workerInfo;

        /// <summary>
        /// Both images are hidden first, so exactly one stays visible: worker when isUpgraded is
        /// true, workerNotActive otherwise. The WorkerInfo is kept for the purchase check in
        /// UpgradeWorkerContainer.
        /// </summary>
        public void SetData(WorkerInfo workerInfo)
        {
            this.workerInfo = workerInfo;
            txtGoldRequrie.text = Utils.GetMoneyFormatWithString(workerInfo.priceUpgrade);
           
            worker.gameObject.SetActive(false);
            workerNotActive.gameObject.SetActive(false);

            if (workerInfo.isUpgraded == true)
            {
                worker.gameObject.SetActive(true);
            }
            else
            {
                workerNotActive.gameObject.SetActive(true);
            }
        }
    }
};
