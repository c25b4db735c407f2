/*
 * Lists pending alliance requests from FriendShipMgr.QuestList and lets the player accept or
 * reject each one. FindObjs keeps one hidden row as a template. ShowData clones that row once for
 * each requester who is still a friend, and names the clone after the requester's id so the click
 * handlers can read the id back. Accept or reject sends a request only after the player confirms.
 * The reply notifications then close this view and refresh UIFriendshipHall.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Friend;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using UI = Assets.Scripts.UI;

public class UIFriendshipAccept : UI.View
{
    private UIGrid mGridItems;
    private UIScrollView mScrollView;
    private GameObject mItemTemplate;
	private List<SFriend> mListFriend = new List<SFriend>();
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    void AddDelegate()
    {
        // AddDelegate in Awake pairs with RemoveDelegate in onDestroy, so the FriendShipMgr
        // callbacks never point at a destroyed view.
        Singleton<FriendShipMgr>.Instance.ActionAcceptProposalNotify += OnAcceptNotify;
        Singleton<FriendShipMgr>.Instance.ActionRejectProposalNotify += OnRejectNotify;
    }

    void RemoveDelegate()
    {
        Singleton<FriendShipMgr>.Instance.ActionAcceptProposalNotify -= OnAcceptNotify;
        Singleton<FriendShipMgr>.Instance.ActionRejectProposalNotify -= OnRejectNotify;
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {
        mScrollView = transform.Find("scrollGrid_ZhaoDuiXiang").GetComponent<UIScrollView>();
        mGridItems = transform.Find("scrollGrid_ZhaoDuiXiang/Grid").GetComponent<UIGrid>();
        // Deletes every grid child except the last one. The single remaining child then becomes
        // the template at index 0.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        // The template is hidden, and ClearItems removes only active children, so the template
        // survives every rebuild.
        mItemTemplate.SetActive(false);
		UIEventListener.Get(transform.Find("btn_Close").gameObject).onClick = OnClickClose;
    }
    void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIFriendshipAccept>();
    }
    protected override void onShow(object param = null, System.Type childView = null)
    {
        ShowData();
    }

    private void ShowData()
    {
        ClearItems();
        var index = 0;
        foreach (var friend in Singleton<FriendShipMgr>.Instance.QuestList)
        {
            var friendId = friend.Key;
            var info = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == friendId);
            // Requests from players who are no longer friends get no row.
            if (info == null)
                continue;
            GameObject go     = Instantiate(mItemTemplate) as GameObject;
            go.SetActive(true);
            // The row's name stores the friend id. The button handlers later parse it back from
            // the clicked button's parent.
            go.name           = friendId.ToString();
            go.transform.parent  = mGridItems.transform; 
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
			var avatarCfg = cfg.CfgGenericity<cfg.AvatarCfg>.Get(info.Avatar);
			SetUISpriteName(go.transform.Find("MHeroIcon/PlayerIcon").gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl, false, false);
            go.transform.Find("MHeroIcon/PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", info.Level);
            go.transform.Find("MHeroIcon/PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", info.VipLv);
            go.transform.Find("Name/txt_PpayerName").GetComponent<UILabel>().text = info.Name;
            // The Man icon shows when Sex is true, and the Woman icon shows when it is false.
            go.transform.Find("MHeroIcon/XingBie/Man").gameObject.SetActive(info.Sex);
            go.transform.Find("MHeroIcon/XingBie/Woman").gameObject.SetActive(!info.Sex);
            go.transform.Find("ZDL/txt_ZhanDouLiShuZhi").GetComponent<UILabel>().text = info.Power.ToString();
            UIEventListener.Get(go.transform.Find("btn_JieShou").gameObject).onClick = OnClickAccept;
            UIEventListener.Get(go.transform.Find("btn_JuJue").gameObject).onClick = OnClickDeny;
            ++index;
        }

        // The grid is repositioned after all rows are added, and the scroll view is reset to the
        // top.
        mGridItems.Reposition();
        mScrollView.ResetPosition();
    }

    void OnClickDeny(GameObject go)
    {
        // This relies on the clicked button being a direct child of the row. long.Parse would
        // throw on a name that is not numeric.
        long friendId = long.Parse(go.transform.parent.name);
        var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == friendId);
        // If the requester has stopped being a friend, the view closes instead of sending a
        // reject.
        if (friend == null)
        {
            AlertBox.Show("该玩家现在不是你的好友");
            ViewManager.Ins.Destroy<UIFriendshipAccept>();
            return;
        }
        MessageBoxShort.Show(string.Format("是否确定拒绝与[d8ce1a]{0}[-]结为同盟？", friend.Name),
            () =>
            {
                // The request is sent only from the confirm callback. Cancelling the dialog sends
                // nothing.
                Singleton<FriendShipMgr>.Instance.QuestProposalReject(friendId);
            });
    }
    void OnClickAccept(GameObject go)
    {
        long friendId = long.Parse(go.transform.parent.name);
        var friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == friendId);
        if (friend == null)
        {
            AlertBox.Show("该玩家现在不是你的好友");
            ViewManager.Ins.Destroy<UIFriendshipAccept>();
            return;
        }
        MessageBoxShort.Show(string.Format("是否确定与[d8ce1a]{0}[-]结为同盟？", friend.Name),
            () =>
            {
                Singleton<FriendShipMgr>.Instance.QuestProposalAgree(friendId);
            });
    }
    void OnRejectNotify()
    {
        // The view closes itself, then rebuilds the hall so the handled request no longer shows.
        ViewManager.Ins.Destroy<UIFriendshipAccept>();
        ViewManager.Ins.GetView<UIFriendshipHall>().ShowData();
    }
    void OnAcceptNotify()
    {
        ViewManager.Ins.Destroy<UIFriendshipAccept>();
        ViewManager.Ins.GetView<UIFriendshipHall>().ShowData();
    }

    void ClearItems()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform obj in mGridItems.transform)
        {
            if (obj.gameObject.activeSelf)
                list.Add(obj);
        }
        foreach (Transform obj in list)
        {
            DestroyImmediate(obj.gameObject);
        }
    }
}
