/*
 * Shows up to four gift slots from the FriendShipGift config and sends the chosen gift through
 * FriendShipMgr. Slot objects are named ZJEnAiDian1 to ZJEnAiDian4. The trailing digit of a slot's
 * name is the CfgId used both to fill its labels and to pick the gift on click. A click either
 * offers the diamond shop when the balance is below the price or calls QuestSendGift. The panel
 * closes and refreshes UIFriendshipHall only when the send-gift notification arrives.
 */
using System.Linq;
using Assets.Scripts.Friend;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Friends;
using UnityEngine;
using GameServer.Proto.Public;

public class UIFriendshipSendGift : View
{
    /// <summary>
    /// Number of slots in the layout; slot numbers and config ids run from 1 to this value.
    /// </summary>
    private const int itemNum = 4;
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
        Singleton<FriendShipMgr>.Instance.ActionSendGiftNotify += OnNotifyPresent;
    }
    private void RemoveDelegate()
    {
        Singleton<FriendShipMgr>.Instance.ActionSendGiftNotify -= OnNotifyPresent;
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    #endregion

    #region UI event
    private void FindObjs()
    {
        for (int k = 0; k < itemNum; ++k)
        {
            UIEventListener.Get(transform.Find(string.Format("ZJEnAiDian{0}/btn_ZengSongM", k + 1)).gameObject).onClick = OnClickSend;
        }

        UIEventListener.Get(transform.Find("btn_Close").gameObject).onClick = OnClickClose;
    }
    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIFriendshipSendGift>();
    }
    private void OnClickSend(GameObject go)
    {
        var sid = go.transform.parent.name;
        // Only the last character is read, so a parent named "ZJEnAiDian3" gives id 3. This works
        // because slot numbers stay single-digit.
        sid = sid.Substring(sid.Length - 1, 1);
        int id = int.Parse(sid);
        // Single throws when no config entry, or more than one, has this CfgId.
        var giftCfg = cfg.CfgGenericity<cfg.FriendShipGift>.AllList.Single(s => s.CfgId == id);
        if (Singleton<RoleMgr>.Instance.Yuanbao < giftCfg.BuyPrice)
        {
            // Unlike the leave-confirm flow, this panel stays open when the shop is shown.
            MessageBoxShort.Show("钻石不足，是否购买？", () => { 
                var inParam = new UIShop.InParam();
                inParam.fromWhich = FromWhichPanel.UIFriendshipSendGift;
                inParam.shopType = EnumShopType.ShopDiamond;
                ViewManager.Ins.ShowView<UIShop>(LAYER_WAITTING, inParam);
            });
            return;
        }
        Singleton<FriendShipMgr>.Instance.QuestSendGift(id);
    }
    #endregion

    #region notify

    private void OnNotifyPresent()
    {
        ViewManager.Ins.Destroy<UIFriendshipSendGift>();
        ViewManager.Ins.GetView<UIFriendshipHall>().ShowData();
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
        for (int k = 0; k < itemNum; ++k)
        {
            var t = transform.Find(string.Format("ZJEnAiDian{0}", k + 1));
            // A missing config entry leaves that slot's labels as they are laid out in the prefab.
            var item = cfg.CfgGenericity<cfg.FriendShipGift>.AllList.FirstOrDefault(s => s.CfgId == k + 1);
            if (item == null)
                continue;
            t.Find("txt_tip1").GetComponent<UILabel>().text = string.Format("{0}---{1}", item.GoodName, item.GoodDes);
            t.Find("txt_tip2").GetComponent<UILabel>().text = string.Format("双方情义点增加{0}点", item.AddLovePoint);
            // A price of 0 shows as free instead of as a diamond count.
            t.Find("btn_ZengSongM/txt_word").GetComponent<UILabel>().text = string.Format("赠送({0})", item.BuyPrice == 0 ? "免费" : item.BuyPrice + "钻石");
        }
    }
}
