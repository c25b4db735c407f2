/*
 * Shows a keyed set of hero entries in a horizontal strip, using a fixed pool of PrepareItemsCount
 * slots rather than one object per entry. Awake creates the slots under this transform and records
 * the starting state of the parent, which carries the UIPanel being scrolled. Init then binds the
 * slots to keys starting at firstNum. When there are more entries than slots, Update watches the
 * panel's x position; each time it drifts by a slot width, every slot moves one PerWidth over and
 * is rebound to the next or previous key. Init must run after Awake, because it uses the slot list
 * that Awake fills.
 */
using UnityEngine;
using System.Collections.Generic;

public class HorizontalHeroMgr : MonoBehaviour
{
    /// <summary>
    /// Name prefix for the pooled slots: slot i (counting from 1) is named this prefix plus i. Both
    /// the lookup in Awake and the reset find slots by that name.
    /// </summary>
    public string ItemParentName;
    /// <summary>
    /// Number of pooled slots; keys beyond this count can only be shown by recycling the slots in
    /// Update.
    /// </summary>
    public int PrepareItemsCount = 10;
    public GameObject ItemParentPrefab;
    public GameObject ItemPrefab;
    /// <summary>
    /// Horizontal spacing between slots, and also the distance the panel must travel before the
    /// slots are shifted.
    /// </summary>
    public float PerWidth = 250;
    private int _mItemsTotal;
    private float _mItemsPanelInitX;
    /// <summary>
    /// Panel x at which the current slot binding was made; Update compares the live panel x with it
    /// and moves it by PerWidth on each shift.
    /// </summary>
    private float _mItemsPanelCurX;

    private Vector3 _mItemsPanelInitPos = Vector3.zero;
    private Vector2 _mItemsPanelInitOffset = Vector3.zero;
    private List<Transform> _mPrepareItemsTransList = new List<Transform>();
    private List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();
    private Dictionary<int, BagHeroInfo> _mAllItemsInfoDic = new Dictionary<int, BagHeroInfo>();
    private int _mBeginNum = 1;
    private int _mShowNum = 1;
    private Transform _mItemsPanelTrans;
    private Transform _mItemsGridTrans;
    /// <summary>
    /// Count of one-slot shifts to the right. Each shift changes this and _mHasLeftRows in opposite
    /// directions, and both are reset together, so the two always sum to zero.
    /// </summary>
    private int _mHasRightRows = 0;
    private int _mHasLeftRows = 0;
    private bool _mIsNeedUpdate = false;

    /// <summary>
    /// Rebinds the strip to a dictionary keyed by entry number, showing keys from firstNum onward.
    /// ResetValue must run before _mIsNeedUpdate is assigned, because ResetValue clears that flag.
    /// </summary>
    public void Init(int firstNum, int showNum, Dictionary<int, BagHeroInfo> itemsInfoDic)
    {
        this._mBeginNum = firstNum;
        this._mShowNum = showNum;
        this.ResetValue();
        this._mAllItemsInfoDic = itemsInfoDic;
        this._mItemsTotal = this._mAllItemsInfoDic.Count;
        this._mIsNeedUpdate = this._mItemsTotal > this.PrepareItemsCount;
        this.InitShowItems();
        if (this._mItemsTotal > this.PrepareItemsCount)
        {
            int cellTotal = this._mItemsTotal - this.PrepareItemsCount;
            // Example: with 10 slots and 15 entries cellTotal is 5, so a showNum of 12 shifts the
            // panel and a showNum of 8 does not.
            if (showNum > this.PrepareItemsCount && showNum > (cellTotal + 1))
            {
                // Moving the panel left by one width while raising the clip offset by the same
                // amount scrolls the content by one slot and keeps the clipped window in place.
                this._mItemsPanelTrans.localPosition += new Vector3(-this.PerWidth, 0, 0);
                this._mItemsPanelTrans.GetComponent<UIPanel>().clipOffset += new Vector2(this.PerWidth, 0);
            }
        }
        else if (showNum == this.PrepareItemsCount)
        {
            this._mItemsPanelTrans.localPosition += new Vector3(-this.PerWidth, 0, 0);
            this._mItemsPanelTrans.GetComponent<UIPanel>().clipOffset += new Vector2(this.PerWidth, 0);
        }
    }

    /// <summary>
    /// Binds slot i-1 to key _mBeginNum+i-1. If a key is absent from the dictionary, the slot and
    /// its item stay hidden, so a short dictionary shows fewer slots.
    /// </summary>
    private void InitShowItems()
    {
        for (int i = 1; i <= this.PrepareItemsCount; i++)
        {
            BagHeroInfo heroInfo = null;
            this._mAllItemsInfoDic.TryGetValue(this._mBeginNum + i - 1, out heroInfo);
            if (heroInfo != null)
            {
                this._mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<BagHeroWidget>().Show(this._mBeginNum + i - 1, this._mAllItemsInfoDic);
                this._mPrepareItemsTransList[i - 1].GetComponent<UISprite>().Invalidate(true);
                this._mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(true);
                this._mPrepareItemsTransList[i - 1].gameObject.SetActive(true);
            }
            else
            {
                this._mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(false);
                this._mPrepareItemsTransList[i - 1].gameObject.SetActive(false);
            }
        }
    }

    void Awake()
    {
        this._mItemsPanelTrans = this.transform.parent;
        this._mItemsGridTrans = this.transform;

        this._mItemsPanelInitX = this._mItemsPanelTrans.localPosition.x;
        this._mItemsPanelInitPos = this._mItemsPanelTrans.localPosition;
        // These saved values are what ResetValue restores on every Init.
        this._mItemsPanelInitOffset = this._mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;
        this.PreparePrefabItems();
        this.GetPrepareChildsTransAndInitPos();
    }

    private void PreparePrefabItems()
    {
        for (int i = 1; i <= this.PrepareItemsCount; i++)
        {
            GameObject prefabItems = null;
            prefabItems = Instantiate(this.ItemParentPrefab) as GameObject;
            prefabItems.name = ItemParentName + i.ToString();
            // Since i runs from 1 to PrepareItemsCount, the modulo never wraps and slot i sits at
            // (i-1)*PerWidth; for example, slot 3 sits at 500 with the default width of 250.
            float x = ((i - 1) % this.PrepareItemsCount) * this.PerWidth;
            float y = 0;
            float z = 0;
            prefabItems.transform.parent = this._mItemsGridTrans;
            prefabItems.transform.localPosition = new Vector3(x, y, z);
            GameObject itemGo = Instantiate(this.ItemPrefab) as GameObject;
            itemGo.transform.parent = prefabItems.transform;
            itemGo.transform.localPosition = new Vector3(0, 0, 0);
            // Slots start hidden until InitShowItems binds them.
            prefabItems.SetActive(false);
        }
    }

    /// <summary>
    /// Assumes every child of the grid is a slot named by the ItemParentName pattern, so list index
    /// i holds slot i+1 and its starting position.
    /// </summary>
    private void GetPrepareChildsTransAndInitPos()
    {
        int totalChildCount = this._mItemsGridTrans.childCount;
        for (int i = 0; i < totalChildCount; i++)
        {
            string childName = this.ItemParentName + (i + 1).ToString();
            Transform prepareTrans = this._mItemsGridTrans.FindChild(childName);
            this._mPrepareItemsTransList.Add(prepareTrans);
            this._mPrepareItemsInitPosList.Add(prepareTrans.localPosition);
        }
    }

    private void ResetValue()
    {
        // A leftover SpringPanel would keep pulling the panel toward its old target after the
        // reset. It is removed immediately so that the positions set below stick.
        if (this._mItemsPanelTrans.GetComponent<SpringPanel>() != null)
        {
            DestroyImmediate(this._mItemsPanelTrans.GetComponent<SpringPanel>());
        }
        this._mItemsPanelCurX = this._mItemsPanelInitX;
        this._mItemsPanelTrans.localPosition = this._mItemsPanelInitPos;
        this._mItemsPanelTrans.GetComponent<UIPanel>().clipOffset = this._mItemsPanelInitOffset;
        for (int i = 0, total = this._mItemsGridTrans.childCount; i < total; i++)
        {
            string childName = this.ItemParentName + (i + 1).ToString();
            Transform prepareTrans = this._mItemsGridTrans.FindChild(childName);
            // Update may have shifted the slots; this puts each one back at its Awake position,
            // using the same name-to-index mapping.
            prepareTrans.localPosition = this._mPrepareItemsInitPosList[i];
        }
        this._mHasRightRows = 0;
        this._mHasLeftRows = 0;
        this._mIsNeedUpdate = false;
    }

    void Update()
    {
        if (this._mIsNeedUpdate)
        {
            // Acts only after the panel has moved away from _mItemsPanelCurX. Each shift moves
            // _mItemsPanelCurX by one width, so a long drag advances slot by slot across frames.
            float delta = Mathf.Abs(this._mItemsPanelTrans.localPosition.x - this._mItemsPanelCurX);
            if (delta > 0.001f)
            {
                // With showNum below 2, the right limit is the number of extra entries; otherwise
                // the starting key is subtracted too. Example: with 10 slots, 15 entries and a
                // begin key of 3, right shifts are allowed while the count is at most 2.
                if (this._mShowNum < 2)
                {
                    if (this._mHasRightRows < (this._mItemsTotal - this.PrepareItemsCount))
                    {
                        // Example: with PerWidth 250, cur at 0 and the panel dragged to x -260,
                        // the panel is more than one width past the last binding point, so the
                        // slots shift right and cur becomes -250.
                        if ((this._mItemsPanelCurX - this._mItemsPanelTrans.localPosition.x) > this.PerWidth)
                        {
                            print("应该往右移一列了");
                            this.AllRowRightOne();
                            this._mItemsPanelCurX -= this.PerWidth;
                            this._mItemsPanelTrans.GetComponent<UIPanel>().Update();
                        }
                    }
                }
                else
                {
                    if (this._mHasRightRows <= (this._mItemsTotal - this.PrepareItemsCount - this._mBeginNum))
                    {
                        if ((this._mItemsPanelCurX - this._mItemsPanelTrans.localPosition.x) > this.PerWidth)
                        {
                            print("应该往右移一列了");
                            this.AllRowRightOne();
                            this._mItemsPanelCurX -= this.PerWidth;
                            this._mItemsPanelTrans.GetComponent<UIPanel>().Update();
                        }
                    }
                }
                // Left shifts are allowed until the entries before the starting key are exposed.
                // With a begin key of 1 this happens only to undo earlier right shifts, while
                // _mHasLeftRows is negative.
                if (this._mHasLeftRows < (this._mBeginNum - 1))
                {
                    // Any rightward drift beyond 0.1 triggers a shift back, a much smaller
                    // threshold than the full width needed for a right shift.
                    if ((this._mItemsPanelTrans.localPosition.x - this._mItemsPanelCurX) > 0.1f)
                    {
                        print("应该往左移一列了");
                        this.AllRowLeftOne();
                        this._mItemsPanelCurX += this.PerWidth;
                        this._mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }
            }
        }
    }

    /// <summary>
    /// The counters change before the loop, so slot i is rebound to key
    /// _mBeginNum+i+_mHasRightRows; after the first shift, slot 0 shows _mBeginNum+1.
    /// </summary>
    private void AllRowRightOne()
    {
        this._mHasRightRows++;
        this._mHasLeftRows--;
        for (int i = 0; i < this.PrepareItemsCount; i++)
        {
            this._mPrepareItemsTransList[i].localPosition += new Vector3(this.PerWidth, 0, 0);
            BagHeroInfo heroInfo = null;
            this._mAllItemsInfoDic.TryGetValue(this._mBeginNum + i + this._mHasRightRows, out heroInfo);
            if (heroInfo != null)
            {
                this._mPrepareItemsTransList[i].GetChild(0).GetComponent<BagHeroWidget>().Show(this._mBeginNum + i + this._mHasRightRows, this._mAllItemsInfoDic);
                this._mPrepareItemsTransList[i].GetComponent<UISprite>().Invalidate(true);
                this._mPrepareItemsTransList[i].GetChild(0).gameObject.SetActive(true);
                this._mPrepareItemsTransList[i].gameObject.SetActive(true);
            }
            else
            {
                // For a missing key only the item child is hidden; the slot object keeps its
                // current active state.
                this._mPrepareItemsTransList[i].GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Mirror of AllRowRightOne: slot i gets key _mBeginNum+i-_mHasLeftRows, so one right shift
    /// followed by one left shift restores the original binding.
    /// </summary>
    private void AllRowLeftOne()
    {
        this._mHasRightRows--;
        this._mHasLeftRows++;
        for (int i = 0; i < this.PrepareItemsCount; i++)
        {
            this._mPrepareItemsTransList[i].localPosition -= new Vector3(this.PerWidth, 0, 0);
            BagHeroInfo heroInfo = null;
            this._mAllItemsInfoDic.TryGetValue(this._mBeginNum + i - this._mHasLeftRows, out heroInfo);
            if (heroInfo != null)
            {
                this._mPrepareItemsTransList[i].GetChild(0).GetComponent<BagHeroWidget>().Show(this._mBeginNum + i - this._mHasLeftRows, this._mAllItemsInfoDic);
                this._mPrepareItemsTransList[i].GetComponent<UISprite>().Invalidate(true);
                this._mPrepareItemsTransList[i].GetChild(0).gameObject.SetActive(true);
                this._mPrepareItemsTransList[i].gameObject.SetActive(true);
            }
            else
            {
                this._mPrepareItemsTransList[i].GetChild(0).gameObject.SetActive(false);
            }
        }
    }
}
