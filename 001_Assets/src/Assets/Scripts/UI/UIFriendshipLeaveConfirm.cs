/*
 * Asks the player to confirm ending an alliance with one friend, then sends the divorce request.
 * The panel shows the diamond cost and how long that friend has been offline. The friend id
 * arrives as the onShow parameter and is stored before ShowData reads the friend list. On confirm,
 * a player with too few diamonds is offered the diamond shop; otherwise FriendShipMgr.QuestDivorce
 * is called. The panel stays open until FriendShipMgr raises its divorce notification, which
 * closes this panel and UIFriendshipAccept and refreshes an open UIFriendshipHall.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Friend;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;

public class UIFriendshipLeaveConfirm : View
{
    #region private variables
    /// <summary>
    /// Set only by onShow, and ShowData needs it to find the friend, so onShow has to run before
    /// ShowData.
    /// </summary>
    private long mFriendId;
    #endregion

    #region unity function
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        // The subscription made here is undone in onDestroy through RemoveDelegate, so a destroyed
        // panel is not called back.
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
        Singleton<FriendShipMgr>.Instance.ActionDivorceNofity += OnDivorceNotify;
    }
    private void RemoveDelegate()
    {
        Singleton<FriendShipMgr>.Instance.ActionDivorceNofity -= OnDivorceNotify;
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    #endregion

    #region UI event
    private void FindObjs()
    {
        UIEventListener.Get(transform.Find("bkan").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("btn_sure").gameObject).onClick = OnClickOk;
        UIEventListener.Get(transform.Find("btn_cancel").gameObject).onClick = OnClickCancel;
    }
    private void OnClickCancel(GameObject go)
    {
        ViewManager.Ins.Destroy<UIFriendshipLeaveConfirm>();
    }
    private void OnClickOk(GameObject go)
    {
        // Compares against the same configured cost that ShowData displays, so the check and the
        // shown price agree.
        if (Singleton<RoleMgr>.Instance.Yuanbao < cfg.Consts.FriendShipDivorceCost)
        {
            MessageBoxShort.Show("钻石不足，是否购买？", () => { 
                var inParam = new UIShop.InParam();
                inParam.fromWhich = FromWhichPanel.UIFriendshipLevelConfirm;
                inParam.shopType = GameServer.Proto.Public.EnumShopType.ShopDiamond;
                ViewManager.Ins.ShowView<UIShop>(LAYER_WAITTING, inParam);
                // Both this confirm and UIFriendshipAccept are closed once the shop opens, so the
                // player has to reopen the flow after buying.
                ViewManager.Ins.Destroy<UIFriendshipLeaveConfirm>();
                ViewManager.Ins.Destroy<UIFriendshipAccept>();
            });
            return;
        }
        // Nothing in the UI changes here; the panel closes only when OnDivorceNotify fires.
        Singleton<FriendShipMgr>.Instance.QuestDivorce();
    }
    #endregion

    #region notify
    private void OnDivorceNotify()
    {
        ViewManager.Ins.Destroy<UIFriendshipLeaveConfirm>();
        ViewManager.Ins.Destroy<UIFriendshipAccept>();
        var ui = ViewManager.Ins.GetView<UIFriendshipHall>();
        // The hall may not be open, so the refresh is skipped when GetView returns null.
        if (ui != null)
        {
            ui.ShowData();
        }
    }
    #endregion
    #region ui event
    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIFriendshipLeaveConfirm>();
    }
    #endregion
    #region interface
    protected override void onShow(object param = null, System.Type childView = null)
    {
        // Unboxing needs a boxed long; passing an int here throws InvalidCastException.
        mFriendId = (long)param;
        ShowData();
    }
    #endregion

    private void ShowData()
    {
        var needZuanshi = cfg.Consts.FriendShipDivorceCost;
        transform.Find("ZuanShi/txt_ZuanJieShuLiang").GetComponent<UILabel>().text = needZuanshi.ToString();

        // Single throws if the id is not in AllFriends or appears more than once, so the caller
        // must pass the id of a current friend.
        var friend = Singleton<FriendMgr>.Instance.AllFriends.Single(s => s.Id == mFriendId);
        transform.Find("txt_tip").GetComponent<UILabel>().text = string.Format("是否确定与玩家[d8ce1a]{0}[-]弃盟，\n弃盟后24小时不可再结盟？", friend.Name);
        // A LogoutTime of 0 is shown as 0 hours rather than being converted.
        if (friend.LogoutTime == 0)
        {
            transform.Find("txt_offlineTime").GetComponent<UILabel>().text = string.Format("(对方已离线时间：{0}小时)", 0);
        }
        else
        {
            // LogoutTime is read as DateTime ticks and compared with local Now. The int cast
            // truncates TotalHours, so 1 day and 5.9 hours shows as 29.
            var time = new System.DateTime(friend.LogoutTime);
            var deltaTime = System.DateTime.Now - time;
            var hour = (int)deltaTime.TotalHours;
            transform.Find("txt_offlineTime").GetComponent<UILabel>().text = string.Format("(对方已离线时间：{0}小时)", hour);
        }
    }
}
