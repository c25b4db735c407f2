/*
 * Shows the league war ranking list for one of two camps. onShow asks CBMgr for both camps'
 * rankings. OnRank counts the replies and draws the Justice list once the second one arrives, and
 * the two camp buttons redraw from the lists CBMgr already holds. Rows are clones of a hidden
 * template kept in the grid. ShowData clears the old clones, builds one row per rank entry sorted
 * by Position, and then fills the player's own rank panel.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Role;
using Assets.Scripts.League;
using GameServer.Proto;
using GameServer.Proto.Protocol;

using Assets.Scripts.UI;
using cfg;
using Assets.Scripts.Public;

public class UILeagueWarRank : View
{
    UIGrid mGridItems;
    UIScrollView mScrollView;
    GameObject mItemTemplate;
    /// <summary>
    /// Camp whose list ShowData draws; it also picks the title prefix in GetTitle.
    /// </summary>
    CampType mCurSelCamp;

    /// <summary>
    /// Counts rank notifications since FindObjs; only the second one triggers the first draw.
    /// </summary>
    int mGetRankTime;

    /// <summary>
    /// Sorted copy of the displayed camp's list; row names are indexes into it.
    /// </summary>
    List<SCBRankItem> mListRanks;

    protected override void Awake()
    {
        base.Awake();

        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }


    private void AddDelegate()
    {
        CBMgr.Instance.OnNotifyRank += OnRank;
    }

    private void RemoveDelegate()
    {
        CBMgr.Instance.OnNotifyRank -= OnRank;
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void FindObjs()
    {
        mScrollView = transform.Find("scrollGrid_LMPaiMing").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_LMPaiMing/Grid").GetComponent<UIGrid>();
        // Keeps only the last grid child as the row template. DestroyImmediate is used because
        // Destroy is deferred, so with it childCount would not drop and the loop would never end.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }
        // After the loop the template is the only child, so index 0 is the template; hiding it
        // lets ClearItems skip it as inactive.
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);

        UIEventListener.Get(transform.Find("Left/btn_ZYLM").gameObject).onClick = OnClickJustice;
        UIEventListener.Get(transform.Find("Left/btn_FCLM").gameObject).onClick = OnClickRevenge;
        UIEventListener.Get(transform.Find("Up/btn_Close").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("Up/btn_Promptbutton").gameObject).onClick = OnClickDesc;
        mGetRankTime = 0;
    }

    private void OnClickDesc(GameObject go)
    {
        ViewManager.GetInstance().ShowModalView<UIWideTip>(View.LAYER_SPLASH, 7);
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UILeagueWarRank>();
    }

    private void OnClickRevenge(GameObject go)
    {
        mCurSelCamp = CampType.Revenge;
        ShowData();
    }

    private void OnClickJustice(GameObject go)
    {
        mCurSelCamp = CampType.Justice;
        ShowData();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // One request per camp; OnRank waits for both replies before drawing.
        CBMgr.Instance.QuestCCBRanking(0, 20, GameServer.Proto.Public.EnumCBCamp.ECBC_JUSTICE);
        CBMgr.Instance.QuestCCBRanking(0, 20, GameServer.Proto.Public.EnumCBCamp.ECBC_REVENGE);
    }

    void OnRank()
    {
        mGetRankTime++;

        // Draws only when the count equals 2, so the view opens on the Justice camp once both
        // lists have arrived.
        if (mGetRankTime == 2)
        {
            mCurSelCamp = CampType.Justice;
            ShowData();
        }
    }

    void ShowData()
    {
        ClearItems();

        // Uses CBMgr's cached list for the selected camp; switching camps sends no new request.
        mListRanks = mCurSelCamp == CampType.Justice ? CBMgr.Instance.mRanksJustice : CBMgr.Instance.mRanksRevenge;

        if (mListRanks!=null)
        {
            // OrderBy with ToList builds a new list, so the ranking held by CBMgr keeps its own
            // order.
            mListRanks = mListRanks.OrderBy(s => s.Position).ToList();
            for (int i = 0; i < mListRanks.Count; i++)
            {
                GameObject item = Instantiate(mItemTemplate) as GameObject;
                item.SetActive(true);
                // The row name is its list index, which OnClickItem parses back to find the entry.
                item.name = i.ToString();
                item.transform.parent = mGridItems.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                UIEventListener.Get(item).onClick = OnClickItem;

                // Rows 0 to 2 show medal icons and later rows show the number i+1, e.g. the fourth
                // row shows 4.
                item.transform.Find("firstIcon").gameObject.SetActive(i == 0);
                item.transform.Find("SecondIcon").gameObject.SetActive(i == 1);
                item.transform.Find("ThirdIcon").gameObject.SetActive(i == 2);
                item.transform.Find("txt_MingCi").gameObject.SetActive(i > 2);

                item.transform.Find("txt_MingCi").GetComponent<UILabel>().text = (i + 1).ToString();
                AvatarCfg avatarCfg = cfg.CfgGenericity<cfg.AvatarCfg>.Get(mListRanks[i].ItemSnapshot.ImageHeadID);
                SetUISpriteName(item.transform.Find("MHeroIcon/PlayerIcon").gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
                item.transform.Find("MHeroIcon/PlayerIcon/txt_DengJi").GetComponent<UILabel>().text = mListRanks[i].ItemSnapshot.Level.ToString();
                item.transform.Find("MHeroIcon/PlayerIcon/txt_VIP").GetComponent<UILabel>().text = string.Format("VIP{0}",mListRanks[i].ItemSnapshot.VipLv);
                item.transform.Find("Name/txt_PlayerName").GetComponent<UILabel>().text = "联盟名称[d5f9ff](1000)[-]";
                item.transform.Find("Name/txt_TouXian").GetComponent<UILabel>().text = GetTitle(i);
                item.transform.Find("JiSha/txt_PlayerName").GetComponent<UILabel>().text = mListRanks[i].ItemSnapshot.NickName;
                item.transform.Find("JiSha/txt_JRJiSha").GetComponent<UILabel>().text = string.Format("今日击杀：{0}", 1);
            }
            // Reposition lays out the new rows, and ResetPosition returns the scroll view to its
            // start.
            mGridItems.Reposition();
            mScrollView.ResetPosition();
        }
        if (CBMgr.Instance.selfRank!=null)
        {
            transform.Find("WDPaiMing/txt_MyMC").GetComponent<UILabel>().text = CBMgr.Instance.selfRank.Position.ToString();
            // Position is passed straight to GetTitle, so only a Position of 0, 1 or 2 gets a
            // title.
            transform.Find("WDPaiMing/Name/txt_TouXian").GetComponent<UILabel>().text = GetTitle(CBMgr.Instance.selfRank.Position);
            transform.Find("WDPaiMing/JiSha/txt_JRJiSha").GetComponent<UILabel>().text = string.Format("今日击杀：{0}", 1);
        }
        else
        {
            transform.Find("WDPaiMing/txt_MyMC").GetComponent<UILabel>().text = string.Empty;
            transform.Find("WDPaiMing/Name/txt_TouXian").GetComponent<UILabel>().text = string.Empty;
            transform.Find("WDPaiMing/JiSha/txt_JRJiSha").GetComponent<UILabel>().text = string.Format("今日击杀：{0}", 0);
        }

        transform.Find("WDPaiMing/Name/txt_PlayerName").GetComponent<UILabel>().text = ClanMgr.Instance.ClanData.Name;
        transform.Find("WDPaiMing/JiSha/txt_PlayerName").GetComponent<UILabel>().text = RoleMgr.Instance.RoleName;
    }

    string GetTitle(int index)
    {
        // The title is the camp prefix plus a rank title for indexes 0 to 2; any other index
        // returns an empty string, without the prefix.
        string str = mCurSelCamp == CampType.Justice ? "正义" : "复仇";

        if (index == 0)
        {
            str += "大将军";
        }
        else if (index == 1)
        {
            str += "副将军";
        }
        else if (index == 2)
        {
            str += "尉官长";
        }
        else
        {
            return string.Empty;
        }
        return str;
    }

    void OnClickItem(GameObject go)
    {
        int index = int.Parse(go.name);
        SCBRankItem rankItem = mListRanks[index];
    }

    void ClearItems()
    {
        List<Transform> ls=new List<Transform>();
        // Children are collected first and destroyed afterwards, so the transform being enumerated
        // does not change mid-loop; inactive children, including the hidden template, are kept.
        foreach (Transform item in mGridItems.transform)
        {
            if (item.gameObject.activeSelf)
            {
                ls.Add(item);
            }
        }
        foreach (Transform item in ls)
        {
            GameObject.DestroyImmediate(item.gameObject);
        }
    }
}
