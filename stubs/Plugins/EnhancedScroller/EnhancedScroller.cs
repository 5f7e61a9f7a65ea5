// Stand-in for EnhancedScroller (echo17, EnhancedUI.EnhancedScroller): makes every cell at once, stacked top-down; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);

        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);

        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public IEnhancedScrollerDelegate Delegate { get; set; }

        private readonly List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView>();

        /// <summary>
        /// Drops the cells made before, then asks the delegate for the count, and each cell's size
        /// and view; a cell with a RectTransform gets that height at its place in the list.
        /// </summary>
        public void ReloadData(float scrollPositionFactor = 0)
        {
            for (int i = 0; i < this.activeCellViews.Count; i++)
            {
                Destroy(this.activeCellViews[i].gameObject);
            }
            this.activeCellViews.Clear();

            float offset = 0;
            int count = this.Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                float size = this.Delegate.GetCellViewSize(this, i);
                EnhancedScrollerCellView cellView = this.Delegate.GetCellView(this, i, i);
                RectTransform rt = cellView.GetComponent<RectTransform>();
                if (rt != null)
                {
                    rt.anchoredPosition = new Vector2(0, -offset);
                    rt.sizeDelta = new Vector2(rt.sizeDelta.x, size);
                }
                offset += size;
                this.activeCellViews.Add(cellView);
            }
        }

        /// <summary>
        /// A new copy of the prefab's cell, under this scroller.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            GameObject go = Instantiate(cellPrefab.gameObject);
            go.transform.SetParent(this.transform, false);
            return go.GetComponent<EnhancedScrollerCellView>();
        }
    }
}
