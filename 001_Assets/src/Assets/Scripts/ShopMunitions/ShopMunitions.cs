/*
 * A singleton client-side cache for two kinds of shop stock: a munitions list (lstShopGoods) and
 * buy counts for common goods keyed by shop index (lstBuyLog). The request methods send messages.
 * Server replies arrive through the MsgEx handlers registered in Init, which update the cache and
 * raise the matching events, so Init must run before any reply is handled. A list reply replaces
 * the goods or the buy counts only when it carries entries. A munitions purchase marks its entry
 * by index instead of removing it, which keeps indices stable for GetSelItem.
 */
using System;
using System.Collections.Generic;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using Assets.Scripts.NetMsg.Online;


namespace Assets.Scripts.ShopMunitions
{
    public class ShopMunitions:Singleton<ShopMunitions>
    {
        /// <summary>
        /// 军需物资存放List
        /// </summary>
        private List<MsgGoodMunitions> lstShopGoods = new List<MsgGoodMunitions>();
        /// <summary>
        /// 普通物资存储Lsit
        /// </summary>
        public Dictionary<int, int> lstBuyLog = new Dictionary<int, int>();
        /// <summary>
        /// 军需物资列表刷新
        /// </summary>
        public Action actionShopGoodsListNotify;

        public static readonly int militaryGoodsNum = 1;

        /// <summary>
        /// 普通物资购买刷新事件
        /// </summary>
        public event Action<SShopCommonBuyGood> OnBuyGoodsNotify;
        /// <summary>
        /// 军需物资购买刷新事件
        /// </summary>
        public event Action<SBuyShopMunitionGood> OnBuyMilitaryGoodsNotify;

        /// <summary>
        /// 军需物资刷新次数
        /// </summary>
        public int costRefreeshCount { get; set; }
        /// <summary>
        /// 军需物资刷新时间
        /// </summary>
        public Int64 lastRefreeshTime { get; set; }

        /// <summary>
        /// 军需物资list
        /// </summary>
        public IEnumerable<MsgGoodMunitions> ShopListGoods
        {
            get
            {
                return lstShopGoods;
            }
        }




        public void Init()
        {

            // No matching removal appears in this class. Calling Init twice registers every
            // handler twice.
            MsgEx<SShopCommonBuyGood>.handler += OnBuyGood;
            MsgEx<SShopClearBuyLog>.handler += OnSShopClearBuyLog;
            MsgEx<SGetShopMunitionList>.handler += OnGetList;
            MsgEx<SBuyShopMunitionGood>.handler += OnBuyMunitionGood;
            MsgEx<SBuyOther>.handler += OnBuyOhter;
        }

        /// <summary>
        /// 请求购买普通道具
        /// </summary>
        /// <param name="shopIndex">物品编号</param>
        /// <param name="count">购买个数</param>
        public void BuyShopCommonGood(int shopIndex,int count)
        {
            NetMsg.Shop.CShopCommonBuyGood msg = new NetMsg.Shop.CShopCommonBuyGood();
            msg.SetData(new CShopCommonBuyGood()
            {
                ShopIndex = shopIndex,
                Count     = count
            });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 获取军需物品列表
        /// </summary>
        /// <param name="ShopType"></param>
        public void CGetShopMunitionList(int ShopType)
        {
            NetMsg.Shop.CGetShopMunitionList msg = new NetMsg.Shop.CGetShopMunitionList();
            msg.SetData(new GameServer.Proto.Protocol.CGetShopMunitionList()
            {
                ShopType = ShopType,
            });
            OnlineMgr.Ins.Send(msg, true);
        }

        /// <summary>
        /// 请求购买军需物品
        /// </summary>
        /// <param name="index"></param>
        public void CBuyShopMunitionGood(int index)
        {
            NetMsg.Shop.CBuyShopMunitionGood msg = new NetMsg.Shop.CBuyShopMunitionGood();
            msg.SetData(new GameServer.Proto.Protocol.CBuyShopMunitionGood()
            {
                Index = index,
            });
            OnlineMgr.Ins.Send(msg, true);
        }
        /// <summary>
        /// 军需物资刷新请求
        /// </summary>
        public void CRefreshShopMunition()
        {
            NetMsg.Shop.CRefreshShopMunition msg = new NetMsg.Shop.CRefreshShopMunition();
            msg.SetData(new GameServer.Proto.Protocol.CRefreshShopMunition()
            {
                bCost = false,
            });
            OnlineMgr.Ins.Send(msg, true);
        }


        /// <summary>
        /// SBuyOther replies are handled by OnBuyOhter, which shows an alert for the outcome.
        /// </summary>
        public void RequestBuyItem( EnumBuyOther eBuyType)
        {
            NetMsg.Shop.CBuyOther msg = new NetMsg.Shop.CBuyOther();
            msg.SetData(new GameServer.Proto.Protocol.CBuyOther()
            {
                 eType = eBuyType,
            });
            OnlineMgr.Ins.Send(msg, true);
        }

        #region 消息转换
        /// <summary>
        /// 购买成功通知普通商品
        /// </summary>
        /// <param name="msg"></param>
        public void OnBuyGood(SShopCommonBuyGood msg)
        {
            // A 0 placeholder is inserted for new keys and then overwritten with the server's
            // BuyLogCount. The stored value is therefore the server's total, not an increment: a
            // count of 3 is stored as 3 whatever was there before.
            if (!lstBuyLog.ContainsKey(msg.ShopIndex))
            {
                lstBuyLog.Add(msg.ShopIndex, 0);
            }
            lstBuyLog[msg.ShopIndex] = msg.BuyLogCount;

            if (OnBuyGoodsNotify != null)
            {
                OnBuyGoodsNotify(msg);
            }
        }
        /// <summary>
        /// 清空购买日志列表
        /// </summary>
        /// <param name="msg"></param>
        public void OnSShopClearBuyLog(SShopClearBuyLog msg)
        {
            // Clears every count without raising any event, so open views are not told about it.
            lstBuyLog.Clear();
        }
        /// <summary>
        /// 获取列表通知军需商品
        /// </summary>
        /// <param name="msg"></param>
        public void OnGetList(SGetShopMunitionList msg)
        {
            costRefreeshCount = msg.CostRefreeshCount;
            lastRefreeshTime = msg.CostRefreeshTime;

            // An empty lstGood keeps the previous goods, so a reply carrying only refresh data
            // does not wipe the list.
            if (msg.lstGood.Count != 0)
            {
                lstShopGoods.Clear();
                foreach (var item in msg.lstGood)
                {
                    lstShopGoods.Add(item);
                }
            }

            // Likewise, an empty mapBuyLog leaves the old counts in place; only OnSShopClearBuyLog
            // empties them.
            if (msg.mapBuyLog.Count != 0)
            {
                lstBuyLog.Clear();
                foreach (var item in msg.mapBuyLog)
                {
                    lstBuyLog.Add(item.Key, item.Value);
                }
            }
            // The notification fires after both collections are updated, even if neither one
            // changed.
            if (actionShopGoodsListNotify!=null)
            {
                actionShopGoodsListNotify();
            }
        }
        /// <summary>
        /// 购买成功通知军需商品
        /// </summary>
        /// <param name="msg"></param>
        public void OnBuyMunitionGood(SBuyShopMunitionGood msg)
        {
            // msg.Index is used as a direct list index; if the list has not been loaded, an index
            // past Count throws ArgumentOutOfRangeException.
            lstShopGoods[msg.Index].IsExist = false;
            if (OnBuyMilitaryGoodsNotify != null)
            {
                OnBuyMilitaryGoodsNotify(msg);
            }
        }

        private void OnBuyOhter(SBuyOther msg)
        {
            // On failure, a failure alert is shown and nothing else happens.
            if (!msg.bSuccess)
            {
                MsgAlert.AlertBox.Show("购买失败!", true);
                return;
            }
            string strType = string.Empty;
            // Each of the three known EnumBuyOther values maps to its own display word; any other
            // value gets a fallback word. The word is then formatted into the success alert.
            if (msg.eType == EnumBuyOther.BUY_OTHER_DIAMOND)
            {
                strType = "水晶";
            }
            else if (msg.eType == EnumBuyOther.BUY_OTHER_ENERGY)
            {
                strType = "能量";
            }
            else if (msg.eType == EnumBuyOther.BUY_OTHER_SWEEP)
            {
                strType = "扫荡符";
            }
            else
            { strType = "未知"; }

            MsgAlert.AlertBox.Show( string.Format("购买{0}成功！",strType), true);
        }

        #endregion

        /// <summary>
        /// Returns null for a negative index or one at or past Count: with 6 goods, index 5 returns
        /// the last entry and index 6 returns null.
        /// </summary>
        public MsgGoodMunitions GetSelItem(int indexSel)
        {
            if (indexSel >= 0 && lstShopGoods.Count > indexSel)
            {
                return lstShopGoods[indexSel];
            }
            else
            {
                return null;
            }
        }
    }
}
