/*
 * Confirmation dialog for divorcing the friend whose id arrives as the show parameter. onShow
 * stores the id and fills the tip and offline-time labels. The OK button asks MarriageMgr for the
 * divorce, or offers the trade shop when Yuanbao is below the configured divorce cost. A divorce
 * notification from MarriageMgr, subscribed in Awake and removed in onDestroy, closes this dialog
 * and UIMarriageAccept and refreshes the marriage hall if it is open.
 */
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Friends;
using GameServer.Proto.Public;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMarriageLeaveConfirm : View
{
    /// <summary>
    /// Set in onShow, then looked up by ShowData in FriendMgr's friend list.
    /// </summary>
    private long mFriendId;

    public UIMarriageLeaveConfirm()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        this.FindObjs();
        this.AddDelegate();
        base.gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
        Singleton<Assets.Scripts.MarriageMgr.MarriageMgr>.Instance.ActionDivorceNofity += new Action(this.OnDivorceNotify);
    }

    private void RemoveDelegate()
    {
        // A new delegate still removes the earlier subscription, because delegates compare equal
        // by target and method.
        Singleton<Assets.Scripts.MarriageMgr.MarriageMgr>.Instance.ActionDivorceNofity -= new Action(this.OnDivorceNotify);
    }

    protected override void onDestroy()
    {
        this.RemoveDelegate();
    }

    private void FindObjs()
    {
        // All three buttons are bound by plain assignment, so each keeps a single handler.
        UIEventListener.Get(((Component)base.transform.Find("bkan")).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
        UIEventListener.Get(((Component)base.transform.Find("btn_sure")).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickOk);
        UIEventListener.Get(((Component)base.transform.Find("btn_cancel")).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickCancel);
    }

    private void OnClickCancel(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageLeaveConfirm>();
    }

    private void OnClickOk(GameObject go)
    {
        // When Yuanbao is below the cost, the message box callback opens the trade shop and closes
        // both marriage dialogs. Otherwise the divorce request goes straight to MarriageMgr.
        if (Singleton<Assets.Scripts.Role.RoleMgr>.Instance.Yuanbao < cfg.Consts.MarriageDivorceCost)
            Assets.Scripts.MsgAlert.MessageBoxShort.Show("钻石不足，是否购买？", (VoidDelegate) (() =>
        {
            UIShop.InParam inParam = new UIShop.InParam();
            inParam.fromWhich = FromWhichPanel.UIMarriageLevelConfirm;
            inParam.shopType = EnumShopType.spdsTrade;
            ViewManager.Ins.ShowView<UIShop>(View.LAYER_WAITTING, (object) inParam, false);
            ViewManager.Ins.Destroy<UIMarriageLeaveConfirm>();
            ViewManager.Ins.Destroy<UIMarriageAccept>();
        }), true, (VoidDelegate) null);
        else
            Singleton<Assets.Scripts.MarriageMgr.MarriageMgr>.Instance.QuestDivorce();
    }

    private void OnDivorceNotify()
    {
        ViewManager.Ins.Destroy<UIMarriageLeaveConfirm>();
        ViewManager.Ins.Destroy<UIMarriageAccept>();
        UIMarriageHall view = ViewManager.Ins.GetView<UIMarriageHall>();
        // Refreshes the hall only when that view currently exists.
        if (!((UnityEngine.Object) view != (UnityEngine.Object) null))
            return;
        view.ShowData();
    }

    private void OnClickClose(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageLeaveConfirm>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // param must be a boxed long, and any other type makes this unboxing cast throw.
        this.mFriendId = (long) param;
        this.ShowData();
    }

    private void ShowData()
    {
        int num = 1;
        ((Component) base.transform.Find("ZuanShi/txt_ZuanJieShuLiang")).GetComponent<UILabel>().text = num.ToString();
        // Single throws unless exactly one friend in AllFriends has this id.
        SFriend sfriend = Enumerable.Single<SFriend>((IEnumerable<SFriend>) Singleton<Assets.Scripts.Friend.FriendMgr>.Instance.AllFriends, (Func<SFriend, bool>) (s => s.Id == this.mFriendId));
        ((Component) base.transform.Find("txt_tip")).GetComponent<UILabel>().text = string.Format("是否确定与玩家[d8ce1a]{0}[-]离婚，\n离婚后24小时不可再结婚？", (object) sfriend.Name);
        // A LogoutTime of 0 is shown as 0 hours offline.
        if (sfriend.LogoutTime == 0L)
        {
            ((Component) base.transform.Find("txt_offlineTime")).GetComponent<UILabel>().text = string.Format("(对方已离线时间：{0}小时)", (object) 0);
        }
        else
        {
            // LogoutTime is read as DateTime ticks and the hours are truncated, so someone offline
            // for 90 minutes shows 1 hour.
            TimeSpan timeSpan = DateTime.Now - new DateTime(sfriend.LogoutTime);
            int hours = (int) timeSpan.TotalHours;
            ((Component) base.transform.Find("txt_offlineTime")).GetComponent<UILabel>().text = string.Format("(对方已离线时间：{0}小时)", (object) hours);
        }
    }
}
