/*
 * Panel with four fixed gift slots, ZJEnAiDian1 to ZJEnAiDian4, each matched to the MarriageGift
 * config whose CfgId equals the slot number. ShowData fills each slot's name, description,
 * love-point gain and price. A send button either opens the trade shop when diamonds are short or
 * asks MarriageMgr to send that gift. The send-gift notification, subscribed in Awake and removed
 * in onDestroy, closes the panel and refreshes UIMarriageHall.
 */
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.MsgAlert;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMarriageSendGift : View
{
    private const int itemNum = 4;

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
        Singleton<MarriageMgr>.Instance.ActionSendGiftNotify += new System.Action(this.OnNotifyPresent);
    }

    private void RemoveDelegate()
    {
        Singleton<MarriageMgr>.Instance.ActionSendGiftNotify -= new System.Action(this.OnNotifyPresent);
    }

    protected override void onDestroy()
    {
        this.RemoveDelegate();
    }

    private void FindObjs()
    {
        // All four send buttons share OnClickSend, which tells the slots apart by the button
        // parent's name.
        for (int index = 0; index < 4; ++index)
            UIEventListener.Get(((Component) base.transform.Find(string.Format("ZJEnAiDian{0}/btn_ZengSongM", (object) (index + 1)))).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickSend);
        UIEventListener.Get(((Component) base.transform.Find("btn_Close")).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIMarriageSendGift>();
    }

    private void OnClickSend(GameObject go)
    {
        string name = ((Object) go.transform.parent).name;
        // The gift id is the last character of the slot name, so ZJEnAiDian3 gives 3. This works
        // only while slot numbers stay single digits.
        int id = int.Parse(name.Substring(name.Length - 1, 1));
        // Single throws unless exactly one MarriageGift config has this CfgId.
        cfg.MarriageGift marriageGift = Enumerable.Single<cfg.MarriageGift>((IEnumerable<cfg.MarriageGift>) cfg.CfgGenericity<cfg.MarriageGift>.AllList, (System.Func<cfg.MarriageGift, bool>) (s => s.CfgId == id));
        // When Yuanbao is below the price, the message box callback opens the trade shop and
        // leaves this panel open. Otherwise MarriageMgr sends the gift with this id.
        if (Singleton<RoleMgr>.Instance.Yuanbao < marriageGift.BuyPrice)
            MessageBoxShort.Show("钻石不足，是否购买？", (VoidDelegate) (() =>
        {
            UIShop.InParam inParam = new UIShop.InParam();
            inParam.fromWhich = FromWhichPanel.UIMarriageLevelConfirm;
            inParam.shopType = EnumShopType.spdsTrade;
            ViewManager.Ins.ShowView<UIShop>(View.LAYER_WAITTING, (object) inParam, false);
        }), true, (VoidDelegate) null);
        else
            Singleton<MarriageMgr>.Instance.QuestSendGift(id);
    }

    /// <summary>
    /// Runs when MarriageMgr reports a sent gift. It closes the panel and refreshes the hall's
    /// data.
    /// </summary>
    private void OnNotifyPresent()
    {
        ViewManager.Ins.Destroy<UIMarriageSendGift>();
        ViewManager.Ins.GetView<UIMarriageHall>().ShowData();
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        this.ShowData();
    }

    private void ShowData()
    {
        for (int index = 0; index < 4; ++index)
        {
            Transform transform = this.transform.Find(string.Format("ZJEnAiDian{0}", (object) (index + 1)));
            // Slot index 0 maps to CfgId 1. FirstOrDefault runs immediately, so the lambda sees
            // this iteration's index.
            cfg.MarriageGift marriageGift = Enumerable.FirstOrDefault<cfg.MarriageGift>((IEnumerable<cfg.MarriageGift>) cfg.CfgGenericity<cfg.MarriageGift>.AllList, (System.Func<cfg.MarriageGift, bool>) (s => s.CfgId == index + 1));
            // A slot with no matching config keeps whatever text its labels already hold. A
            // BuyPrice of 0 is labelled free instead of showing a diamond price.
            if (!(marriageGift == null))
            {
                ((Component) transform.Find("txt_tip1")).GetComponent<UILabel>().text = string.Format("{0}---{1}", (object) marriageGift.GoodName, (object) marriageGift.GoodDes);
                ((Component) transform.Find("txt_tip2")).GetComponent<UILabel>().text = string.Format("双方恩爱度增加{0}点", (object) marriageGift.AddLovePoint);
                ((Component) transform.Find("btn_ZengSongM/txt_word")).GetComponent<UILabel>().text = string.Format("赠送({0})", marriageGift.BuyPrice == 0 ? (object) "免费" : (object) (marriageGift.BuyPrice.ToString() + "钻石"));
            }
        }
    }
}
