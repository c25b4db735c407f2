// Stand-in game server: shops (common, munitions, currency), mine (factory), tech (JiYi), arena (JJC).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.NetMsg.JiYiSuo;
using Assets.Scripts.NetMsg.Role;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        void RegisterShop()
        {
            Seeders.Add(p => p[RolePropertysType.Hammer] = 100);
            On(new CJiYiData(), (c, m) => c.Send(new SJiYiData { Data = { TechLevels = c.Player.TechLevels } }));
            On(new CJiYiUpgrade(), (c, m) =>
            {
                EnumJiYiType type = (EnumJiYiType)(m.JiYiId / 100 % 100);
                int lv = m.JiYiId % 100, cost = ShopCsvInt("JiYiCfg", m.JiYiId, 2);
                bool ok = c.Player.TechLevels.ContainsKey(type) && lv == c.Player.TechLevels[type] + 1 && cost >= 0 && ShopPay(c, RolePropertysType.Hammer, cost);
                if (ok) c.Player.TechLevels[type] = lv;
                c.Send(new SJiYiUpgrade { Data = { ActionResult = ok, JiYiId = m.JiYiId, CurrentLv = c.Player.TechLevels.ContainsKey(type) ? c.Player.TechLevels[type] : 0, JiYiType = type } });
            });
        }

        /// <summary> 扣（amount 为负则加）一种货币并推送 SUpdateRoleProperty；不够则不扣，返回 false </summary>
        bool ShopPay(Client c, RolePropertysType t, int amount)
        {
            if (c.Player[t] < amount) return false;
            c.Player[t] -= amount;
            c.Send(new SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)t, Value = c.Player[t] } },
                ListString = new List<P.PropertyString>(), ListBool = new List<P.PropertyBool>(), ListLong = new List<P.PropertyLong>() } });
            return true;
        }

        /// <summary> 配置表一格（Csv/{name}.CSV 中 id 行的第 col 列，整数）；没有此行返回 -1 </summary>
        static int ShopCsvInt(string name, int id, int col)
        {
            string[] row = ShopCsv(name).FirstOrDefault(r => r[0] == id.ToString());
            return row == null ? -1 : int.Parse(row[col]);
        }

        static IEnumerable<string[]> ShopCsv(string name)
        {
            return File.ReadAllLines(Path.Combine(UnityEngine.Host.ResourcesRoot, "Csv/" + name + ".CSV")).Where(l => l.Length > 0 && l[0] != '#').Select(l => l.Split(','));
        }
    }
}
