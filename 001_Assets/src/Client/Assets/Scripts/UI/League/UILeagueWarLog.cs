/*
 * Lists the clan battle log. Awake keeps the first grid child as a hidden row template and
 * subscribes to CBMgr.OnNotifyLog. onShow asks CBMgr for the log, and when the notification
 * arrives ShowData rebuilds the rows by cloning the template once per entry. The subscription is
 * removed in onDestroy.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.League;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using UnityEngine;

public class UILeagueWarLog : Assets.Scripts.UI.View
{
    private UIGrid mGridItems;
    private UIScrollView mScrollView;
    private GameObject mItemTemplate;

    private List<CBLogItem> mCBLog;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();

        this.gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
       
        CBMgr.Instance.OnNotifyLog += OnGetLogData;
    }

    private void RemoveDelegate()
    {
        CBMgr.Instance.OnNotifyLog -= OnGetLogData;
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    void FindObjs()
    {
        mScrollView =transform.Find("scrollGrid_LMRiZhi").GetComponent<UIScrollView>();
        mGridItems =transform.Find("scrollGrid_LMRiZhi/Grid").GetComponent<UIGrid>();
        // DestroyImmediate lowers childCount at once, which lets this loop end; with a deferred
        // Destroy the count would never drop. Only the last child survives and becomes the
        // template.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);

        // 关闭按钮
        UIEventListener.Get(transform.Find("Up/btn_Close").gameObject).onClick = OnClickClose;
    }

    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UILeagueWarLog>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        CBMgr.Instance.QuestCBGetClanLog();
    }

    private void OnGetLogData()
    {
        ShowData();
    }

    private void ShowData()
    {
        // Rows from any earlier load are removed first, so each notification replaces the list
        // instead of adding to it.
        ClearItems();

        mCBLog = CBMgr.Instance.GetLog();
        for (int i = 0; i < mCBLog.Count; i++)
        {
            GameObject item = Instantiate(mItemTemplate) as GameObject;
            item.SetActive(true);
            // Each row is named after its log index so a click handler can parse the index back
            // from the name.
            item.name = i.ToString();
            item.transform.parent = mGridItems.transform;

            // Position and scale are reset after parenting; the grid's Reposition call later sets
            // the final layout.
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;

            UIEventListener.Get(item).onClick = OnClickItem;

            var inObj = item.transform.Find("txt_ShengLi").GetComponent<UILabel>();
            // A win value of 1 shows the victory text, and any other value shows the defeat text.
            inObj.text = (mCBLog[i].win == 1) ? "[33cd62]胜利[-]" : "[f0423c]失败[-]";

            var avatarCfg = cfg.CfgGenericity<cfg.AvatarCfg>.Get(mCBLog[i].headCfgId);
            SetUISpriteName(item.transform.Find("MHeroIcon/PlayerIcon").gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
            inObj = item.transform.Find("MHeroIcon/PlayerIcon/txt_DengJi").GetComponent<UILabel>();
            inObj.text = mCBLog[i].level.ToString();
            inObj = item.transform.Find("MHeroIcon/PlayerIcon/txt_VIP").GetComponent<UILabel>();
            inObj.text = string.Format("VIP{0}", mCBLog[i].vip);
            inObj= item.transform.Find("Name/txt_PlayerName").GetComponent<UILabel>();
            inObj.text = "联盟名称[d5f9ff](1000)[-]";
            inObj = item.transform.Find("Name/txt_TouXian").GetComponent<UILabel>();
            inObj.text = mCBLog[i].titleLevel.ToString();

            inObj = item.transform.Find("JiSha/txt_PlayerName").GetComponent<UILabel>();
            inObj.text = mCBLog[i].playerName;
            inObj = item.transform.Find("JiSha/txt_ShiJian").GetComponent<UILabel>();
            inObj.text = string.Format("今日击杀：{0}", 1);
        }

        // The grid is laid out first, and then the scroll view is reset so the list opens at its
        // start.
        mGridItems.Reposition();
        mScrollView.ResetPosition();
    }

    void OnClickItem(GameObject go)
    {
        int index = int.Parse(go.name);
    }

    void ClearItems()
    {
        // Only active children are collected, so the inactive template is kept. Destroying happens
        // in a second loop so the transform's child list is not changed while it is being
        // enumerated.
        List<Transform> removeItems = new List<Transform>();
        foreach (Transform t in mGridItems.transform)
        {
            if (t.gameObject.activeSelf) removeItems.Add(t);
        }
        foreach (Transform t in removeItems)
        {
            DestroyImmediate(t.gameObject);
        }
    }
}
