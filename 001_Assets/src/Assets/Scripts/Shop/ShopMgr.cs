/*
 * A singleton that sends shop purchase and HuiZhang exchange requests to the server and re-raises
 * the server's replies as events. Init subscribes to the MsgEx handlers and Release unsubscribes,
 * so the two should be called in pairs. PurchaseItemCfgId is written by the confirmation box. When
 * an SPurchase reply reports success, that id is passed to the statistics recorder.
 */
using System;
using GameServer.Proto.Protocol.Shop;
using GameServer.Proto.Protocol.JJC;

namespace Assets.Scripts.Shop
{
    public class ShopMgr : Singleton<ShopMgr>
    {
        /// <summary>
        /// Note:system can not to buy YuanBao
        /// </summary>
        public bool OpenToBuyYuanBao = false;
        // 购买物品的Cfg
        public int PurchaseItemCfgId = 0;
        
        public event Action<SPurchase> SPurchaseEvent;
        public event Action<SHuiZhangPurchase> OnSHuiZhangPurchase;

        /// <summary>
        /// Calling Init twice without a Release between them registers each handler twice, and
        /// every reply is then raised twice.
        /// </summary>
        public void Init()
        {
            OpenToBuyYuanBao = false;
            PurchaseItemCfgId = 0;
            MsgEx<SPurchase>.handler += OnSPurchase;
            MsgEx<SHuiZhangPurchase>.handler += OnSHuiZhangPurchaserecv;

        }

        private void OnSPurchase(SPurchase msg)
        {
            if (SPurchaseEvent != null)
            {
                SPurchaseEvent(msg);
            }
            // Statistics use the id stored locally, not data from the reply. If the confirmation
            // box was cancelled, that id is 0.
            if (msg.Result)
            {
                Statistics.GlobalStatisticsMgr.Instance.GetStatistics().PurchaseStatistics(PurchaseItemCfgId);
            }
        }
        void OnSHuiZhangPurchaserecv(SHuiZhangPurchase msg)
        {
            if (OnSHuiZhangPurchase != null)
            {
                OnSHuiZhangPurchase(msg);
            }
        }

        /// <summary>
        /// The request returns nothing here; the outcome arrives later through OnSPurchase and
        /// SPurchaseEvent.
        /// </summary>
        public void Purchase(int id)
        {
            NetMsg.Shop.CPurchase msg = new NetMsg.Shop.CPurchase();
            GameServer.Proto.Protocol.Shop.CPurchase data = new GameServer.Proto.Protocol.Shop.CPurchase()
            {
                ShopId = id
            };

            msg.SetData(data);
            NetMsg.Online.OnlineMgr.Ins.Send(msg, true);
        }


        public void HuiZhangExchange(int id)
        {
            NetMsg.JJc.CHuiZhangPurchase msg = new NetMsg.JJc.CHuiZhangPurchase();
            GameServer.Proto.Protocol.JJC.CHuiZhangPurchase data = new GameServer.Proto.Protocol.JJC.CHuiZhangPurchase()
            {
                Id = id
            };
            msg.SetData(data);
            NetMsg.Online.OnlineMgr.Ins.Send(msg, true);
        }


        /// <summary>
        /// OpenToBuyYuanBao is left unchanged here; only Init resets it.
        /// </summary>
        public void Release()
        {
            PurchaseItemCfgId = 0;
            MsgEx<SPurchase>.handler -= OnSPurchase;
            MsgEx<SHuiZhangPurchase>.handler -= OnSHuiZhangPurchaserecv;
        }
    }
}
