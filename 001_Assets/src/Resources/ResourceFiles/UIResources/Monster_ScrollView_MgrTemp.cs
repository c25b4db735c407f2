/*
 * Recycles a fixed set of grid cells inside a scrolling UIPanel so that a large dictionary of
 * BagHeroInfo can be shown. Awake instantiates PrepareLines × ItemRowsNum cells, ItemRowsNum per
 * line, and caches their positions along with the panel's position and clip offset. Init restores
 * all of that and fills the cells from dictionary keys 1, 2 and onward. While there are more items
 * than cells, Update compares the panel's y with a cached y and moves every cell down or up one
 * line, rebinding each cell to the item now under it. The parent transform must be the scrolled
 * UIPanel and this transform its grid.
 */
using System.Collections.Generic;
using UnityEngine;

public class LiuHerosMgr: MonoBehaviour
{
    // Hero对应的预制信息
    public string ItemParentName;
    public GameObject ItemParentPrefab;
    public GameObject ItemPrefab;
   
    // 一共有多少个Item的对象
    private float _mItemsTotal;
    /// <summary>
    /// Total line count, found in Init by rounding items per line upward.
    /// </summary>
    private int _mItemLinesTotal;

    // 第一个Item的初始位置(父节点的y)
    private float _mItemsPanelInitY;

    // 刚开始初始准备多少行(>=LinesInPanel + 2)
    public int ItemRowsNum = 2;
    /// <summary>
    /// The cell count is PrepareLines × ItemRowsNum, 10 with the defaults; ItemRowsNum is the
    /// number of cells in each line.
    /// </summary>
    public int PrepareLines = 5;

    // 每个item的宽高
    public float PerWidth = 250f;
    public float PerHeight = 300f;
    
    // 父节点位置的缓存
    private Vector3 _mItemsPanelInitPos = Vector3.zero;
    // ClipPanel的偏移量的初始值
    private Vector2 _mInitClipOffset = Vector2.zero;

    // 准备的Transform的List
    private List<Transform> _mPrepareItemsTransList = new List<Transform>(); 
    // 当初始化时准备状态Item的初始位置, 为了重置用
    private List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>(); 


    private Transform _mItemsPanelTrans;
    private Transform _mItemsGridTrans;

    // 已经向下移了多少行
    private int _mHasDownLines = 0;
    /// <summary>
    /// Changes opposite to _mHasDownLines, and both reset to 0, so it always equals minus the down
    /// count.
    /// </summary>
    private int _mHasUpLines = 0;
    
    // 每帧的卷轴面板的y
    private float _mItemsPanelCurY;

    private bool _mIsNeedUpdate = false; // 用来记录是否需要滚动


     // 所有的item的信息字段
    private Dictionary<int, BagHeroInfo> _mAllItemsInfoDic = new Dictionary<int, BagHeroInfo>();
    private void Awake()
    {

        _mItemsPanelTrans = transform.parent;
        _mItemsGridTrans = transform;
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;

        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;
        _mInitClipOffset = _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;

        // Cells are created before they are collected, because the collection looks them up by the
        // names given at creation.
        PreparePrefabItems();
        GetPrepareChildsTransAndInitPos();
    }
    
    // 层调用此方法
    public void Init(Dictionary<int, BagHeroInfo> itemsInfoDic)
    {
        ResetValue();

        _mAllItemsInfoDic = itemsInfoDic;
        _mItemsTotal = _mAllItemsInfoDic.Count;

        // Scrolling is tracked only when items outnumber cells, e.g. 11 items > 10 cells.
        // _mItemsTotal is a float, so the division is not integer: 11 items at 2 per line give
        // CeilToInt(5.5) = 6 lines.
        _mIsNeedUpdate = _mItemsTotal > PrepareLines * ItemRowsNum;
        _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal / ItemRowsNum);

        InitShowItems();
    }

    private void InitShowItems()
    {
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            BagHeroInfo tempItemInfo = null;
            // Keys are 1-based slot numbers; a missing key hides the whole cell.
            _mAllItemsInfoDic.TryGetValue(i, out tempItemInfo);
            if (tempItemInfo != null)
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<BagHeroWidget>().Show(i, _mAllItemsInfoDic);
                _mPrepareItemsTransList[i - 1].GetComponent<UISprite>().Invalidate(true);
                _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(true);
                _mPrepareItemsTransList[i - 1].gameObject.SetActive(true);
            }
            else
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(false);
                _mPrepareItemsTransList[i - 1].gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// 初始化准备的预制Item列表
    /// </summary>
    private void PreparePrefabItems()
    {
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            GameObject parentGameObj = Instantiate(ItemParentPrefab) as GameObject;
            parentGameObj.name = ItemParentName + i.ToString();

            // Slot i sits in column (i-1) mod ItemRowsNum and line (i-1)/ItemRowsNum; with the
            // defaults, slot 3 gets x = 0, y = -300.
            float x = (i - 1) % ItemRowsNum * PerWidth;
            float y = -Mathf.FloorToInt((i - 1) / ItemRowsNum) * PerHeight;
            float z = 0;

            parentGameObj.transform.parent = _mItemsGridTrans;
            parentGameObj.transform.localPosition = new Vector3(x, y, z);

            GameObject itemGameObj = Instantiate(ItemPrefab) as GameObject;
            itemGameObj.transform.parent = parentGameObj.transform;
            itemGameObj.transform.localPosition = new Vector3(0, 0, 0);

            parentGameObj.SetActive(false);
        }
    }

    /// <summary>
    /// 检索出准备的child列表
    /// </summary>
    private void GetPrepareChildsTransAndInitPos()
    {
        // Every child of the grid must be one of the named cells; a child without such a name
        // makes FindChild return null, and reading its position throws.
        for (int i = 0, length = _mItemsGridTrans.childCount; i < length; i++)
        {
            string tempChildName = ItemParentName + (i + 1).ToString();
            Transform tempTrans = _mItemsGridTrans.FindChild(tempChildName);
            _mPrepareItemsTransList.Add(tempTrans);
            _mPrepareItemsInitPosList.Add(tempTrans.localPosition);
        }
    }

    /// <summary>
    /// 重置此类所有信息
    /// </summary>
    private void ResetValue()
    {
        // Removing the SpringPanel keeps a running spring motion from moving the panel after it
        // has been put back at its start.
        SpringPanel springPanel = _mItemsPanelTrans.GetComponent<SpringPanel>();
        if (springPanel != null)
        {
            Main.DestroyImmediate1(springPanel, false);
        }

        _mItemsPanelCurY = _mItemsPanelInitY;
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;

        for (int i = 0, length = _mItemsGridTrans.childCount; i < length; i++)
        {
            string tempChildName = ItemParentName + (i + 1).ToString();
            Transform tempTrans = _mItemsGridTrans.FindChild(tempChildName);
            tempTrans.localPosition = _mPrepareItemsInitPosList[i];
        }

        _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset = _mInitClipOffset;

        _mHasDownLines = 0;
        _mHasUpLines = 0;
        _mIsNeedUpdate = false;
    }

    void Update()
    {
        if (_mIsNeedUpdate)
        {
            // _mItemsPanelCurY moves by PerHeight with each shift, so at most one shift in each
            // direction happens per frame.
            float tempSubY = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);
            if (tempSubY > 0.001f)
            {
                // Shifts down only while lines remain beyond the prepared window: with 6 lines and
                // 5 prepared, at most one down shift.
                if (_mHasDownLines < _mItemLinesTotal - PrepareLines)
                {
                    // The panel must rise more than a full PerHeight past the cached y before
                    // cells move down, while the reverse shift fires once it drops just 0.1 below.
                    if ((_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY) > PerHeight)
                    {
                        AllLineDownOne();
                        _mItemsPanelCurY += PerHeight;
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }

                // A negative value means at least one down shift is left to undo.
                if (_mHasUpLines < 0)
                {
                    if ((_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y) > 0.1f)
                    {
                        AllLineUpOne();
                        _mItemsPanelCurY -= PerHeight;
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 向下所有行都要下移一行
    /// </summary>
    private void AllLineDownOne()
    {
        _mHasDownLines++;
        _mHasUpLines--;

        // j walks the first slot of each line (0, 2, 4, 6, 8 with the defaults) and k walks the
        // slots within that line, so each cell is visited once.
        for (int j = 0; j <= (PrepareLines - 1) * ItemRowsNum; j += ItemRowsNum)
        {
            for (int k = 0; k < ItemRowsNum; k++)
            {
                // Cells move down in grid space by the amount the panel rose, so they stay in view
                // while their data advances.
                _mPrepareItemsTransList[j + k].localPosition -= new Vector3(0, PerHeight, 0);

                BagHeroInfo tempItemInfo = null;
                // Slot s now shows item s + ItemRowsNum × down shifts + 1. After one shift with
                // the defaults, slot 0 shows item 3 and slot 9 item 12; a missing item hides only
                // the content child, and the cell stays active.
                _mAllItemsInfoDic.TryGetValue(j + k + ItemRowsNum * _mHasDownLines + 1, out tempItemInfo);
                if (tempItemInfo != null)
                {

                    _mPrepareItemsTransList[j + k].GetChild(0).GetComponent<BagHeroWidget>().Show(j + k + ItemRowsNum*_mHasDownLines + 1, _mAllItemsInfoDic);
                    _mPrepareItemsTransList[j + k].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[j + k].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[j + k].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }

    private void AllLineUpOne()
    {
        _mHasDownLines--;
        _mHasUpLines++;

        for (int j = 0; j <= (PrepareLines - 1) * ItemRowsNum; j += ItemRowsNum)
        {
            for (int k = 0; k < ItemRowsNum; k++)
            {
                _mPrepareItemsTransList[j + k].localPosition += new Vector3(0, PerHeight, 0);

                BagHeroInfo tempItemInfo = null;
                // Because _mHasUpLines is minus the down count, this index equals the one in
                // AllLineDownOne: back at zero shifts, slot 0 shows item 1 again.
                _mAllItemsInfoDic.TryGetValue(j + k - ItemRowsNum * _mHasUpLines + 1, out tempItemInfo);
                if (tempItemInfo != null)
                {
                    _mPrepareItemsTransList[j + k].GetChild(0).GetComponent<BagHeroWidget>().Show(j + k - ItemRowsNum * _mHasUpLines + 1, _mAllItemsInfoDic);
                    _mPrepareItemsTransList[j + k].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[j + k].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[j + k].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
}
