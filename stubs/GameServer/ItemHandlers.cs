// Stand-in game server, jobs D7-D8 (equipment, backpack): use and sell goods. Replies are built from the request and the player's state.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Backpack;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void RegisterItem()
        {
            Seeders.Add(p => p.Items[9003] = 3);
            // 使用物品：扣数量，得掉落表中与物品同 id 的一行（每用一次一份）
            On(new CUseGood(), (c, m) =>
            {
                int have;
                c.Player.Items.TryGetValue(m.GoodID, out have);
                string[] drop = Csv("DropCfg").FirstOrDefault(d => d[0] == m.GoodID.ToString());
                P.SUseGood r = new P.SUseGood { GoodID = m.GoodID };
                if (drop != null && m.Count > 0 && have >= m.Count)
                {
                    GoodCount(c, m.GoodID, have - m.Count);
                    foreach (P.AwardItem a in Awards(drop[1]))
                    {
                        Give(c, a.AwardType, a.CfgId, a.AwardNum * m.Count);
                        r.lstGetGood.Add(new P.GoodDes { GoodType = a.AwardType == EnumRewardType.HuoBi ? EnumGoodTypeMain.GoodsMoney : EnumGoodTypeMain.common, ID = a.CfgId, Count = a.AwardNum * m.Count });
                    }
                }
                c.Send(new SUseGood { Data = r });
            });
            // 出售物品：得 售价×数量 的货币（物品表的货币类型）
            On(new CSellGood(), (c, m) =>
            {
                int have;
                c.Player.Items.TryGetValue(m.GoodID, out have);
                string[] good;
                if (!CsvById("GoodsCfg").TryGetValue(m.GoodID, out good) || m.Count <= 0 || have < m.Count) return;
                int gain = int.Parse(good[8]) * m.Count, type = int.Parse(good[12]);
                GoodCount(c, m.GoodID, have - m.Count);
                ShopPay(c, (RolePropertysType)type, -gain);
                c.Send(new SSellGood { Data = { GoodID = m.GoodID, Count = gain, CurrencyType = type } });
            });
        }
    }
}
