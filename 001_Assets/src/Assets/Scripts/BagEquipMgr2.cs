/*
 * Shows a pooled, scrolling equipment grid that can start the list at any item key. Init takes the
 * first key, a show number and the item dictionary. It resets the panel and slots, places the grid
 * at one of two fixed positions, and fills the slots with keys counted from the start key. Update
 * shifts the slots a row at a time; the shifts are gated on _mNowFirstNum, which moves by 4 per
 * shift, and on the dictionary count. Each slot passes its key and the whole dictionary to
 * BagEquipWidget2, which looks the item up itself.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using Object = UnityEngine.Object;

public class BagEquipMgr2 : MonoBehaviour
{
    public string ItemParentName;
    public GameObject ItemParentPrefab;
    public GameObject ItemPrefab;                       //道具预置体
    public int ItemRowsNum = 2;                         //多少列
    public int PrepareLines = 5;                        //预备道具数预设总共有几行

    public float PerWidth = 250f;                       //物品格子宽度
    public float PerHeight = 300f;                      //物品格子高度

    private float _mItemsTotal;                          //所有物品总数
    private float _mItemsPanelInitY;                     //道具面板初始高度
    private float _mItemsPanelCurY;                      //道具面板当前高度
    private Vector3 _mItemsPanelInitPos;                 //道具面板初始坐标
    private Vector2 _mInitClipOffset;                    //面板初始裁剪区域
    private Transform _mItemsPanelTrans;                 //道具面板节点
    private Transform _mItemsGridTrans;                  //道具格子节点

    /// <summary>
    /// Two fixed grid positions that differ only in y. Init picks one of them, and ResetValue does
    /// not restore the grid itself.
    /// </summary>
    private readonly Vector3 _mGridInitLocPos = new Vector3(-362.6f, 99.09f, 0);
    private readonly Vector3 _mGridInitOtherPos = new Vector3(-362.6f, 253.5f, 0);

    private readonly List<Transform> _mPrepareItemsTransList = new List<Transform>();      //预置mlin条道具节点
    private readonly List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();       //预置道具初始坐标        
    private Dictionary<int, BagEquipInfo> _mAllItemsInfoDic = new Dictionary<int, BagEquipInfo>();            //所有道具数据
    /// <summary>
    /// _mBeginNum is the dictionary key shown in the first slot at Init; _mNowFirstNum starts there
    /// and changes by 4 per row shift.
    /// </summary>
    private int _mBeginNum = 1;                         //界面上物品显示的开始数字
    private int _mNowFirstNum = 1;
    private int _mHasDownLines;                          //向下移动格子数
    private int _mHasUpLines;                            //向上移动格子数
    private bool _mIsNeedUpdate;                         //是否需要滚动更新

    public void Init(int firstNum, int showNum, Dictionary<int, BagEquipInfo> itemsInfoDic)
    {
        _mNowFirstNum = _mBeginNum = firstNum;
        ResetValue();
        _mAllItemsInfoDic = itemsInfoDic;
        _mItemsTotal = _mAllItemsInfoDic.Count;
        // Turns scrolling on when the count exceeds slots - 4, which is 6 with the default 10
        // slots; ResetValue has just cleared it.
        _mIsNeedUpdate = _mItemsTotal > PrepareLines * ItemRowsNum - 4;
        if (showNum > 12)
        {
            // Rounds the count up to a multiple of 4 with integer division: 13 items give 16, and
            // 16 items also give 16. A showNum in the last block of 4, which is 13 to 16 here,
            // selects the second grid position.
            int perNum = ((int)(_mItemsTotal - 1) / 4 + 1) * 4;
            if (showNum <= perNum && showNum > perNum - 4)
            {
                _mItemsGridTrans.localPosition = _mGridInitOtherPos;
            }
            else
            {
                _mItemsGridTrans.localPosition = _mGridInitLocPos;
            }
        }
        else
        {
            _mItemsGridTrans.localPosition = _mGridInitLocPos;
        }
        InitShowItems();
    }

    private void InitShowItems()
    {
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            BagEquipInfo widgetInfo = null;
            // Slot k shows key k + _mBeginNum - 1, so with _mBeginNum 5, slot 1 shows item 5.
            _mAllItemsInfoDic.TryGetValue(i + _mBeginNum - 1, out widgetInfo);
            if (widgetInfo != null)
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<BagEquipWidget2>()
                    .Show(i + _mBeginNum - 1, _mAllItemsInfoDic);
                _mPrepareItemsTransList[i - 1].GetComponent<UISprite>().Invalidate(true);
                _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(true);
                _mPrepareItemsTransList[i - 1].gameObject.SetActive(true);
            }
            else
            {
                // With fewer than slots - 4 items, a slot with no item is hidden entirely;
                // otherwise the slot stays active and only its widget child is hidden.
                if (_mAllItemsInfoDic.Count < PrepareLines * ItemRowsNum - 4)
                {
                    _mPrepareItemsTransList[i - 1].gameObject.SetActive(false);
                }
                else
                {
                    _mPrepareItemsTransList[i - 1].gameObject.SetActive(true);
                }
                _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Captures the panel's start position, y and clip offset before any scrolling, then builds the
    /// slots and collects them by name.
    /// </summary>
    void Awake()
    {
        _mItemsPanelTrans = transform.parent;
        _mItemsGridTrans = transform;
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;
        _mInitClipOffset = _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;
        PreparePrefabItems();
        GetPrepareChildsTransAndInitPos();
    }

    //准备好预置体道具
    private void PreparePrefabItems()
    {
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            GameObject itemParentPrefab = Instantiate(ItemParentPrefab) as GameObject;
            if (itemParentPrefab != null)
            {
                itemParentPrefab.name = ItemParentName + i.ToString();
                // Slots are laid out from their 1-based index in columns of PerWidth and rows of
                // PerHeight; with 2 columns, slot 3 sits at (0, -300).
                float x = ((i - 1) % ItemRowsNum) * PerWidth;
                float y = -(Mathf.FloorToInt((i - 1) / ItemRowsNum)) * PerHeight;
                float z = 0f;
                itemParentPrefab.transform.parent = _mItemsGridTrans;
                itemParentPrefab.transform.localPosition = new Vector3(x, y, z);
                GameObject itemPrefab = Instantiate(ItemPrefab) as GameObject;
                if (itemPrefab != null)
                {
                    itemPrefab.transform.parent = itemParentPrefab.transform;
                    itemPrefab.transform.localPosition = new Vector3(0, 0, 0);
                }
                itemParentPrefab.SetActive(false);
            }
        }
    }

    private void GetPrepareChildsTransAndInitPos()
    {
        int childCount = _mItemsGridTrans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            // List index k holds slot k+1, found by name, and its creation position is kept for
            // ResetValue.
            string parentName = ItemParentName + (i + 1).ToString();
            var parentTrans = _mItemsGridTrans.FindChild(parentName);
            _mPrepareItemsTransList.Add(parentTrans);
            _mPrepareItemsInitPosList.Add(parentTrans.localPosition);
        }
    }

    private void ResetValue()
    {
        // A running SpringPanel is removed so it cannot move the panel after the reset. The slot
        // positions and clip offset are then restored, and both shift counters are set to zero.
        SpringPanel panel = _mItemsPanelTrans.GetComponent<SpringPanel>();
        if (panel != null)
        {
            Main.DestroyImmediate1(panel);
        }
        //初始化滚动条及格子初始坐标
        _mItemsPanelCurY = _mItemsPanelInitY;
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;
        //若在滚动则还原位置
        int childCount = _mItemsGridTrans.childCount;
        for (int i = 0; i < childCount; i++)
        {
            string parentName = ItemParentName + (i + 1).ToString();
            var parentTrans = _mItemsGridTrans.FindChild(parentName);
            parentTrans.localPosition = _mPrepareItemsInitPosList[i];
        }
        //还原滚动区域
        _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset = _mInitClipOffset;

        _mHasDownLines = 0;
        _mHasUpLines = 0;
        _mIsNeedUpdate = false;
    }

    /// <summary>
    /// A down shift needs panel y to be more than PerHeight above the recorded y, and _mNowFirstNum
    /// + 20 to be within the count. With 30 items and a start of 1, shifts happen at 1, 5 and 9 and
    /// stop at 13, since 33 &gt; 30. An up shift needs panel y more than 0.01 below the recorded y
    /// and _mNowFirstNum above 4, so with a start above 4 it can show keys before the start item.
    /// </summary>
    void Update()
    {
        if (_mIsNeedUpdate)
        {
            float deltY = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);
            if (deltY > 0.001f)
            {
                if (_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY > PerHeight && _mNowFirstNum+20 <= _mAllItemsInfoDic.Count)
                {
                    AllLineDownOne();
                    _mItemsPanelCurY += PerHeight;
                    _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                }

                else if (_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y > 0.01f && _mNowFirstNum > 4)
                {
                    AllLineUpOne();
                    _mItemsPanelCurY -= PerHeight;
                    _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                }
                // This check runs after either branch above, so a second up shift can happen in
                // the same frame when net down shifts remain and the panel is still more than 0.1
                // below the lowered recorded y.
                if (_mHasUpLines < 0)
                {
                    if (_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y > 0.1f)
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
    /// Adds 4 to _mNowFirstNum, moves the slots down a row, and refills slot index s with key
    /// _mBeginNum + s + ItemRowsNum x _mHasDownLines. With _mBeginNum 1 and 2 columns, the first
    /// shift puts key 3 in slot 0. A missing key hides only the widget child.
    /// </summary>
    private void AllLineDownOne()
    {
        _mNowFirstNum += 4;
        _mHasDownLines++;
        _mHasUpLines--;
        for (int j = 0; j <= (PrepareLines - 1) * ItemRowsNum; j = j + ItemRowsNum)
        {
            for (int i = 0; i < ItemRowsNum; i++)
            {
                _mPrepareItemsTransList[j + i].localPosition -= new Vector3(0, PerHeight, 0);
                BagEquipInfo widgetInfo = null;
                _mAllItemsInfoDic.TryGetValue(_mBeginNum + j + i + ItemRowsNum * _mHasDownLines, out widgetInfo);
                if (widgetInfo != null)
                {
                    _mPrepareItemsTransList[j + i].GetChild(0).GetComponent<BagEquipWidget2>()
                        .Show(_mBeginNum + j + i + ItemRowsNum * _mHasDownLines, _mAllItemsInfoDic);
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
    /// Mirror of AllLineDownOne. With _mBeginNum 9 and 2 columns, one up shift from the start sets
    /// _mHasUpLines to 1, so slot 0 shows key 9 - 2 = 7.
    /// </summary>
    private void AllLineUpOne()
    {
        _mNowFirstNum -= 4;
        _mHasDownLines--;
        _mHasUpLines++;
        for (int j = 0; j <= (PrepareLines - 1) * ItemRowsNum; j = j + ItemRowsNum)
        {
            for (int i = 0; i < ItemRowsNum; i++)
            {
                _mPrepareItemsTransList[j + i].localPosition += new Vector3(0, PerHeight, 0);
                BagEquipInfo widgetInfo = null;
                _mAllItemsInfoDic.TryGetValue(_mBeginNum + j + i - ItemRowsNum * _mHasUpLines, out widgetInfo);
                if (widgetInfo != null)
                {
                    _mPrepareItemsTransList[j + i].GetChild(0).GetComponent<BagEquipWidget2>()
                        .Show(_mBeginNum + j + i - ItemRowsNum * _mHasUpLines, _mAllItemsInfoDic);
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
