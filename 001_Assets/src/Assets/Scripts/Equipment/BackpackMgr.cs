/*
 * Client-side inventory kept in step with the server. BackpackMgr.Items maps goods config ids to
 * counts. Init must run before server messages arrive; it registers handlers that create, update
 * and remove entries and forward use, sell and synthesis replies to events. The request methods
 * only send network messages, so Items changes only when the server's replies are handled. Static
 * helpers sort item and equipment lists and show star rows.
 */
using System.Collections.Generic;
using cfg;
using GameServer.Proto.Protocol;
using Assets.Scripts.NetMsg.Online;
using UnityEngine;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Equipment
{
    /// <summary>
    /// 背包物品：配置ID、数量
    /// </summary>
    public class ItemBase
    {
        public int CfgId;
        public int Count;

        /// <summary>
        /// Count defaults to zero.
        /// </summary>
        public ItemBase(int cfgId) : this(cfgId, 0) { }

        public ItemBase(int cfgId, int count)
        {
            CfgId = cfgId;
            Count = count;
        }

        /// <summary>
        /// Looked up on every access. Quality and TypeMain fall back to 0 when the config is
        /// missing.
        /// </summary>
        public GoodsCfg Cfg { get { return CfgGenericity<GoodsCfg>.Get(CfgId); } }
        public int Quality { get { return Cfg == null ? 0 : Cfg.Quality; } }
        public int TypeMain { get { return Cfg == null ? 0 : Cfg.MainType; } }
    }

    /// <summary>
    /// 背包管理器：物品数量、使用、出售、合成
    /// </summary>
    public class BackpackMgr : Singleton<BackpackMgr>
    {
        /// <summary>
        /// Keyed by goods config id; each value's CfgId equals its key.
        /// </summary>
        public Dictionary<int, ItemBase> Items = new Dictionary<int, ItemBase>();

        public event ObjectDelegate OnGoodSyntheticEvens;
        public event ObjectDelegate OnCraftRespondEvens;
        public event ObjectDelegate OnUseGoodsRespondEvens;
        public event ObjectDelegate OnSellGoodsRespondEvens;

        public void Init()
        {
            // Handlers are added with +=, so a second Init call would register every handler
            // again.
            MsgEx<SCreateGood>.handler += OnSCreateGood;
            MsgEx<SUpdateGoodCount>.handler += OnSUpdateGoodCount;
            // Removing an absent id does nothing.
            MsgEx<SRemoveGood>.handler += msg => Items.Remove(msg.GoodID);
            MsgEx<SUseGood>.handler += msg => { if (OnUseGoodsRespondEvens != null) OnUseGoodsRespondEvens(msg); };
            MsgEx<SSellGood>.handler += msg => { if (OnSellGoodsRespondEvens != null) OnSellGoodsRespondEvens(msg); };
            MsgEx<SGoodSynthetic>.handler += OnSGoodSynthetic;
        }

        public void OnSCreateGood(SCreateGood msg)
        {
            if (msg == null || msg.Items == null) return;
            foreach (var kv in msg.Items)
                Items[kv.Key] = new ItemBase(kv.Key, kv.Value);
        }

        void OnSUpdateGoodCount(SUpdateGoodCount msg)
        {
            // Zero or negative counts remove the entry. Other counts store a new ItemBase, so
            // references held to the old object keep the old count.
            if (msg.Count <= 0)
                Items.Remove(msg.GoodID);
            else
                Items[msg.GoodID] = new ItemBase(msg.GoodID, msg.Count);
        }

        void OnSGoodSynthetic(SGoodSynthetic msg)
        {
            // The same reply goes to both events, synthesis listeners first.
            if (OnGoodSyntheticEvens != null) OnGoodSyntheticEvens(msg);
            if (OnCraftRespondEvens != null) OnCraftRespondEvens(msg);
        }

        public void UseGood(int cfgId, int count)
        {
            var m = new NetMsg.Backpack.CUseGood();
            m.SetData(new CUseGood { GoodID = cfgId, Count = count });
            // Items is not changed here; the server's update messages adjust it.
            OnlineMgr.Ins.Send(m);
        }

        public void SellGood(int cfgId, int count)
        {
            var m = new NetMsg.Backpack.CSellGood();
            m.SetData(new CSellGood { GoodID = cfgId, Count = count });
            OnlineMgr.Ins.Send(m);
        }

        //合成：DNA召唤武将、碎片合成
        public void GoodSynthetic(int cfgId, int count)
        {
            var m = new NetMsg.Equipment.CGoodSynthetic();
            m.SetData(new CGoodSynthetic { GoodID = cfgId, Count = count });
            OnlineMgr.Ins.Send(m);
        }

        //品质高的在前，同品质按配置ID
        public static void SortList(List<ItemBase> list)
        {
            // Higher quality first, ties by ascending id. Example: quality 5 sorts before 3; at
            // equal quality, id 1001 sorts before 1002.
            list.Sort((a, b) => a.Quality != b.Quality ? b.Quality.CompareTo(a.Quality) : a.CfgId.CompareTo(b.CfgId));
        }

        public static void SortList(List<Equipment> list)
        {
            // Same ordering rule for equipment.
            list.Sort((a, b) => a.Quality != b.Quality ? b.Quality.CompareTo(a.Quality) : a.CfgId.CompareTo(b.CfgId));
        }

        public static void ShowHeroStars(int starLevel, GameObject starsGrid)
        {
            if (starsGrid == null) return;
            for (int i = 0; i < starsGrid.transform.childCount; i++)
                starsGrid.transform.GetChild(i).gameObject.SetActive(i < starLevel);
            var grid = starsGrid.GetComponent<UIGrid>();
            // Re-lays the grid after the visibility changes.
            if (grid != null) grid.Reposition();
        }
    }
}
