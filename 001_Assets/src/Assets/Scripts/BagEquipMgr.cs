/*
 * Shows an equipment list in a scrolling grid using a fixed pool of PrepareLines x ItemRowsNum
 * slots that are reused as the view scrolls. Awake records the parent panel's start position and
 * clip offset, builds the slots and caches them in slot order. Init resets the panel, slots and
 * counters, then fills the slots from a dictionary keyed by 1-based item number. Update watches
 * the panel's y and, for each row scrolled, moves all slots one row and refills them with the
 * items one row later or earlier.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;

/// <summary>
/// Per-item data that the managers look up by item number and hand to the slot widgets.
/// </summary>
public class BagEquipInfo
{
    public Assets.Scripts.Equipment.Equipment EquipInfo;                //物品信息
    public bool IsValidSelect;                                          //部队界面：该物品是否有效选择(除本身已装备的)

    public BagEquipInfo()
    {
        
    }
}

public class BagEquipMgr : MonoBehaviour
{
    public string ItemParentName;
    public GameObject ItemParentPrefab;
    public GameObject ItemPrefab;                       //道具预置体
    public int ItemRowsNum = 2;                         //多少列
    public int PrepareLines = 5;                        //预备道具数预设总共有几行

    public float PerWidth = 250f;                       //物品格子宽度
    public float PerHeight = 300f;                      //物品格子高度

    private float _mItemsTotal;                          //所有物品总数
    private int _mItemLinesTotal;                       //总共有几行
    private float _mItemsPanelInitY;                     //道具面板初始高度
    private float _mItemsPanelCurY;                      //道具面板当前高度
    private Vector3 _mItemsPanelInitPos;                 //道具面板初始坐标
    private Vector2 _mItemsPanelInitOffset;              //道具面板初始clipOffset
    private Transform _mItemsPanelTrans;                 //道具面板节点
    private Transform _mItemsGridTrans;                  //道具格子节点
    private List<Transform> _mPrepareItemsTransList = new List<Transform>();      //预置mlin条道具节点
    private List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();       //预置道具初始坐标
    private Dictionary<int, BagEquipInfo> _mAllItemsInfoDic = new Dictionary<int, BagEquipInfo>();            //所有道具数据

    /// <summary>
    /// _mHasDownLines counts net row shifts made by AllLineDownOne, and _mHasUpLines is always its
    /// negative.
    /// </summary>
    private int _mHasDownLines;                          //向下移动格子数
    private int _mHasUpLines;                            //向上移动格子数
    private bool _mIsNeedUpdate;                         //是否需要滚动更新


    /// <summary>
    /// Needs Awake to have run, because ResetValue uses the cached panel and slots. Scrolling turns
    /// on only when items outnumber slots: with 2 columns and 5 lines, 11 items enable it and make
    /// Ceil(5.5) = 6 lines.
    /// </summary>
    public void Init(Dictionary<int, BagEquipInfo> itemsInfoDic)
    {
        ResetValue();
        _mAllItemsInfoDic = itemsInfoDic;
        _mItemsTotal = _mAllItemsInfoDic.Count;
        _mIsNeedUpdate = _mItemsTotal > PrepareLines*ItemRowsNum;
        _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal/ItemRowsNum);
        InitShowItems();
    }

    private void InitShowItems()
    {
        // Slot k (1-based) shows item key k; a slot without an item is deactivated along with its
        // widget child.
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            BagEquipInfo widgetInfo = null;
            _mAllItemsInfoDic.TryGetValue(i, out widgetInfo);
            if (widgetInfo != null)
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<BagEquipWidget>().Show(ref widgetInfo);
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
    /// The panel's start state must be captured before any scrolling happens; collecting the slots
    /// has to follow creating them because they are found by name.
    /// </summary>
    void Awake()
    {
        _mItemsPanelTrans = transform.parent;
        _mItemsGridTrans = transform;
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;
        _mItemsPanelInitOffset = _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;
        PreparePrefabItems();
        GetPrepareChildsTransAndInitPos();
    }

    //准备好预置体道具
    private void PreparePrefabItems()
    {
        for (int i = 1; i <= PrepareLines*ItemRowsNum; i++)
        {
            GameObject itemParentPrefab = Instantiate(ItemParentPrefab) as GameObject;
            if (itemParentPrefab != null)
            {
                itemParentPrefab.name = ItemParentName + i.ToString();
                // Position comes from the 1-based slot index: with 2 columns of 250 by 300, slot 4
                // is column 1, row 1, so it sits at (250, -300). The row division is integer
                // division.
                float x = ((i - 1)%ItemRowsNum)*PerWidth;
                float y = -(Mathf.FloorToInt((i - 1)/ItemRowsNum))*PerHeight;
                float z = 0f;
                itemParentPrefab.transform.parent = _mItemsGridTrans;
                itemParentPrefab.transform.localPosition = new Vector3(x, y, z);
                GameObject itemPrefab = Instantiate(ItemPrefab) as GameObject;
                if (itemPrefab != null)
                {
                    itemPrefab.transform.parent = itemParentPrefab.transform;
                    itemPrefab.transform.localPosition = new Vector3(0,0,0);
                }
                // Slots start inactive until Init fills them.
                itemParentPrefab.SetActive(false);
            }
        }
    }

    private void GetPrepareChildsTransAndInitPos()
    {
        int childCount = _mItemsGridTrans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // List index k holds slot k+1 because slots are found by name, not by sibling order;
            // the start position is kept for ResetValue.
            string parentName = ItemParentName + (i + 1).ToString();
            var parentTrans = _mItemsGridTrans.FindChild(parentName);
            _mPrepareItemsTransList.Add(parentTrans);
            _mPrepareItemsInitPosList.Add(parentTrans.localPosition);
        }
    }

    private void ResetValue()
    {
        // Removes a running SpringPanel so it cannot keep moving the panel after the reset.
        if(_mItemsPanelTrans.GetComponent<SpringPanel>()!= null)
        {
            Main.DestroyImmediate1(_mItemsPanelTrans.GetComponent<SpringPanel>());
        }
        //初始化滚动条及格子初始坐标
        _mItemsPanelCurY = _mItemsPanelInitY;
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;
        _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset = _mItemsPanelInitOffset;

        // Slots return to their creation positions, which undoes the row shifts made while
        // scrolling.
        int childCount = _mItemsGridTrans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            string parentName = ItemParentName + (i + 1).ToString();
            var parentTrans = _mItemsGridTrans.FindChild(parentName);
            parentTrans.localPosition = _mPrepareItemsInitPosList[i];
        }
        _mHasDownLines = 0;
        _mHasUpLines = 0;
        _mIsNeedUpdate = false;
    }

    /// <summary>
    /// When panel y is more than PerHeight above the recorded y and rows remain, all slots shift
    /// down a row and the recorded y rises by PerHeight. When it falls more than 0.1 below the
    /// recorded y after at least one down shift, one shift is undone. Example: 15 items in 2
    /// columns make 8 lines, which allows 8 - 5 = 3 down shifts.
    /// </summary>
    void Update()
    {
        if (_mIsNeedUpdate)
        {
            float deltY = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);
            if (deltY > 0.001f   )
            {
                if (_mHasDownLines < _mItemLinesTotal - PrepareLines)
                {
                    if(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY > PerHeight)
                    {
                        AllLineDownOne();
                        _mItemsPanelCurY += PerHeight;
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }
                if (_mHasUpLines < 0)
                {
                    if (_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y > 0.1f )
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
    /// Slots move down a row to match the panel moving up, and slot index s is refilled with key s
    /// + ItemRowsNum x _mHasDownLines + 1. With 2 columns, after one shift slot 0 shows item 3 and
    /// slot 9 shows item 12. A missing key hides only the widget child, not the slot.
    /// </summary>
    private void AllLineDownOne()
    {
        _mHasDownLines++;
        _mHasUpLines--;
        // j is the first slot index of each row (0, 2, 4, 6, 8 by default), so each slot is
        // visited once.
        for (int j = 0; j <= (PrepareLines - 1)*ItemRowsNum; j = j+ItemRowsNum)
        {
            for (int i = 0; i < ItemRowsNum; i++)
            {
                _mPrepareItemsTransList[j + i].localPosition -= new Vector3(0,PerHeight,0);
                BagEquipInfo widgetInfo = null;
                _mAllItemsInfoDic.TryGetValue(j + i + ItemRowsNum * _mHasDownLines + 1, out widgetInfo);
                if (widgetInfo != null)
                {
                    _mPrepareItemsTransList[j + i].GetChild(0).GetComponent<BagEquipWidget>().Show(ref widgetInfo);
                    _mPrepareItemsTransList[j + i].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[j + i].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[j + i].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Undoes one down shift. Because _mHasUpLines is the negative of _mHasDownLines, the key j + i
    /// - ItemRowsNum x _mHasUpLines + 1 equals the down formula: after two downs and one up, slot 0
    /// shows item 3.
    /// </summary>
    private void AllLineUpOne()
    {
        _mHasDownLines--;
        _mHasUpLines++;
        for (int j = 0; j <= (PrepareLines - 1)*ItemRowsNum; j = j+ItemRowsNum)
        {
            for (int i = 0; i < ItemRowsNum; i++)
            {
                _mPrepareItemsTransList[j + i].localPosition += new Vector3(0, PerHeight, 0);
                BagEquipInfo widgetInfo = null;
                _mAllItemsInfoDic.TryGetValue(j + i - ItemRowsNum * _mHasUpLines + 1, out widgetInfo);
                if (widgetInfo != null)
                {
                    _mPrepareItemsTransList[j + i].GetChild(0).GetComponent<BagEquipWidget>().Show(ref widgetInfo);
                    _mPrepareItemsTransList[j + i].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[j + i].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[j + i].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
}
