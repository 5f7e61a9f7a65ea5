/*
 * Shows the single on-land worker figure that matches the island's worker count.
 */
using UnityEngine;
using System.Collections.Generic;
namespace MyIsland
{
    public class WorkerContainerView : MonoBehaviour
    {
        public List<GameObject> workerOnLand;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Hides every figure, then shows only the one at index totalWorker - 1. Three workers
        /// shows index 2, and zero workers leaves all hidden. totalWorker must not exceed
        /// workerOnLand.Count.
        /// </summary>
        public void SetData(int islandId)
        {
            for (int i = 0; i < workerOnLand.Count; i++)
            {
                workerOnLand[i].gameObject.SetActive(false);
            }

            if (GameModel.Api.Islands.Data[islandId].totalWorker > 0)
            {
                workerOnLand[GameModel.Api.Islands.Data[islandId].totalWorker - 1].gameObject.SetActive(true);
            }
        }
    }
}
