using System.Collections.Generic;
using cfg;
using GameServer.Proto.Protocol;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Equipment
{
    /// <summary>
    /// 背包：物品配置ID → 物品
    /// </summary>
    public class BackpackMgr : Singleton<BackpackMgr>
    {
        public Dictionary<int, ItemBase> Items = new Dictionary<int, ItemBase>();

        public event ObjectDelegate OnGoodSyntheticEvens;
        public event ObjectDelegate OnSellGoodsRespondEvens;
        public event ObjectDelegate OnUseGoodsRespondEvens;
        public event ObjectDelegate OnCraftRespondEvens;

        public void Init()
        {
            Items.Clear();
        }

        /// <summary> 登录时下发的全部物品（也用于新增物品） </summary>
        public void OnSCreateGood(SCreateGood msg)
        {
            if (msg == null || msg.Items == null)
            {
                return;
            }
            foreach (KeyValuePair<int, int> kv in msg.Items)
            {
                ItemBase item;
                if (Items.TryGetValue(kv.Key, out item))
                {
                    item.Count += kv.Value;
                }
                else
                {
                    Items[kv.Key] = new ItemBase(kv.Key, kv.Value);
                }
            }
        }

        /// <summary> 品质高的在前，同品质按配置ID </summary>
        public static void SortList(List<ItemBase> list)
        {
            list.Sort((l, r) => l.Quality != r.Quality ? r.Quality.CompareTo(l.Quality) : l.CfgId.CompareTo(r.CfgId));
        }
    }

    /// <summary> 背包中的一种物品 </summary>
    public class ItemBase
    {
        public int CfgId;
        public int Count;

        public ItemBase(int cfgId, int count = 0)
        {
            CfgId = cfgId;
            Count = count;
        }

        public GoodsCfg Cfg
        {
            get { return CfgGenericity<GoodsCfg>.Get(CfgId); }
        }

        public int Quality
        {
            get { return Cfg != null ? Cfg.Quality : 0; }
        }

        public int TypeMain
        {
            get { return Cfg != null ? Cfg.MainType : 0; }
        }
    }
}
