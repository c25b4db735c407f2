/*
 * Shows a large set of BagHeroInfo entries in a scrolling NGUI panel by building a fixed pool of
 * PrepareLines × ItemRowsNum slots once and re-filling them as the panel moves. Awake finds the
 * panel (the parent) and the grid (this object), records their starting state and builds the pool.
 * Init must follow Awake: it restores that starting state, takes the dictionary and fills the
 * slots from key firstNum onward. Update then compares the panel's y with _mItemsPanelCurY and,
 * once the drag passes a threshold, shifts every slot by one PerHeight and re-binds it to the
 * entries one row further on or back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BagHerosMgr : MonoBehaviour
{
    public string ItemParentName;
    public GameObject ItemParentPrefab;
    public GameObject ItemPrefab;
    public int ItemRowsNum = 2;
    public int PrepareLines = 5;
    public float PerWidth = 250;
    public float PerHeight = 300;

    //物品总数
    private float _mItemsTotal = 0;

    //物品总行数
    private int _mItemLinesTotal = 0;
    /// <summary>
    /// Panel y and position captured in Awake, restored by ResetValue.
    /// </summary>
    private float _mItemsPanelInitY = 0;
    /// <summary>
    /// Panel y at which the pool last matched its content; Update moves it by PerHeight on each
    /// shift.
    /// </summary>
    private float _mItemsPanelCurY = 0;
    private Vector3 _mItemsPanelInitPos = Vector3.zero;
    private Vector2 _mInitClipOffset = Vector2.zero;
    /// <summary>
    /// Grid position Init uses unless showNum falls in the last group of four entries;
    /// _mGridInitOtherPos is used for that case.
    /// </summary>
    private Vector3 _mGridInitLocPos = new Vector3(-362.6f, 163.6f, 0);
    private Vector3 _mGridInitOtherPos = new Vector3(-362.6f, 253.5f, 0);

    private Transform _mItemsPanelTrans;
    private Transform _mItemsGridTrans;
    /// <summary>
    /// Pool slots in name order; index k holds the slot named ItemParentName + (k+1).
    /// </summary>
    private List<Transform> _mPrepareItemsTransList = new List<Transform>();
    private List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();

    //下移1行的总数
    private int _mHasDownLines = 0;
    /// <summary>
    /// Changes opposite to _mHasDownLines and both start at 0, so it always equals -_mHasDownLines.
    /// </summary>
    private int _mHasUpLines = 0;
    private bool _mIsNeedUpdate = false;
    private Dictionary<int, BagHeroInfo> _mAllItemsInfoDic = new Dictionary<int, BagHeroInfo>();
    /// <summary>
    /// Key shown in the first slot after Init; _mNowFirstNum moves by 4 per shift from there.
    /// </summary>
    private int _mBeginNum = 1;
    private int _mNowFirstNum = 1;
    private int _mShowNum = 1;

    public void Init(int firstNum, int showNum, Dictionary<int, BagHeroInfo> itemsInfoDic)
    {
        _mNowFirstNum = _mBeginNum = firstNum;
        _mShowNum = showNum;
        // ResetValue clears _mIsNeedUpdate, so it must run before the flag is set below.
        ResetValue();
        _mAllItemsInfoDic = itemsInfoDic;
        _mItemsTotal = _mAllItemsInfoDic.Count;
        // Scrolling is only tracked when there are more entries than slots minus 4, e.g. more than
        // 6 with the defaults 5 × 2.
        _mIsNeedUpdate = _mItemsTotal > (PrepareLines * ItemRowsNum - 4);
        // _mItemsTotal is a float, so this rounds up: 7 entries / 2 = 3.5 gives 4 lines.
        _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal / ItemRowsNum);
 
        if (showNum > 12)
        {
            // Rounds the total up to a multiple of 4: 18 entries gives (17/4 + 1) × 4 = 20, so
            // showNum 17–20 selects the other grid position.
            int tempNum = ((int)(_mItemsTotal - 1) / 4 + 1) * 4;
            if (showNum <= tempNum && showNum > (tempNum - 4))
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
        for (int i = 1; i <= PrepareLines * ItemRowsNum; ++i)
        {
                BagHeroInfo info = null;
                // Slot i (from 1) shows key i + _mBeginNum - 1; with _mBeginNum 1, slot 1 shows
                // key 1.
                _mAllItemsInfoDic.TryGetValue(i + _mBeginNum - 1, out info);
                if (info != null)
                {
                    _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<BagHeroWidget>().Show(i + _mBeginNum - 1, _mAllItemsInfoDic);
                    _mPrepareItemsTransList[i - 1].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i - 1].GetChild(0).gameObject.SetActive(true);
                    _mPrepareItemsTransList[i - 1].gameObject.SetActive(true);

                }
                else
                {
                    // With few entries, empty slots are hidden; otherwise the slot frame stays
                    // visible and only its child content is hidden.
                    if (_mAllItemsInfoDic.Count < (PrepareLines * ItemRowsNum - 4))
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
    /// Runs before Init, which relies on the pool and saved positions made here.
    /// </summary>
    private void Awake()
    {
        //获取Grid
        _mItemsPanelTrans = this.transform.parent;
        _mItemsGridTrans = this.transform;
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;
        _mInitClipOffset = _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;
        PreparePrefabItems();
        GetPrepareChildsTransAndInitPos();

    }

    /// <summary>
    /// 预先生成预制件
    /// </summary>
    private void PreparePrefabItems()
    {
        var preItemCount = PrepareLines * ItemRowsNum;
        for (int i = 1; i <= preItemCount; ++i)
        {
            var itemObject = Instantiate(ItemParentPrefab) as GameObject;
            itemObject.name = ItemParentName + i.ToString();
            // Fills rows left to right: with ItemRowsNum 2, slot 3 sits at x 0, y -300 (second
            // row).
            float x = (i - 1) % ItemRowsNum * PerWidth;
            float y = -Mathf.FloorToInt((float)(i - 1) / ItemRowsNum) * PerHeight;
            float z = 0.0f;
            itemObject.transform.parent = _mItemsGridTrans;
            itemObject.transform.localPosition = new Vector3(x, y, z);
            var itemInstanceObj = Instantiate(ItemPrefab) as GameObject;
            itemInstanceObj.transform.parent = itemObject.transform;
            itemInstanceObj.transform.localPosition = new Vector3(0, 0, 0);
            // Slots start hidden; InitShowItems decides which to show.
            itemObject.SetActive(false);
        }
    }

    /// <summary>
    /// 获取预制件实例的位置
    /// </summary>
    private void GetPrepareChildsTransAndInitPos()
    {
        var total = _mItemsGridTrans.childCount;
        for (int i = 0; i < total; ++i)
        {
            var name = ItemParentName + (i + 1).ToString();
            // Finds slots by name, so the list order matches the numbering from
            // PreparePrefabItems, not the child order.
            var tempTrans = _mItemsGridTrans.FindChild(name);
            _mPrepareItemsTransList.Add(tempTrans);
            _mPrepareItemsInitPosList.Add(tempTrans.localPosition);
        }
    }
    private void ResetValue()
    {
        // Removing an active SpringPanel stops a running scroll animation from moving the panel
        // after the reset.
        SpringPanel _mPanelSpringCom = _mItemsPanelTrans.GetComponent<SpringPanel>();
        if (_mPanelSpringCom != null)
        {
            Main.DestroyImmediate1(_mPanelSpringCom, false);
        }
        
        _mItemsPanelCurY = _mItemsPanelInitY;
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;
        var total = _mItemsGridTrans.childCount;
        for (int i = 0; i < total; ++i)
        {
            string name = ItemParentName + (i + 1).ToString();
            var tempTrans = _mItemsGridTrans.FindChild(name);
            // Undoes any per-line shifts made by AllLineDownOne and AllLineUpOne.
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
            float changeValue = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);
            if (changeValue > 0.001f)
            {
                // Panel moved up more than one row height and at least 20 entries remain past
                // _mNowFirstNum: advance one line.
                if ((_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY) > PerHeight && _mNowFirstNum + 20 <= _mAllItemsInfoDic.Count)
                {
                    AllLineDownOne();
                    _mItemsPanelCurY += PerHeight;
                    // Calls the panel's Update directly so it handles the moved slots in this same
                    // frame.
                    _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                }
                else if ((_mItemsPanelCurY - _mItemsPanelTrans.localPosition.y) > 0.01f && _mNowFirstNum > 4)
                {
                    AllLineUpOne();
                    _mItemsPanelCurY -= PerHeight;
                    _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                }


                // While lines are shifted down, a second step back may run in the same frame if
                // the panel is still more than 0.1 below.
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

    private void AllLineDownOne()
    {
        _mNowFirstNum += 4;
        _mHasDownLines += 1;
        _mHasUpLines -= 1;
        // i visits the first slot of each row (0, 2, 4, 6, 8 with defaults) and j the slots within
        // it, covering the whole pool.
        for (int i = 0; i <= (PrepareLines - 1) * ItemRowsNum; i += ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; ++j)
            {
                _mPrepareItemsTransList[i + j].localPosition -= new Vector3(0, PerHeight, 0);
                BagHeroInfo info = null;
                // Each shift adds ItemRowsNum to every slot's key: after the first shift, with
                // _mBeginNum 1, slot 0 shows key 3.
                _mAllItemsInfoDic.TryGetValue(_mBeginNum + i + j + ItemRowsNum * _mHasDownLines, out info);
                if (info != null)
                {
                    _mPrepareItemsTransList[i+j].GetChild(0).GetComponent<BagHeroWidget>().Show(_mBeginNum + i + j + ItemRowsNum * _mHasDownLines, _mAllItemsInfoDic);
                    _mPrepareItemsTransList[i+j].GetComponent<UISprite>().Invalidate(true);  
                    _mPrepareItemsTransList[i+j].GetChild(0).gameObject.SetActive(true);

                }
                else
                {
                    _mPrepareItemsTransList[i+j].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }

    private void AllLineUpOne()
    {
        _mNowFirstNum -= 4;
        _mHasDownLines -= 1;
        _mHasUpLines += 1;
        for (int i = 0; i <= (PrepareLines - 1) * ItemRowsNum; i += ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; ++j)
            {
                _mPrepareItemsTransList[i + j].localPosition += new Vector3(0, PerHeight, 0);            
                BagHeroInfo info = null;
                // Since _mHasUpLines = -_mHasDownLines, this is the same key formula as
                // AllLineDownOne, one row back.
                _mAllItemsInfoDic.TryGetValue(_mBeginNum + i + j - ItemRowsNum * _mHasUpLines, out info);
                if (info != null)
                {
                    _mPrepareItemsTransList[i+j].GetChild(0).GetComponent<BagHeroWidget>().Show(_mBeginNum + i + j - ItemRowsNum * _mHasUpLines, _mAllItemsInfoDic);
                    _mPrepareItemsTransList[i+j].GetComponent<UISprite>().Invalidate(true);
                    _mPrepareItemsTransList[i+j].GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    // Logs the key that had no entry before hiding the slot's content.
                    print((_mBeginNum + i + j - ItemRowsNum * _mHasUpLines).ToString() + "为空");
                    _mPrepareItemsTransList[i+j].GetChild(0).gameObject.SetActive(false);
                }
            }
        }
    }
}
