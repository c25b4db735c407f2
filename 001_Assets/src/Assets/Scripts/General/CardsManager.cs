/*
 * Shows a long card list in a scrolling grid by reusing a fixed pool of 3 rows of ItemRowsNum
 * slots. Awake builds the slots under this object and records their start positions. Init resets
 * the slots and fills slot n with dictionary key n+1. When the list has more than 3 rows, Update
 * watches the parent panel's y. Each time it passes a row height, all slots move one row and are
 * refilled with the next or previous cards. Cards are looked up by 1-based position keys, so the
 * keys must run from 1 to the count for every card to show.
 */
using UnityEngine;
using System.Collections.Generic;


public class CardsManager : MonoBehaviour {

    public int ItemRowsNum = 4; //显示的物品图标正方形矩阵每行物品的个数
    public string ItemParentName; //物品容器的名字
    public float PerWidth = 250f; //物品容器的小正方形的宽度
    public float PerHeight = 300f; //物品容器的小正方形的高度
    public GameObject ItemParentPrefab; //物品容器的预制体
    public GameObject ItemPrefab; //物品预制体
    /// <summary>
    /// Kept as a float so the division in Init is not integer division: 13 cards at 4 per row gives
    /// 3.25, which rounds up to 4 rows.
    /// </summary>
    private float _mItemsTotal; //物品总数量
    private int _mItemLinesTotal; //需要的行数
    private Vector3 _mItemsPanelInitPos = Vector3.zero; //背包列表初始位置
    private float _mItemsPanelInitY; //背包列表初始位置
    private float _mItemsPanelCurY; //背包列表容器当前的位置
    private Transform _mItemsPanelTrans; //物品栏容器的Transform
    private Transform _mItemsGridTrans; //格子容器的Transform
    private List<Transform> _mPrepareItemsTransList = new List<Transform>(); //预备的物品栏格子的Transform的列表
    private List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>(); //预备的物品栏格子的初始位置的列表
    private int _mHasDownLines = 0; //物品表格已经下移的行数
    /// <summary>
    /// Always the negative of _mHasDownLines, since AllLineDownOne and AllLineUpOne change both
    /// together and ResetValue zeroes both.
    /// </summary>
    private int _mHasUpLines; //物品表格已经上移的行数
    private bool _mIsNeedUpdate = false;
    private Dictionary<int, CardBattleInfo> _mAllItemsInfoDic = new Dictionary<int, CardBattleInfo>(); //所有的物品数据的字典表
    private const int _mPrepareLines = 3; //预备的行数定了3行，刚刚好可以用IOS的Retina屏幕中的Panel的高度一次刚好可以显示3行格子

    /// <summary>
    /// Must run after Awake, because ResetValue moves the pooled slots back to their recorded
    /// positions. Scrolling is tracked only when there are more rows than the pool: at 4 per row,
    /// 13 cards turn it on and 12 leave it off.
    /// </summary>
    public void Init(Dictionary<int, CardBattleInfo> itemsInfoDic)
    {
        ResetValue();

        _mAllItemsInfoDic = itemsInfoDic;
        _mItemsTotal = _mAllItemsInfoDic.Count;
        if(_mItemsTotal > 3 * ItemRowsNum)
        {
            _mIsNeedUpdate = true;
        }
        else
        {
            _mIsNeedUpdate = false;
        }
        _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal/ItemRowsNum);
        
        InitShowItems();
    }

    private void InitShowItems()
    {
        // Slot i-1 shows key i. A key missing from the dictionary hides both the slot and its
        // card.
        for (int i = 1; i <= 3 * ItemRowsNum; i++)
        {
            CardBattleInfo cardInfo = null;
            _mAllItemsInfoDic.TryGetValue(i, out cardInfo);
            if (cardInfo != null)
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<CardWidget>().Init(_mAllItemsInfoDic[i]);
                _mPrepareItemsTransList[i - 1].GetComponent<UISprite>().Invalidate(true);
                _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(true);
                _mPrepareItemsTransList[i - 1].gameObject.SetActive(true);
            }
            else //没有这个物品，那就隐藏
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(false);
                _mPrepareItemsTransList[i - 1].gameObject.SetActive(false);
            }
        }
    }


    void Awake()
    {
        // The scrolling panel is this object's parent; its starting y is the reference Update
        // measures movement against.
        _mItemsPanelTrans = this.transform.parent;
        _mItemsGridTrans = this.transform;
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;
        // The slots must exist before their transforms and positions are collected.
        PreparePrefabItems();
        GetPrepareChildsTransAndInitPos();
    }

    private void PreparePrefabItems()
    {

        // Slots are laid out row by row from the top left. At 4 per row with the default sizes,
        // slot 6 lands in column 1, row 1, at (250, -300).
        for (int i = 1; i <= _mPrepareLines * ItemRowsNum; i++)
        {
            GameObject itemParentObj = Instantiate(ItemParentPrefab) as GameObject;
            itemParentObj.name = ItemParentName + i.ToString();
            float localPosX = ((i - 1) % ItemRowsNum) * PerWidth;
            float localPosY = -Mathf.FloorToInt((i - 1) / ItemRowsNum) * PerHeight;
            float localPosZ = 0;
            itemParentObj.transform.parent = _mItemsGridTrans;
            itemParentObj.transform.localPosition = new Vector3(localPosX, localPosY, localPosZ);
            GameObject itemObj = Instantiate(ItemPrefab) as GameObject;
            itemObj.transform.parent = itemParentObj.transform;
            itemObj.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    private void GetPrepareChildsTransAndInitPos()
    {
        int childsCount = _mItemsGridTrans.childCount;
        for (int i = 0; i < childsCount; i++)
        {
            string childName = ItemParentName + (i + 1).ToString();
            // Slots are found by the names given when they were built, ItemParentName plus 1..n,
            // so index k in both lists is slot k+1.
            Transform childTrans = _mItemsGridTrans.FindChild(childName);
            _mPrepareItemsTransList.Add(childTrans);
            _mPrepareItemsInitPosList.Add(childTrans.localPosition);
        }
    }

    private void ResetValue()
    {
        // Puts the panel and every slot back where they started, so a new Init begins at the top
        // of the list.
        _mItemsPanelCurY = _mItemsPanelInitY;
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;
        int childsCount = _mItemsGridTrans.childCount;
        for (int i = 0; i < childsCount; i++)
        {
            string childName = ItemParentName + (i + 1).ToString();
            Transform childTrans = _mItemsGridTrans.FindChild(childName);
            childTrans.localPosition = _mPrepareItemsInitPosList[i];
        }
        _mHasDownLines = 0;
        _mHasUpLines = 0;
        _mIsNeedUpdate = false;
    }


    void Update()
    {
        if (_mIsNeedUpdate)
        {
            // Nothing happens until the panel has moved away from the last handled y.
            float offset = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);
            if (offset > 0.001f)
            {
                // Downward shifts stop once the pool's last row reaches the last data row: with 4
                // data rows and a 3-row pool, at most one shift.
                if (_mHasDownLines < _mItemLinesTotal - _mPrepareLines)
                {
                    // When the panel rises more than one row height past the handled y, the slots
                    // drop one row and the handled y advances by PerHeight. A fast scroll is
                    // therefore caught up at one row per frame.
                    if (_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY > PerHeight)
                    {
                        AllLineDownOne();
                        _mItemsPanelCurY += PerHeight;
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }

                // A shift back is allowed only while a downward shift is outstanding. It fires
                // once the panel is more than 0.1 below the handled y.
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

    //所有的物品显示格子下移一行
    private void AllLineDownOne()
    {
        // Every slot moves down one row so the pool stays under the view as the panel rises. Slot
        // k then shows key k + ItemRowsNum*_mHasDownLines + 1, so after one shift at 4 per row,
        // slot 0 shows key 5.
        _mHasDownLines++;
        _mHasUpLines--;
        // i steps over the first slot of each pooled row: 0, ItemRowsNum, 2*ItemRowsNum.
        for (int i = 0; i <= ((_mPrepareLines - 1) * ItemRowsNum); i += ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; j++)
            {
                _mPrepareItemsTransList[i + j].localPosition -= new Vector3(0, PerHeight, 0);
                CardBattleInfo cardInfo = null;
                _mAllItemsInfoDic.TryGetValue((i + j + ItemRowsNum * _mHasDownLines + 1), out cardInfo);
                // A missing key hides only the card; the slot itself stays active, unlike in
                // InitShowItems.
                if (cardInfo != null)
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<CardWidget>().Init(_mAllItemsInfoDic[(i + j + ItemRowsNum * _mHasDownLines + 1)]);
                    _mPrepareItemsTransList[i + j].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(false);
                }

            }
        }
    }

    //所有的物品显示格子上移一行
    private void AllLineUpOne()
    {
        // The reverse of AllLineDownOne. Because _mHasUpLines equals -_mHasDownLines, the key i+j
        // - ItemRowsNum*_mHasUpLines + 1 gives the same mapping, so with no shifts left slot 0
        // shows key 1 again.
        _mHasDownLines--;
        _mHasUpLines++;
        for (int i = 0; i <= ((_mPrepareLines - 1) * ItemRowsNum); i += ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; j++)
            {
                _mPrepareItemsTransList[i + j].localPosition += new Vector3(0, PerHeight, 0);
                CardBattleInfo cardInfo = null;
                _mAllItemsInfoDic.TryGetValue((i + j - ItemRowsNum * _mHasUpLines + 1), out cardInfo);
                if (cardInfo != null)
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<CardWidget>().Init(_mAllItemsInfoDic[(i + j - ItemRowsNum * _mHasUpLines + 1)]);
                    _mPrepareItemsTransList[i + j].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
}
