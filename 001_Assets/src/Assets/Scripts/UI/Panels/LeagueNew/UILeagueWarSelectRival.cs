/*
 * Shows a paged list of the players in one camp of one stronghold and, when opened to pick a
 * rival, lets the user attack one of them. onShow takes an InParam, sets the title, copies that
 * camp's players into mListPlayerData, then calls ShowData. ShowData sorts the list by Power,
 * builds one row per player on the current page from a hidden template row, and updates the paging
 * controls. The sort, page and row click handlers all rebuild through ShowData. A row's index in
 * the sorted list is stored in its name, and OnClickItem uses that index to find the chosen
 * player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using Assets.Scripts.UI;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.BuZhen;
using System.Linq;
using cfg;

public class UILeagueWarSelectRival : View
{
    /// <summary>
    /// Passed as the onShow argument. fromType picks the title and whether rows can be clicked,
    /// campType picks the attacker or defender camp, and nodeIndex indexes itemsStronghold.
    /// </summary>
    public class InParam
    {
        public FromType fromType;
        public CampType campType;
        public int nodeIndex;
    }

    public enum FromType
    {
        Watch,
        SelRival,
    }

    /// <summary>
    /// Used both to slice the list into pages and to work out the page count in ShowData.
    /// </summary>
    private const int mNumPerPage = 20;
    private UIGrid mGridItems;
    private UIScrollView mScrollView;
    private GameObject mItemTemplate;
    private UILabel mLabelTitle;
    private GameObject mGoPreviousPage;
    private GameObject mGoNextPage;
    private UILabel mLabelPageTip;
    public InParam mInParam;
    /// <summary>
    /// Holds the clicked row's index into the sorted mListPlayerData, parsed from the row's name;
    /// it is not a user id.
    /// </summary>
    int mSelPlayerId;

    /// <summary>
    /// Zero-based page index, changed only by the page buttons; the previous and next buttons are
    /// hidden when there is no page to move to.
    /// </summary>
    int mCurPage;
    bool mIsAscending;
    List<MsgItemUserSnapshot> mListPlayerData = new List<MsgItemUserSnapshot>();

    protected override void Awake()
	{
        base.Awake();
		ViewManager.GetInstance().addView(this);
		FindObjs();
		AddDelegate();
        gameObject.AddComponent<UIMask>();

        mCurPage = 0;
        mIsAscending = true;
	}

	void AddDelegate()
	{
        
    }

	void RemoveDelegate()
	{

	}

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

	void FindObjs()
	{
        mScrollView = transform.Find("scrollGrid_XuanZheDuiShou").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_XuanZheDuiShou/Grid").GetComponent<UIGrid>();

        mLabelTitle = transform.Find("Up/txt_Title").GetComponent<UILabel>();
        mGoPreviousPage = transform.Find("Low/btn_PageUp").gameObject;
        mGoNextPage = transform.Find("Low/btn_Next").gameObject;
        mLabelPageTip = transform.Find("Low/txt_YeShu").GetComponent<UILabel>();


        UIEventListener.Get(transform.Find("Low/btn_ShengXu").gameObject).onClick = OnClickOrderAscending;
        UIEventListener.Get(transform.Find("Low/btn_JiangXu").gameObject).onClick = OnClickOrderDescending;
        UIEventListener.Get(transform.Find("Low/btn_PageUp").gameObject).onClick = OnClickPreviousPage;
        UIEventListener.Get(transform.Find("Low/btn_Next").gameObject).onClick = OnClickNextPage;

        // Deletes children from the front until one is left, so the last child authored in the
        // grid becomes the row template.
        while (mGridItems.transform.childCount > 1)
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);

        mItemTemplate = mGridItems.GetChild(0).gameObject;
        // The template stays inactive, which is how ClearItems tells it apart from the rows it
        // must delete.
        mItemTemplate.SetActive(false);

        UIEventListener.Get(transform.Find("Up/btn_Close").gameObject).onClick = OnClickClose;
	}

    void OnClickOrderAscending(GameObject go)
    {
        mIsAscending = true;
        ShowData();
    }
    void OnClickOrderDescending(GameObject go)
    {
        mIsAscending = false;
        ShowData();
    }
    void OnClickPreviousPage(GameObject go)
    {
        mCurPage--;
        ShowData();
    }
    void OnClickNextPage(GameObject go)
    {
        mCurPage++;
        ShowData();
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UILeagueWarSelectRival>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // The argument must be an InParam, because the cast throws otherwise and every later step
        // reads mInParam.
        mInParam = (InParam)param;
        ShowTitleData();
        UpdateData();
        ShowData();
    }

    void ShowTitleData()
    {
        if (mInParam.fromType == FromType.SelRival)
        {
            mLabelTitle.text = "选择您的对手";
        }
        else if (mInParam.fromType == FromType.Watch)
        {
            // In watch mode the title follows the viewer's own camp; any other camp logs an error
            // and leaves the title unchanged.
            if (CBMgr.Instance.GetSelfCamp() == EnumCBCamp.CBCampAttacker)
                mLabelTitle.text = "正义联盟";
            else if (CBMgr.Instance.GetSelfCamp() == EnumCBCamp.CBCampDefender)
                mLabelTitle.text = "复仇联盟";
            else
                Debug.LogError("wrong camp");
        }
    }

    void UpdateData()
    {
        Dictionary<long, MsgItemUserSnapshot> dict;
        // Type_Alliance reads the attacker camp of the stronghold, and every other campType reads
        // the defender camp.
        if (mInParam.campType == CampType.Type_Alliance)
        {
            dict = CBMgr.Instance.CBAllData.itemsStronghold[mInParam.nodeIndex].ItemsCamp[(int)EnumCBCamp.CBCampAttacker].Items;
        }
        else
        {
            dict = CBMgr.Instance.CBAllData.itemsStronghold[mInParam.nodeIndex].ItemsCamp[(int)EnumCBCamp.CBCampDefender].Items;   
        }

        // Copies the dictionary's values into a list so they can be sorted and reached by index.
        mListPlayerData.Clear();
        foreach (var it in dict)
        {
            mListPlayerData.Add(it.Value);
        }
    }


    void ShowData()
    {
        ClearItems();

        // Sorting runs again on every redraw. OrderBy is stable, so players with equal Power keep
        // their previous relative order.
        if (mIsAscending)
            mListPlayerData = mListPlayerData.OrderBy(s => s.Power).ToList();
        else
            mListPlayerData = mListPlayerData.OrderByDescending(s => s.Power).ToList();
         
        for (int i = 0; i < mListPlayerData.Count; i++)
        {
            // For example, page 1 covers indices 20 to 39, and rows outside that range are
            // skipped.
            int iBegin = mCurPage * mNumPerPage;
            int iEnd = iBegin + mNumPerPage;
            if (i < iBegin || i >= iEnd)
                continue;

            GameObject goItem = Instantiate(mItemTemplate) as GameObject;
            goItem.SetActive(true);
            // This name is the list index that OnClickItem parses back, so it stays valid only
            // until the next re-sort.
            goItem.name = i.ToString();
            goItem.transform.parent = mGridItems.transform;
            goItem.transform.localPosition = Vector3.zero;
            goItem.transform.localScale = Vector3.one;

            UIEventListener.Get(goItem).onClick = OnClickItem;

            //设置图标
            AvatarCfg info = CfgGenericity<AvatarCfg>.Get(mListPlayerData[i].ImageHeadID);
            SetUISpriteName(goItem.transform.Find("MHeroIcon/HeadIcon").gameObject, info.AtlasUrl, info.IconUrl);
            goItem.transform.Find("MHeroIcon/PlayerIcon/txt_DengJi").GetComponent<UILabel>().text = mListPlayerData[i].Level.ToString();
            goItem.transform.Find("MHeroIcon/PlayerIcon/txt_VIP").GetComponent<UILabel>().text = string.Format("VIP{0}", mListPlayerData[i].VipLv);
            //头衔
            goItem.transform.Find("Name/txt_TouXian").GetComponent<UILabel>().text = "头衔";
            goItem.transform.Find("JiSha/txt_PlayerName").GetComponent<UILabel>().text = mListPlayerData[i].NickName;
            goItem.transform.Find("JiSha/txt_ShiJian").GetComponent<UILabel>().text = string.Format("[d5f9ff]战斗力：[-]{0}", mListPlayerData[i].Power);

        }

        mGridItems.Reposition();

        mScrollView.ResetPosition();

        mGoPreviousPage.SetActive(mCurPage != 0);
        // With 45 players on page 0, 0+20 < 45 shows the next button; on page 2, 40+20 < 45 fails,
        // so the button is hidden.
        mGoNextPage.SetActive(mCurPage * mNumPerPage + mNumPerPage < mListPlayerData.Count);
        // Ceiling division: 45 players gives (45+19)/20 = 3 pages, shown as "1/3". An empty list
        // still shows "1/1" because of Max.
        mLabelPageTip.text = string.Format("{0}/{1}", mCurPage + 1, Mathf.Max(1, (mListPlayerData.Count + mNumPerPage - 1) / mNumPerPage));
    }

    void OnClickItem(GameObject go)
    {
        // In watch mode rows cannot be clicked; only the rival-select mode opens the attack
        // prompt.
        if (mInParam.fromType == FromType.Watch)
            return;
        mSelPlayerId = int.Parse(go.name);
        // On confirm, the war map is closed and the formation panel opens in clan-battle mode
        // against the chosen player's UserID.
        MessageBoxShort.Show(string.Format("是否攻击{0}", mListPlayerData[mSelPlayerId].NickName), ()=> {
            ViewManager.Ins.Destroy<UILeagueWarMap>();
            ViewManager.Ins.ShowView<BuZhenJieMianPanel>(-1, MakeBuZhenContext());
        }, true);
        ViewManager.Ins.Destroy<UILeagueWarSelectRival>();
    }

    private BuZhenContext MakeBuZhenContext()
    {
        return new BuZhenContext{Type = BuZhenContext.BuZhenType.ClansBattle, PlayerId = mListPlayerData[mSelPlayerId].UserID};
    }

    void ClearItems()
    {
        List<Transform> delList = new List<Transform>();
        // Only active children are collected, so the inactive template survives. They are gathered
        // first and destroyed afterwards so the transform is not changed while it is being
        // enumerated.
        foreach (Transform trans in mGridItems.transform)
        {
            if (trans.gameObject.activeSelf)
                delList.Add(trans);
        }
        foreach (Transform ii in delList)
        {
            DestroyImmediate(ii.gameObject);
        }
    }
}
