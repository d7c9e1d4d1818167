using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace MiniFramework
{
    /// <summary>
    /// Recycling grid on a scroll Content node. It clones template for the cells that fit the
    /// viewport (the parent's sizeDelta gives columns and rows), never more than totalCount,
    /// calls onCreateCellCall once per cell and onRefreshCellCall with the data id each cell
    /// shows. Both get (data id, cell, cell index).
    /// </summary>
    public class LoopLayoutGrid : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public RectTransform template;
        public uint totalCount;
        public UnityAction<int, Transform, int> onCreateCellCall;
        public UnityAction<int, Transform, int> onRefreshCellCall;

        private readonly List<RectTransform> cells = new List<RectTransform>();
        private int firstRow;

        /// <summary>
        /// Shows totalCount again from the current first row (kept within range) and refreshes
        /// every shown cell.
        /// </summary>
        public void Reset()
        {
            int cols = Columns();
            int fullRows = Mathf.Max(1, (int)((Viewport().y + spacing.y) / (cellSize.y + spacing.y)));
            int total = (int)totalCount;
            int count = Mathf.Min(cols * (fullRows + 1), total);
            firstRow = Mathf.Clamp(firstRow, 0, Mathf.Max(0, (total + cols - 1) / cols - fullRows));
            int firstId = firstRow * cols;
            RectTransform content = GetComponent<RectTransform>();
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, firstRow * (cellSize.y + spacing.y));

            if (template.gameObject.activeSelf) template.gameObject.SetActive(false);
            while (cells.Count < count)
            {
                RectTransform cell = Instantiate(template, transform);
                cell.gameObject.SetActive(true);
                cells.Add(cell);
                if (onCreateCellCall != null) onCreateCellCall(firstId + cells.Count - 1, cell, cells.Count - 1);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                int id = firstId + i;
                bool show = i < count && id < total;
                cells[i].gameObject.SetActive(show);
                if (!show) continue;
                cells[i].anchoredPosition = new Vector2(id % cols * (cellSize.x + spacing.x), -(id / cols) * (cellSize.y + spacing.y));
                if (onRefreshCellCall != null) onRefreshCellCall(id, cells[i], i);
            }
        }

        /// <summary>
        /// Scrolls so that the cell of data id index is shown (on the top row unless near the end);
        /// the move is immediate, whatever the duration.
        /// </summary>
        public void GoToCell(int index, float duration)
        {
            firstRow = Mathf.Max(0, index) / Columns();
            Reset();
        }

        private Vector2 Viewport()
        {
            return transform.parent.GetComponent<RectTransform>().sizeDelta;
        }

        private int Columns()
        {
            return Mathf.Max(1, (int)((Viewport().x + spacing.x) / (cellSize.x + spacing.x)));
        }
    }
}
