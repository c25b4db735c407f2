/*
 * Shows an equipment dictionary in a scrolling grid using a fixed pool of PrepareLines *
 * ItemRowsNum cells. Awake creates the pool under this grid. Init binds items to the pool by
 * 1-based dictionary key. When there are more items than cells, Update compares the parent panel's
 * local y with a reference y. After each scroll of one PerHeight, Update shifts every pooled cell
 * by one row and rebinds it from the dictionary, so the widget count never grows. _mHasDownLines
 * and _mHasUpLines count these row shifts in opposite directions. Awake must run before Init,
 * because ResetValue and InitShowItems index lists that Awake fills.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Equipment;
using cfg;
using GameServer.Proto;
using GameServer.Proto.Commom;
using System.Collections.Generic;
using UnityEngine;
using Equipment = Assets.Scripts.Equipment.Equipment;
using View = Assets.Scripts.UI.View;

/// <summary>
/// Sits on the grid object; its parent is treated as the scrolling panel.
/// </summary>
public class EquipsManager : MonoBehaviour {

    /// <summary>
    /// 父节点Grid中每一格的特征，命名 = ItemParentName + 数字（ 如： ItemParent1)
    /// </summary>
    public string ItemParentName;

    /// <summary>
    /// 只有父节点的预制体，不包含装备
    /// </summary>
    public GameObject ItemParentPrefab;

    /// <summary>
    /// 装备物品预制体
    /// </summary>
    public GameObject ItemPrefab;

    /// <summary>
    /// 每行最大物品展示数量（exp：2）
    /// </summary>
    public int ItemRowsNum = 2;

    /// <summary>
    /// 准备循环挂载物品的行数（exp：5，因为要显示5行物品，所以要等距循环挂载5行）
    /// </summary>
    public int PrepareLines = 5;

    /// <summary>
    /// UIPanel的位置
    /// </summary>
    private Vector3 _mItemsPanelInitPos = Vector3.zero;

    /// <summary>
    /// 物品总数
    /// </summary>
    private float _mItemsTotal;

    /// <summary>
    /// 物品总行数
    /// </summary>
    private int _mItemLinesTotal;

    /// <summary>
    /// * UIPanel初始的y值
    /// </summary>
    private float _mItemsPanelInitY;

    /// <summary>
    /// * 每格物品间的宽度
    /// </summary>
    public float PerWidth = 250f;

    /// <summary>
    /// * 每格物品间的高度
    /// </summary>
    public float PerHeight = 300f;

    /// <summary>
    /// UIPanel当前的y值
    /// </summary>
    private float _mItemsPanelCurY;

    /// <summary>
    /// UIPanel的transform
    /// </summary>
    private Transform _mItemsPanelTrans;

    /// <summary>
    /// UIGrid的Transform
    /// </summary>
    private Transform _mItemsGridTrans;

    /// <summary>
    /// 存储准备循环援引的物品的父节点Transform的List
    /// </summary>
    private readonly List<Transform> _mPrepareItemsTransList = new List<Transform>();

    /// <summary>
    /// 存储准备循环援引的物品的父节点的初始Position列表
    /// </summary>
    private readonly List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();

    /// <summary>
    /// 已经挂载在下面的行数
    /// </summary>
    private int _mHasDownLines;

    /// <summary>
    /// 已经挂载在上面的行数
    /// </summary>
    private int _mHasUpLines;


    /// <summary>
    /// 存储所有物品信息的字典集合
    /// </summary>
    private Dictionary<int, Equipment> _mAllItemsInfoDic = new Dictionary<int, Equipment>();

    /// <summary>
    /// 是否需要更新循环移动物品
    /// </summary>
    private bool _mIsNeedUpdate;


    /// <summary>
    /// Keys in itemsInfoDic are read as positions 1, 2, 3 and so on; a gap leaves the matching cell
    /// empty.
    /// </summary>
    public void Init(Dictionary<int, Equipment> itemsInfoDic)
    {
        ResetValue();

        _mAllItemsInfoDic = itemsInfoDic;

        _mItemsTotal = _mAllItemsInfoDic.Count;

        // With 2 per row and 5 lines the pool holds 10 cells. Twelve items turn recycling on,
        // while eight items fit and leave it off.
        _mIsNeedUpdate = _mItemsTotal > PrepareLines * ItemRowsNum;      //如果物品展示数量大于准备预加载衔接的数量

        // _mItemsTotal is a float, so the division is not truncated: 7 items at 2 per row gives
        // 3.5, which rounds up to 4 lines.
        _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal / ItemRowsNum);

        InitShowItems();
    }

    /// <summary>
    /// 初始化所有需要显示的物品
    /// 永远只加载固定数量的物品，等待复用
    /// </summary>
    private void InitShowItems()
    {
        // Pool cell i-1 shows the item with key i. A missing key hides both the cell and its item
        // child.
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            Equipment equipInfo = null;
            _mAllItemsInfoDic.TryGetValue(i, out equipInfo);

            if (equipInfo != null)
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<EquipWidget>().Show(_mAllItemsInfoDic[i]);
                // Refreshes the cell's UISprite after new data is bound.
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

    private void Awake()
    {
        //获取一个transform
        _mItemsPanelTrans = transform.parent;
        // The panel, the grid's parent, is the object whose local y Update reads as the scroll
        // offset.
        _mItemsGridTrans = transform;

        //获取UIPanel的初始位置
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
        // Saved so that ResetValue can scroll back to the start on every Init.
        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;

        PreparePrefabItems();
        // Must follow PreparePrefabItems, because it reads back the children just created, by the
        // same names.
        GetPrepareChildsTransAndInitPos();
    }

    /// <summary>
    /// 预加载行数的物品
    /// </summary>
    private void PreparePrefabItems()
    {
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            var equipParentObj = Instantiate(ItemParentPrefab) as GameObject;
            // The name ItemParentName + i, with i starting at 1, is what
            // GetPrepareChildsTransAndInitPos and ResetValue look up.
            equipParentObj.name = ItemParentName + i;

            //物品在grid中的位置
            float x = ((i - 1) % ItemRowsNum) * PerWidth;
            // Cells fill rows left to right. With 2 per row, PerWidth 250 and PerHeight 300, cell
            // 3 sits at (0, -300) and cell 4 at (250, -300).
            float y = -Mathf.FloorToInt((i - 1f) / ItemRowsNum) * PerHeight;
            const float z = 0;

            equipParentObj.transform.parent = _mItemsGridTrans;
            equipParentObj.transform.localPosition = new Vector3(x, y, z);

            var equipObj = Instantiate(ItemPrefab) as GameObject;
            //把物品挂载到特定的位置
            equipObj.transform.parent = equipParentObj.transform;
            equipObj.transform.localPosition = new Vector3(0, 0, 0);

            // Every cell starts hidden until InitShowItems binds data.
            equipParentObj.SetActive(false);
        }
    }


    /// <summary>
    /// 获取Grid下的准备好的等待被复用的预设物品，和它们的位置
    /// </summary>
    private void GetPrepareChildsTransAndInitPos()
    {
        // Every grid child is expected to be a pooled cell named in sequence; a child without such
        // a name makes FindChild return null.
        int childCount = _mItemsGridTrans.childCount;

        for (int i = 0; i < childCount; i++)
        {
            string itemName = ItemParentName + (i + 1);
            Transform itemTrans = _mItemsGridTrans.FindChild(itemName);
            _mPrepareItemsTransList.Add(itemTrans);
            // These start positions let ResetValue undo any row shifts.
            _mPrepareItemsInitPosList.Add(itemTrans.localPosition);
        }
    }

    /// <summary>
    /// 重置所有属性值
    /// </summary>
    private void ResetValue()
    {
        _mItemsPanelCurY = _mItemsPanelInitY;

        // Returns both the panel and every cell to the Awake layout and zeroes the shift counters;
        // Init then recomputes the recycling flag.
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;

        int childCount = _mItemsGridTrans.childCount;

        for (int i = 0; i < childCount; i++)
        {
            string itemName = ItemParentName + (i + 1);
            Transform item = _mItemsGridTrans.FindChild(itemName);
            item.localPosition = _mPrepareItemsInitPosList[i];
        }

        _mHasDownLines = 0;
        _mHasUpLines = 0;

        _mIsNeedUpdate = false;
    }

    private void Update()
    {
        // Does nothing unless Init found more items than pooled cells.
        if (_mIsNeedUpdate)
        {
            //判断容器是否已经向下滚动了当前的高度, 因为循环item是向着自己挂载的y移动量移动一行的高度，如果panel不等于当前的y位置，容易造成下滑超出范围的问题
            //获取位置的绝对值，解决item向上滚动造成的负数影响
            float moveLength = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);

            //如果滑动的值大于0.001f，则继续循环的判断滑动的值是否大于预制的大小
            if (moveLength > 0.001f)
            {
                //如果已经向下滚动了一行的高度： 
                //1. 判断UIPanel中已显示的第一行物品行数是否已经小于物品总行数- 最大能显示的行数，因为第一行到最大预制物品的显示格数，已经覆盖了N行物品的范围，如果到了最大行数会造成空的
                if (_mHasDownLines < (_mItemLinesTotal - PrepareLines))
                {
                    //2. 判断其是否已经向下滑动了一行距离（PerHeight），如果是则便利第一行的预设物品，对其更新数据，并挂载到其下的循环显示的第N行中
                    if (_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY > PerHeight)
                    {
                        // The down shift is allowed only while _mHasDownLines is below the total
                        // rows minus PrepareLines. With 12 items in 6 rows and 5 prepared lines,
                        // only one shift is possible.
                        AllLineDownOne();
                        // Advancing the reference y means the next shift needs a further full
                        // PerHeight of scrolling.
                        _mItemsPanelCurY += PerHeight;

                        // Calls the panel's Update right after the cells move.
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }

                //向上滚动并判断边界
                if (_mHasUpLines < 0)
                {
                    //已经向上滚动了一行
                    if (_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y > 0.1f)
                    {
                        // _mHasUpLines is negative only after down shifts. An up shift fires once
                        // the panel sits 0.1 below the reference y, not after a full row.
                        AllLineUpOne();
                        _mItemsPanelCurY -= PerHeight;
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }
            }
        }
    }


    /// <summary>
    /// 将准备挂载的第一行往下循环刷新一次
    /// 1. 根据数据决定是否挂载、是否更新、更新成什么样子
    /// 2. 将准备数据滑动一次执行下一次滑动的样子
    /// </summary>
    private void AllLineDownOne()
    {
        // The two counters move in opposite directions, so after a reset _mHasUpLines always
        // equals minus _mHasDownLines.
        _mHasDownLines++;
        _mHasUpLines--;

        //以列的形式偏移，才能不断的循环出Item滑动的样子
        for (int i = 0; i <= (PrepareLines - 1) * ItemRowsNum; i += ItemRowsNum)
        {
            // The outer loop steps through row starts and j through columns, so i + j visits every
            // pool index once.
            for (int j = 0; j < ItemRowsNum; j++)
            {
                //将item向下偏移，到下一个item的位置
                _mPrepareItemsTransList[i + j].localPosition -= new Vector3(0, PerHeight, 0);

                //获取相应的物品数据，更新当前的item信息
                Equipment equipInfo = null;
                // Key = pool index + ItemRowsNum * _mHasDownLines + 1. With 2 per row, after one
                // shift cell 0 shows key 3 and cell 9 shows key 12.
                _mAllItemsInfoDic.TryGetValue(i + j + ItemRowsNum * _mHasDownLines + 1, out equipInfo);

                if (equipInfo != null)
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<EquipWidget>().Show(equipInfo);
                    _mPrepareItemsTransList[i + j].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    // A key past the end hides the item but leaves the cell active.
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(false);
                }

            }
        }

    }

    private void AllLineUpOne()
    {
        // Undoes one AllLineDownOne, moving the counters back.
        _mHasDownLines--;
        _mHasUpLines++;

        //以列的形式偏移，才能不断的循环出Item滑动的样子
        for (int i = 0; i <= (PrepareLines - 1) * ItemRowsNum; i += ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; j++)
            {
                //将item向上偏移，到上一个item的位置
                _mPrepareItemsTransList[i + j].localPosition += new Vector3(0, PerHeight, 0);

                //获取相应的物品数据，更新当前的item信息
                Equipment equipInfo = null;
                // Since _mHasUpLines is minus _mHasDownLines, this is the same key as the down
                // case. Going back from one shift to none, cell 0 shows key 1 again.
                _mAllItemsInfoDic.TryGetValue(i + j - ItemRowsNum * _mHasUpLines + 1, out equipInfo);

                if (equipInfo != null)
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<EquipWidget>().Show(equipInfo);
                    _mPrepareItemsTransList[i + j].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    // As in the down case, a missing key hides only the item child.
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(false);
                }

            }
        }

    }

}
