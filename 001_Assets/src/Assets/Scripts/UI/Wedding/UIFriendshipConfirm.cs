/*
 * Runs the confirmation dialog for sending an alliance request to one friend, whose id arrives as
 * the show parameter. Awake registers the view, wires its three buttons and subscribes to the
 * manager's proposal notification, and onDestroy unsubscribes. Pressing OK checks the ring count,
 * then checks that the friend is still listed and has no ally, and only then asks the manager to
 * send the request. When the notification fires, this dialog and the mate selector are destroyed
 * and an open hall is redrawn.
 */
using UnityEngine;
using System.Linq;

public class UIFriendshipConfirm : Assets.Scripts.UI.View
{
	protected override void Awake ()
	{
        base.Awake();
		Assets.Scripts.UI.ViewManager.GetInstance ().addView (this);

		FindObjs ();
		AddDelegate ();

        gameObject.AddComponent<UIMask>();

        // A fixed requirement of one ring per request; ShowData displays it and OnClickOk compares
        // the owned count against it.
        mNeedDiamondRingNum = 1;
	}

    void AddDelegate()
    {
        Assets.Scripts.FriendShipMgr.FriendShipMgr.Instance.ActionProposalNotify += OnProposalNotify;
    }

    void RemoveDelegate()
    {
        Assets.Scripts.FriendShipMgr.FriendShipMgr.Instance.ActionProposalNotify -= OnProposalNotify;
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {
        UIEventListener.Get(transform.Find("bkan").gameObject).onClick = OnClickClose;
        UIEventListener.Get(transform.Find("btn_sure").gameObject).onClick = OnClickOk;
        UIEventListener.Get(transform.Find("btn_cancel").gameObject).onClick = OnClickCancel;
    }

    void OnClickCancel(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipConfirm>();
    }

    void OnClickOk(GameObject go)
    {
        // 结盟
        int ringNum = Assets.Scripts.FriendShipMgr.FriendShipMgr.Instance.GetDiamondRingNum();
        // With zero rings owned, 0 < 1, so the player is offered the common shop instead of the
        // request being sent.
        if (ringNum < mNeedDiamondRingNum)
        {
            Assets.Scripts.MsgAlert.MessageBoxShort.Show ("没有同盟誓约书，是否前往商城购买？", ()=> {
                UIShop.InParam shop_data = new UIShop.InParam ();
                shop_data.fromWhich = FromWhichPanel.UIFriendshipConfirm;
                shop_data.shopType = GameServer.Proto.Public.EnumShopType.Common;
                Assets.Scripts.UI.ViewManager.Ins.ShowView<UIShop> (LAYER_WAITTING, shop_data);
                // Both this dialog and the mate selector are destroyed once the shop is opened
                // from the prompt.
                Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipConfirm> ();
                Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipSelectMate> ();
            }, true, null);
            return;
        }

        GameServer.Proto.Protocol.Friends.SFriend mate = Assets.Scripts.Friend.FriendMgr.Instance.AllFriends
            .FirstOrDefault((s) => s.Id == mFriendId);
        if(mate == null)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("对方已不是你的好友", 54, 54, 54, 255);
            return;
        }
        // A non-zero FriendShipUserID means the friend already has an ally, so no request is sent.
        if(mate.FriendShipUserID != 0)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show ("对方已经结盟，无法再向其发送结盟请求", 54, 54, 54, 255);
            return;
        }

        Assets.Scripts.FriendShipMgr.FriendShipMgr.Instance.QuestProposal(mFriendId);
    }

    void OnProposalNotify()
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipConfirm> ();
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipSelectMate> ();

        UIFriendshipHall view = Assets.Scripts.UI.ViewManager.Ins.GetView<UIFriendshipHall>();
        if(view != null)
            view.ShowData();
    }

    void OnClickClose(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipConfirm> ();
    }

    long mFriendId;
    int mNeedDiamondRingNum;//需要钻戒数目
    protected override void onShow (object param = null, System.Type childView = null)
    {
        // param must be a boxed long; null or any other boxed type makes this unboxing cast throw.
        mFriendId = (long)param;

        ShowData();
    }

    void ShowData()
    {
        transform.Find("ZuanShi/txt_ZuanJieShuLiang").GetComponent<UILabel>().text = mNeedDiamondRingNum.ToString();

        // Single needs exactly one friend with this id and throws otherwise, unlike the
        // FirstOrDefault lookup in OnClickOk.
        GameServer.Proto.Protocol.Friends.SFriend mate = Assets.Scripts.Friend.FriendMgr.Instance.AllFriends.Single((s)=>s.Id == mFriendId);
        transform.Find("txt_Tip").GetComponent<UILabel>().text = string.Format("是否确定向玩家[d8ce1a]{0}[-]结盟？", mate.Name);
    }
}
