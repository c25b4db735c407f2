/*
 * Lists the pending marriage proposals held in MarriageMgr.QuestList and lets the player accept or
 * reject each one. ShowData builds one row, cloned from a hidden template, for each proposal whose
 * sender is still in FriendMgr.AllFriends. Each row is named with the sender's id, and the accept
 * and reject buttons read that id back from their parent row. Each button checks the friendship
 * again: if it is gone, the panel closes with an alert; otherwise the player confirms before
 * QuestProposalAgree or QuestProposalReject is called. MarriageMgr's accept or reject notification
 * then closes this panel and refreshes UIMarriageHall.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Friend;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;

public class UIMarriageAccept : View
{
    private UIGrid      mGridItems;
    private UIScrollView mScrollView;
    private GameObject  mItemTemplate;
    private List<SFriend> mListFriend = new List<SFriend>();
    #region unity function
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
        // Both subscriptions are undone in onDestroy through RemoveDelegate, so a closed panel no
        // longer reacts to proposal results.
        Singleton<MarriageMgr>.Instance.ActionAcceptProposalNotify += OnAcceptNotify;
        Singleton<MarriageMgr>.Instance.ActionRejectProposalNotify += OnRejectNotify;
    }
    private void RemoveDelegate()
    {
        Singleton<MarriageMgr>.Instance.ActionAcceptProposalNotify -= OnAcceptNotify;
        Singleton<MarriageMgr>.Instance.ActionRejectProposalNotify -= OnRejectNotify;
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    #endregion

    #region UI event
    private void FindObjs()
    {
        mScrollView = transform.Find("scrollGrid_ZhaoDuiXiang").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_ZhaoDuiXiang/Grid").GetComponent<UIGrid>();
        // Leaves only the last child as the template. DestroyImmediate makes childCount drop
        // inside the loop, which lets it end.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);
        UIEventListener.Get(transform.Find("btn_Close").gameObject).onClick = OnClickClose;
    }
    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIMarriageAccept>();
    }
    #endregion

    #region interface

    protected override void onShow(object param = null, System.Type childView = null)
    {
        ShowData();
    }
    #endregion
    private void ShowData()
    {
        ClearItems();
        // The key of each QuestList entry is used as the proposer's friend id.
        foreach (var item in Singleton<MarriageMgr>.Instance.QuestList)
        {
            long friendId = item.Key;
            var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == friendId);
            // Proposals from players who are no longer friends get no row.
            if (friend == null)
            {
                continue;
            }
            var t = Instantiate(mItemTemplate) as GameObject;
            t.SetActive(true);
            // The row name carries the friend id, such as "1024", which the button handlers parse
            // with long.Parse.
            t.name = friendId.ToString();
            t.transform.parent = mGridItems.transform;
            t.transform.localPosition = Vector3.zero;
            t.transform.localScale = Vector3.one;

            var avatarCfg = cfg.CfgGenericity<cfg.AvatarCfg>.Get(friend.Avatar);
            SetUISpriteName(t.transform.Find("MHeroIcon/PlayerIcon").gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
            t.transform.Find("MHeroIcon/PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", friend.Level);
            t.transform.Find("MHeroIcon/PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", friend.VipLv);
            t.transform.Find("Name/txt_PpayerName").GetComponent<UILabel>().text = friend.Name;
            t.transform.Find("MHeroIcon/XingBie/Man").gameObject.SetActive(friend.Sex);
            t.transform.Find("MHeroIcon/XingBie/Woman").gameObject.SetActive(!friend.Sex);
            t.transform.Find("ZDL/txt_ZhanDouLiShuZhi").GetComponent<UILabel>().text = friend.Power.ToString();
            // The buttons are direct children of the row, so go.transform.parent in the handlers
            // is the row itself.
            UIEventListener.Get(t.transform.Find("btn_JieShou").gameObject).onClick = OnClickAccept;
            UIEventListener.Get(t.transform.Find("btn_JuJue").gameObject).onClick = OnClickDeny;
        }
        mGridItems.Reposition();
        mScrollView.ResetPosition();
    }

    private void OnClickDeny(GameObject go)
    {
        // Parsing depends on the button staying directly under the row, because only the row's
        // name holds the id.
        long friendId = long.Parse(go.transform.parent.name);
        var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == friendId);
        // The friendship can end after the list was built. In that case the whole panel closes
        // rather than only this row.
        if (friend == null)
        {
            AlertBox.Show("该玩家现在不是你的好友", 0x36, 0x36, 0x36, 255);
            ViewManager.Ins.Destroy<UIMarriageAccept>();
            return;
        }
        // The reject request is sent only if the player confirms the message box.
        MessageBoxShort.Show(string.Format("是否确定拒绝与[d8ce1a]{0}[-]结为夫妻？", friend.Name), () =>
        {
            Singleton<MarriageMgr>.Instance.QuestProposalReject(friendId);
        });
    }
    private void OnClickAccept(GameObject go)
    {
        long friendId = long.Parse(go.transform.parent.name);
        var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == friendId);
        if (friend == null)
        {
            AlertBox.Show("该玩家现在不是你的好友", 0x36, 0x36, 0x36, 255);
            ViewManager.Ins.Destroy<UIMarriageAccept>();
            return;
        }
        MessageBoxShort.Show(string.Format("是否确定与[d8ce1a]{0}[-]结为夫妻？", friend.Name), () =>
        {
            Singleton<MarriageMgr>.Instance.QuestProposalAgree(friendId);
        });
    }
    #region notify
    private void OnRejectNotify()
    {
        // Either notification closes the panel even if other proposals remain, and the hall then
        // reloads through ShowData.
        ViewManager.Ins.Destroy<UIMarriageAccept>();
        ViewManager.Ins.GetView<UIMarriageHall>().ShowData();
    }
    private void OnAcceptNotify()
    {
        ViewManager.Ins.Destroy<UIMarriageAccept>();
        ViewManager.Ins.GetView<UIMarriageHall>().ShowData();
    }
    #endregion

    private void ClearItems()
    {
        List<Transform> removeTs = new List<Transform>();
        foreach (Transform t in mGridItems.transform)
        {
            // The hidden template is inactive, so only generated rows are removed.
            if (t.gameObject.activeSelf)
            {
                removeTs.Add(t);
            }
        }
        foreach (Transform t in removeTs)
        {
            DestroyImmediate(t.gameObject);
        }
    }
}
