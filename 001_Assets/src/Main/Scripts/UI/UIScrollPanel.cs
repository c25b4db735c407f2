/*
 * Keeps an ordered list of cell objects inside the child "panel", which holds a UIPanel and
 * UIScrollView, and lays them out in a row or column from the hidden template cell. New cells come
 * from MakeCell, which reuses pooled inactive clones before instantiating the template. Adding a
 * cell parents it at the panel origin, and only ReRange or Sort places it. Removed or cleared
 * cells return to the pool up to its capacity and are destroyed beyond it. Sizes come either from
 * one shared cellSize or from per-cell sizes set by SetCellSize.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.UI
{
    public class UIScrollPanel : MonoBehaviour
    {
        public int addTestCellNum = 5;
        public bool addTestCell = false;

        /// <summary>
        /// Per-cell sizes used when fixedCellSize is false; the dictionary indexer in ReRange and
        /// MoveTo throws for a listed cell with no entry.
        /// </summary>
        readonly Dictionary<GameObject, Vector2> cell2Size = new Dictionary<GameObject, Vector2>();

        [SerializeField]
        Vector2 cellSize = new Vector2(100, 100);

        public bool fixedCellSize = true;

        GameObject mCell;

        /// <summary>
        /// Cells in display order; layout and MoveTo indices follow this order.
        /// </summary>
        readonly LinkedList<GameObject> mAllCells = new LinkedList<GameObject>();
        /// <summary>
        /// Maximum number of pooled cells, 20 unless changed by SetCacheCapacity.
        /// </summary>
        int mCacheCapcity = 20;

        readonly List<GameObject> mCellCache = new List<GameObject>();

        /// <summary>
        /// Spacing between neighbouring cells, in panel units.
        /// </summary>
        [SerializeField]
        int mGap = 25;

        UIPanel mPanel;
        Transform mPanelTransform;

        UIScrollView mScrollView;

        /// <summary>
        /// Returns false and adds nothing when pos is not in the list; Find searches from the head,
        /// so cost grows with list length.
        /// </summary>
        public bool AddAfter(GameObject pos, GameObject cell)
        {
            var listNode = mAllCells.Find(pos);
            if (listNode == null)
            {
                return false;
            }

            mAllCells.AddAfter(listNode, cell);
            ShowCell(cell);
            return true;
        }

        public bool AddBefore(GameObject pos, GameObject cell)
        {
            var listNode = mAllCells.Find(pos);
            if (listNode == null)
            {
                return false;
            }

            mAllCells.AddBefore(listNode, cell);
            ShowCell(cell);
            return true;
        }

        public void AddCell(GameObject cell)
        {
            AddLast(cell);
        }

        public void AddFirst(GameObject cell)
        {
            mAllCells.AddFirst(cell);
            ShowCell(cell);
        }

        public void AddLast(GameObject cell)
        {
            mAllCells.AddLast(cell);
            ShowCell(cell);
        }

        /// <summary>
        /// Pooled cells are moved to the template's position and deactivated but keep their current
        /// parent; once the pool is full the object is destroyed instead.
        /// </summary>
        public void AddToCache(GameObject go)
        {
            if (mCellCache.Count < mCacheCapcity)
            {
                go.transform.localPosition = mCell.transform.localPosition;
                mCellCache.Add(go);
                go.SetActive(false);
            }
            else
            {
                NGUITools.Destroy(go);
            }
        }

        /// <summary>
        /// Requires a child "panel" with UIPanel and UIScrollView, and under it a template named
        /// "cell" or "m_cell". The template is hidden and used only as a source for clones and as
        /// the layout origin.
        /// </summary>
        void Awake()
        {
            mPanelTransform = transform.Find("panel");
            mPanel = mPanelTransform.GetComponent<UIPanel>();
            var cell = mPanelTransform.Find("cell");
            if (cell == null)
            {
                cell = mPanelTransform.Find("m_cell");
            }

            mCell = cell.gameObject;
            mCell.SetActive(false);

            mScrollView = mPanelTransform.GetComponent<UIScrollView>();
            mScrollView.momentumAmount = 200.0f;
        }

        /// <summary>
        /// Pools cells from the last backwards. Sizes are forgotten for all cells, so variable-size
        /// lists need SetCellSize again after refilling.
        /// </summary>
        public void Clear()
        {
            while (mAllCells.Last != null)
            {
                var cell = mAllCells.Last.Value;
                AddToCache(cell);
                mAllCells.RemoveLast();
            }

            mAllCells.Clear();

            cell2Size.Clear();
        }

        public void ClearCache()
        {
            for (int i = 0, icount = mCellCache.Count; i < icount; i++)
            {
                var cell = mCellCache[i];
                NGUITools.Destroy(cell);
            }

            mCellCache.Clear();
        }

        /// <summary>
        /// Tops the pool up to capacity. The template is briefly activated so each clone is
        /// instantiated active, then both are deactivated.
        /// </summary>
        public void FillCache()
        {
            while (mCellCache.Count < mCacheCapcity)
            {
                mCell.SetActive(true);
                var cell = Instantiate(mCell) as GameObject;
                mCell.SetActive(false);
                mCellCache.Add(cell);
                cell.SetActive(false);
            }
        }

        /// <summary>
        /// Returns an active cell, taking the most recently pooled one first; it is not yet in the
        /// list, so the caller still adds it with AddLast or similar.
        /// </summary>
        public GameObject MakeCell()
        {
            GameObject cell;
            if (mCellCache.Count > 0)
            {
                cell = mCellCache[mCellCache.Count - 1];
                mCellCache.RemoveAt(mCellCache.Count - 1);
                cell.SetActive(true);
                return cell;
            }
            mCell.SetActive(true);
            cell = Instantiate(mCell) as GameObject;
            mCell.SetActive(false);
            return cell;
        }

        /// <summary>
        /// Bottom-up merge sort over the linked list. Each pass merges neighbouring runs of length
        /// n by removing nodes and reinserting them after the last placed one, then doubles n. It
        /// stops after a pass that made only one merge. Ties take the left run first, so equal
        /// cells keep their order. Example 3,1,2: with n = 1 the pass gives 1,3 then 2, two merges;
        /// with n = 2 it gives 1,2,3 in one merge, so it ends.
        /// </summary>
        static void MergeSort(LinkedList<GameObject> list, CellCMP cmp)
        {
            if (list == null || list.Count <= 1)
            {
                return;
            }

            for (var n = 1; ; n *= 2)
            {
                var p = list.First;
                var merged = 0;
                LinkedListNode<GameObject> head = null;
                while (p != null)
                {
                    ++merged;
                    var qower = p;
                    var plen = 0;
                    for (var i = 0; i < n && qower != null; qower = qower.Next, ++i)
                    {
                        ++plen;
                    }
                    var qlen = n;

                    while (plen > 0 || (qlen > 0 && qower != null))
                    {
                        LinkedListNode<GameObject> node;
                        if (plen == 0)
                        {
                            node = qower;
                            qower = qower.Next;
                            qlen--;
                        }
                        else if (qlen == 0 || qower == null)
                        {
                            node = p;
                            p = p.Next;
                            plen--;
                        }
                        else if (cmp(p.Value, qower.Value) <= 0)
                        {
                            node = p;
                            p = p.Next;
                            plen--;
                        }
                        else
                        {
                            node = qower;
                            qower = qower.Next;
                            qlen--;
                        }
                        // Successors were read before this point, so moving the node does not
                        // disturb the walk.
                        list.Remove(node);
                        if (head == null)
                        {
                            list.AddFirst(node);
                        }
                        else
                        {
                            list.AddAfter(head, node);
                        }
                        head = node;
                    }
                    p = qower;
                }
                if (merged <= 1)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Sets the scroll so the cell at index is centred in the clip region, clamping index into
        /// range. Drag stays 0 when the cell's centre already lies within the first half view.
        /// Fixed example: 10 cells 100 wide, gap 25, view width 400: total 1225; index 5 gives 625
        /// + 50 + 200 = 875 and drag 475 / 825, about 0.58; index 0 gives 250, so drag 0.
        /// </summary>
        public void MoveTo(int index)
        {
            if (index< 0)
            {
                index = 0;
            }
            if (index >= mAllCells.Count)
            {
                index = mAllCells.Count - 1;
            }
            
            float drag = 0;
            var clipingRegion = mPanel.finalClipRegion;

            var movement = mScrollView.movement;
            if (movement == UIScrollView.Movement.Horizontal)
            {
                if (fixedCellSize)
                {
                    var totalWidth = mAllCells.Count*(cellSize.x + mGap) - mGap;
                    var index_x = index*(cellSize.x + mGap) + cellSize.x/2 + clipingRegion.z/2;
                    if (index_x > clipingRegion.z)
                    {
                        drag = (index_x - clipingRegion.z)/(totalWidth - clipingRegion.z);
                    }
                }
                else
                {
                    // Variable sizes: total is the gaps plus the sum of all widths, and the target
                    // adds the widths of the cells before index plus half its own.
                    float totalWidth = (mAllCells.Count - 1)*mGap;
                    float w = 0;
                    var index_x = index*mGap + clipingRegion.z/2;
                    var tmp_index = 0;
                    foreach (var go in mAllCells)
                    {
                        if (tmp_index == index)
                        {
                            index_x += w;
                            var size = cell2Size[go];
                            index_x += size.x/2;
                        }
                        var tmp_size = cell2Size[go];
                        w += tmp_size.x;
                        ++tmp_index;
                    }
                    totalWidth += w;
                    if (index_x > clipingRegion.z)
                    {
                        drag = (index_x - clipingRegion.z)/(totalWidth - clipingRegion.z);
                    }
                }
            }
            else
            {
                if (fixedCellSize)
                {
                    var totalHeight = mAllCells.Count*(cellSize.y + mGap) - mGap;
                    var index_y = index*(cellSize.y + mGap) + cellSize.y/2 + clipingRegion.w/2;
                    if (index_y > clipingRegion.w)
                    {
                        drag = (index_y - clipingRegion.w)/(totalHeight - clipingRegion.w);
                    }
                }
                else
                {
                    float totalHeight = (mAllCells.Count - 1)*mGap;
                    float h = 0;
                    var index_y = index*mGap + clipingRegion.w/2;
                    var tmp_index = 0;
                    foreach (var go in mAllCells)
                    {
                        if (tmp_index == index)
                        {
                            index_y += h;
                            var size = cell2Size[go];
                            index_y += size.y/2;
                        }

                        var tmp_size = cell2Size[go];
                        h += tmp_size.y;
                        ++tmp_index;
                    }
                    totalHeight += h;
                    if (index_y > clipingRegion.w)
                    {
                        drag = (index_y - clipingRegion.w)/(totalHeight - clipingRegion.w);
                    }
                }
            }
            mScrollView.SetDragAmount(drag, drag, false);
        }

        /// <summary>
        /// Does nothing for a cell not in the list. The cell is unparented first. With destroy true
        /// it goes to the pool and is destroyed only when the pool is full; otherwise it is just
        /// hidden and left to the caller.
        /// </summary>
        public void RemoveCell(GameObject cell, bool destroy = true)
        {
            if (mAllCells.Remove(cell))
            {
                cell.transform.parent = null;
                if (destroy)
                {
                    AddToCache(cell);
                }
                else
                {
                    cell.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Places cells from the template's position, stepping right when horizontal and down
        /// otherwise, each by size plus gap. Size is truncated to int, so a 100.7-wide cell with
        /// gap 25 steps 125. The scroll view is reset afterwards.
        /// </summary>
        public void ReRange()
        {
            var movement = mScrollView.movement;
            if (movement == UIScrollView.Movement.Horizontal)
            {
                var pos = mCell.transform.localPosition;
                foreach (var go in mAllCells)
                {
                    go.transform.localPosition = pos;
                    if (fixedCellSize)
                    {
                        pos.x += (int) cellSize.x + mGap;
                    }
                    else
                    {
                        var size = cell2Size[go];
                        pos.x += (int) size.x + mGap;
                    }
                }
            }
            else
            {
                var pos = mCell.transform.localPosition; ;
                foreach (var go in mAllCells)
                {
                    go.transform.localPosition = pos;
                    if (fixedCellSize)
                    {
                        pos.y -= (int) cellSize.y + mGap;
                    }
                    else
                    {
                        var size = cell2Size[go];
                        pos.y -= (int) size.y + mGap;
                    }
                }
            }
            mScrollView.ResetPosition();
        }

        /// <summary>
        /// Negative values are ignored. Shrinking destroys the newest pooled cells until the pool
        /// fits; growing does not create any.
        /// </summary>
        public void SetCacheCapacity(int capacity)
        {
            if (capacity >= 0)
            {
                if (mCacheCapcity != capacity)
                {
                    mCacheCapcity = capacity;
                    while (mCellCache.Count > mCacheCapcity)
                    {
                        var go = mCellCache[mCellCache.Count - 1];
                        mCellCache.RemoveAt(mCellCache.Count - 1);
                        NGUITools.Destroy(go);
                    }
                }
            }
        }

        /// <summary>
        /// Takes effect at the next ReRange or MoveTo.
        /// </summary>
        public void SetCellSize(float w, float h)
        {
            cellSize.Set(w, h);
        }

        public Vector2 GetCellSize()
        {
            return cellSize;
        }

        public void SetCellSize(GameObject cell, Vector2 size)
        {
            if (!cell2Size.ContainsKey(cell))
            {
                cell2Size.Add(cell, size);
            }
            else
            {
                cell2Size[cell] = size;
            }
        }

        public Vector2 GetCellSize(GameObject cell)
        {
            if (!cell2Size.ContainsKey(cell))
            {
                return Vector2.zero;
            }
            return cell2Size[cell];
        }

        public void SetGap(int gap)
        {
            mGap = gap;
        }

        public int GetGap()
        {
            return mGap;
        }

        /// <summary>
        /// Reparenting keeps world scale, so the prior local scale is reapplied; the cell sits at
        /// the panel origin until ReRange.
        /// </summary>
        void ShowCell(GameObject cell)
        {
            var scale = cell.transform.localScale;
            cell.transform.parent = mPanelTransform;
            cell.transform.localScale = scale;
            cell.transform.localPosition = Vector3.zero;
            cell.SetActive(true);
        }

        /// <summary>
        /// With a null comparer the order is kept but cells are still laid out again.
        /// </summary>
        public void Sort(CellCMP cmp)
        {
            if (cmp != null)
            {
                MergeSort(mAllCells, cmp);
            }
            ReRange();
        }

        public GameObject Cell
        {
            get { return mCell; }
        }

        /// <summary>
        /// The live list; cells added through it skip ShowCell.
        /// </summary>
        public LinkedList<GameObject> ListCell
        {
            get { return mAllCells; }
        }

        public UIPanel Panel
        {
            get { return mPanel; }
        }

        public UIScrollView ScrollView
        {
            get { return mScrollView; }
        }

        /// <summary>
        /// Negative or zero keeps cell1 before cell2.
        /// </summary>
        public delegate int CellCMP(GameObject cell1, GameObject cell2);
    }
}
