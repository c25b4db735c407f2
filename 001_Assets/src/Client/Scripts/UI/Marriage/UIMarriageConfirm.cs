/*
 * Runs the dialog that confirms a marriage proposal to one friend. onShow takes the friend id and
 * ShowData fills in the ring count and the friend's name. The OK button sends QuestProposal only
 * after three checks pass: the ring count is enough, the friend is still in FriendMgr, and the
 * friend is unmarried. Sending does not close the dialog. It closes when MarriageMgr raises
 * ActionProposalNotify, which also closes the mate-selection view and refreshes an open
 * UIMarriageHall. That subscription is made in Awake and removed in onDestroy.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.Friend;
using Assets.Scripts.MarriageMgr;
using GameServer.Proto.Protocol.Friends;
using GameServer.Proto.Public;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;

public class UIMarriageConfirm : View
{
    /// <summary>
    /// Friend id taken from the show parameter; ShowData and OnClickOk each look it up again in
    /// FriendMgr.AllFriends.
    /// </summary>
    long mFriendId;

    /// <summary>
    /// Awake fixes this at 1, so OnClickOk proceeds only when GetDiamondRingNum returns 1 or more;
    /// ShowData displays the same value.
    /// </summary>
    int mNeedDiamondRingNum;
    public UIMarriageConfirm()
    {
     
    }

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
        mNeedDiamondRingNum = 1;
    }

    void AddDelegate()
    {
        // Paired with RemoveDelegate in onDestroy so the singleton stops calling back into this
        // view once it is destroyed.
        Singleton<MarriageMgr>.Instance.ActionProposalNotify += OnProposalNotify;
    }

    void RemoveDelegate()
    {
        Singleton<MarriageMgr>.Instance.ActionProposalNotify -= OnProposalNotify;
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
        ViewManager.Ins.Destroy<UIMarriageConfirm>();
    }

    void OnClickOk(GameObject go)
    {
        int num = Singleton<MarriageMgr>.Instance.GetDiamondRingNum();
        if (num < mNeedDiamondRingNum)
        {
            // The callback opens the shop, tagged with this panel as its source, then closes both
            // this dialog and the mate-selection view.
            MessageBoxShort.Show("没有结婚钻戒，是否前往商城购买？", delegate ()
            {
                UIShop.InParam param = new UIShop.InParam();
                param.fromWhich = FromWhichPanel.UIMarriageConfirm;
                param.shopType = EnumShopType.NormalGoodsBuy;
                Assets.Scripts.UI.ViewManager.Ins.ShowView<UIShop>(LAYER_WAITTING, param);
                Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageConfirm>();
                Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageSelectMate>();
            });
            return;
        }

        // The friend is fetched again here rather than kept from ShowData; FirstOrDefault yields
        // null instead of throwing when the friend has left the list.
        SFriend friend = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == mFriendId);
        if(friend == null)
        {
            AlertBox.Show("对方已不是你的好友", 54, 54, 54, 255);
            return;
        }
        if(friend.MarriageUserID != 0)
        {
           AlertBox.Show("对方已经完婚，无法再向其发送结婚请求", 54, 54, 54, 255);
           return;
        }
        // The dialog stays open after this call; OnProposalNotify closes it.
        Singleton<MarriageMgr>.Instance.QuestProposal(mFriendId);
    }

    void OnProposalNotify()
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageConfirm>();
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageSelectMate>();
        UIMarriageHall view = Assets.Scripts.UI.ViewManager.Ins.GetView<UIMarriageHall>();
        if (view != null)
        {
            view.ShowData();
        }
    }

    void OnClickClose(GameObject go)
    {
         Assets.Scripts.UI.ViewManager.Ins.Destroy<UIMarriageConfirm>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // Unboxing needs a boxed long, so a null or differently typed param throws here.
        mFriendId = (long)param;
        ShowData();
    }

    void ShowData()
    {
        transform.Find("ZuanShi/txt_ZuanJieShuLiang").GetComponent<UILabel>().text = mNeedDiamondRingNum.ToString();
        // Single requires exactly one friend with this id and throws if there are none or several.
        SFriend friend = Singleton<FriendMgr>.Instance.AllFriends.Single(s => s.Id == mFriendId);
        transform.Find("txt_Tip").GetComponent<UILabel>().text = string.Format("是否确定向玩家[d8ce1a]{0}[-]求婚？",friend.Name);
    }
}
