/*
 * Lists the worker upgrade slots for one island and wires a purchase to the first slot not yet
 * upgraded. SetData binds each WorkerInfo from the island's worker list to the WorkerLevel at the
 * same index. Clicking that slot sends an add-worker request through GameService for the stored
 * island id.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MyIsland
{
    public class UpgradeWorkerContainer : MonoBehaviour
    {
        public List<WorkerLevel> workers;

        private int _islandId;

        /// <summary>
        /// workers must have at least as many entries as the island's workerList, or the indexer
        /// throws. RemoveAllListeners stops repeated SetData calls from stacking purchase handlers
        /// on the same button.
        /// </summary>
        public void SetData(int islandId)
        {
            _islandId = islandId;
            List<WorkerInfo> list = GameModel.Api.Islands.Data[islandId].workerList;
            bool hasBuyListener = false;
            for (int i = 0; i < list.Count; i++)
            {
                WorkerLevel wl = workers[i];
                wl.SetData(list[i]);

                if (!list[i].isUpgraded && !hasBuyListener)
                {
                    hasBuyListener = true;
                    wl.btnWorker.onClick.RemoveAllListeners();
                    wl.btnWorker.onClick.AddListener(() => BuyWorker(wl));
                }
            }
        }

        /// <summary>
        /// GoldTemp gets the price minus the player's gold. For example, price 500 and gold 300
        /// gives 200, and the result is negative when the gold exceeds the price.
        /// </summary>
        private void BuyWorker(WorkerLevel workerLevel)
        {
            if (workerLevel.workerInfo.isUpgraded == true) return;
            GameModel.Api.GoldTemp = workerLevel.workerInfo.priceUpgrade - GameModel.Api.Me.Gold.Data;
            GameService.Api.AddWorker(_islandId, OnAddWorkerCallback);
        }

        private void OnAddWorkerCallback(object[] responseData)
        {
        }
    }
}
