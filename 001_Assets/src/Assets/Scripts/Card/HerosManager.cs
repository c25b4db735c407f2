/*
 * Shows a long list of HeroWidget cards in an NGUI scroll panel using a fixed pool of PrepareLines
 * times ItemRowsNum slots. Awake builds the pool under this grid and saves the parent panel's
 * start state. Init restores that state, takes infos keyed from 1 and fills the first slots.
 * During drags, Update compares the panel's y with the last recorded y. Each time the content
 * passes a line, it moves every slot one line and rebinds it to the next or previous window of
 * keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class HerosManager:MonoBehaviour
{    
    public string ItemParentName;
    public GameObject ItemParentPrefab;
    public GameObject ItemPrefab;
    /// <summary>
    /// The number of items side by side in one line, not the number of lines: slot i goes to column
    /// (i-1) % ItemRowsNum.
    /// </summary>
    public int ItemRowsNum = 2;
    public int PrepareLines = 5;
    public float PerWidth = 250;
    public float PerHeight = 300;
    float _mItemsTotal;
    int _mItemLinesTotal;
    float _mItemsPanelInitY;
    float _mItemsPanelCurY;
    Vector3 _mItemsPanelInitPos=Vector3.zero;
    Vector2 _mInitClipOffset = Vector2.zero;
    Transform _mItemsPanelTrans;
    Transform _mItemsGridTrans;
    /// <summary>
    /// _mHasDownLines counts the lines the pool has shifted down the list. _mHasUpLines changes
    /// with it in every step and stays its negative.
    /// </summary>
    int _mHasDownLines;
    int _mHasUpLines;
    bool _mIsNeedUpdate;
    //缓存
    List<Transform> _mPrepareItemsTransList = new List<Transform>();
    List<Vector3> _mPrepareItemsInitPosList = new List<Vector3>();
    Dictionary<int, HeroWidgetInfo> _mAllItemsInfoDic = new Dictionary<int, HeroWidgetInfo>();
        
    public void Init(Dictionary<int,HeroWidgetInfo> itemsInfoDic)
    {
        ResetValue();
        _mAllItemsInfoDic = itemsInfoDic;
        _mItemsTotal = _mAllItemsInfoDic.Count;        
        // Slots are recycled only when the items outnumber the pool, which holds 10 with the
        // defaults.
        _mIsNeedUpdate = _mItemsTotal > PrepareLines * ItemRowsNum;
        // _mItemsTotal is a float, so the division is not integer: 11 items at 2 per line give
        // 5.5, rounded up to 6 lines.
        _mItemLinesTotal = Mathf.CeilToInt(_mItemsTotal / ItemRowsNum);
        InitShowItems();
    }
    void InitShowItems()
    {
        // Slot i-1 shows key i. A slot without an info is hidden along with its card, so a short
        // list shows only its own items.
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            HeroWidgetInfo curInfo = null;
            _mAllItemsInfoDic.TryGetValue(i, out curInfo);
            if (curInfo!=null)
            {
                _mPrepareItemsTransList[i - 1].GetChild(0).GetComponent<HeroWidget>().Show(curInfo);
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
    void Awake()
    {
        // The grid's parent must hold the UIPanel. Its position and clip offset are saved so
        // ResetValue can restore them before each Init.
        _mItemsPanelTrans = transform.parent;
        _mItemsGridTrans = transform;
        _mItemsPanelInitY = _mItemsPanelTrans.localPosition.y;
        _mItemsPanelInitPos = _mItemsPanelTrans.localPosition;
        _mInitClipOffset = _mItemsPanelTrans.GetComponent<UIPanel>().clipOffset;
        PreparePrefabItems();
        GetPrepareChildsTransAndInitPos();      
    }
    void PreparePrefabItems()
    {
        for (int i = 1; i <= PrepareLines * ItemRowsNum; i++)
        {
            GameObject parentPrefabItem = Instantiate(ItemParentPrefab) as GameObject;
            parentPrefabItem.name = ItemParentName + i.ToString();
            // With 2 per line, 250 wide and 300 high, slot 3 sits at (0, -300) and slot 4 at (250,
            // -300).
            float posX = ((i - 1) % ItemRowsNum) * PerWidth;
            float posY = -Mathf.FloorToInt((i - 1) / (float)ItemRowsNum) * PerHeight;
            float posZ = 0f;
            parentPrefabItem.transform.parent = _mItemsGridTrans;
            parentPrefabItem.transform.localPosition = new Vector3(posX, posY, posZ);
            GameObject prefabItem = Instantiate(ItemPrefab) as GameObject;
            prefabItem.transform.parent = parentPrefabItem.transform;
            prefabItem.transform.localPosition = new Vector3(0f, 0f, 0f);
            parentPrefabItem.SetActive(false);
        }
    }
    void GetPrepareChildsTransAndInitPos()
    {
        int childsNum = _mItemsGridTrans.childCount;
        // This counts every child of the grid, so the grid must hold only the pooled slots, or
        // FindChild returns null for the extra ones.
        for (int i = 0; i < childsNum; i++)
        {
            string childName = ItemParentName + (i + 1).ToString();
            Transform childTrans=_mItemsGridTrans.FindChild(childName);
            _mPrepareItemsTransList.Add(childTrans);
            _mPrepareItemsInitPosList.Add(childTrans.localPosition);
        }        
    }

    void ResetValue()
    {
        // A SpringPanel still animating would keep moving the panel after the reset, so it is
        // removed at once, before the position is restored.
        SpringPanel curSpringPanel = _mItemsPanelTrans.GetComponent<SpringPanel>();
        if (curSpringPanel != null)
        {
            DestroyImmediate(curSpringPanel);
        }
        _mItemsPanelCurY = _mItemsPanelInitY;
        _mItemsPanelTrans.localPosition = _mItemsPanelInitPos;
        int childsNum = _mItemsGridTrans.childCount;
        for (int i = 0; i < childsNum; i++)
        {
            string childName = ItemParentName + (i + 1).ToString();
            Transform childTrans = _mItemsGridTrans.FindChild(childName);            
            childTrans.localPosition = _mPrepareItemsInitPosList[i];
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
            float distancePanelY = Mathf.Abs(_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY);
            if (distancePanelY > 0.001f)
            {
                // Down shifts stop once no unseen lines remain below the pool: with 12 lines and 5
                // pooled, at most 7 shifts.
                if (_mHasDownLines < _mItemLinesTotal - PrepareLines)
                {
                    // With PerHeight 300 and a recorded y of 0, a panel y of 301 shifts once and
                    // records 300.
                    if (_mItemsPanelTrans.localPosition.y - _mItemsPanelCurY > PerHeight)
                    {
                        AllLineDownOne();
                        _mItemsPanelCurY += PerHeight;
                        // Refreshes the panel now so it draws the moved and rebound slots in this
                        // frame.
                        _mItemsPanelTrans.GetComponent<UIPanel>().Update();
                    }
                }
                // An up shift needs an earlier down shift and fires once the panel is 0.1 below
                // the recorded y: with 300 recorded, a y of 299.8 shifts back and records 0.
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
    /// Slots move one line down in grid space while the panel has moved one line up, so the cards
    /// stay put on screen but show the next window. Slot k takes key k + ItemRowsNum *
    /// _mHasDownLines + 1, so after the first shift slot 0 shows key 3. A missing key hides only
    /// the card, not the slot.
    /// </summary>
    void AllLineDownOne()
    {
        _mHasDownLines++;
        _mHasUpLines--;
        for (int i = 0; i <= (PrepareLines-1) * ItemRowsNum; i+=ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; j++)
            {
                _mPrepareItemsTransList[i + j].localPosition -= new Vector3(0, PerHeight, 0);
                HeroWidgetInfo curInfo = null;
                _mAllItemsInfoDic.TryGetValue(i + j + ItemRowsNum * _mHasDownLines + 1, out curInfo);
                if (curInfo!=null)
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<HeroWidget>().Show(curInfo);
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
    /// <summary>
    /// Because _mHasUpLines is minus _mHasDownLines, the key k - ItemRowsNum * _mHasUpLines + 1 is
    /// the same mapping as in a down shift. Back at 0 shifts, slot k shows key k + 1 again.
    /// </summary>
    void AllLineUpOne()
    {
        _mHasDownLines--;
        _mHasUpLines++;
        for (int i = 0; i <= (PrepareLines - 1) * ItemRowsNum; i += ItemRowsNum)
        {
            for (int j = 0; j < ItemRowsNum; j++)
            {
                _mPrepareItemsTransList[i + j].localPosition += new Vector3(0, PerHeight, 0);
                HeroWidgetInfo curInfo = null;
                _mAllItemsInfoDic.TryGetValue(i + j - ItemRowsNum * _mHasUpLines + 1, out curInfo);
                if (curInfo!=null)
                {
                    _mPrepareItemsTransList[i + j].GetChild(0).GetComponent<HeroWidget>().Show(curInfo);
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
