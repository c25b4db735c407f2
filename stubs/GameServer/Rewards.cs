// Stand-in game server: what a job gives reaches the player at once. One place credits a reward to the player's state and
// pushes it with the message the client's managers read: currency → SUpdateRoleProperty, goods and DNA → SUpdateGoodCount,
// equipment pieces → SAddEquipPieces, equipment → SAddEquipment, a hero → SAddHero, role exp → exp and level (+ SRoleUpLevel).
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Equipment;
using Assets.Scripts.NetMsg.Hero;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 发放奖励（类型*ID*数量）并推送给客户端 </summary>
        void Give(Client c, IEnumerable<P.AwardItem> awards)
        {
            foreach (P.AwardItem a in awards) Give(c, a.AwardType, a.CfgId, a.AwardNum);
        }

        /// <summary> 发放一项奖励并推送：货币（经验也是一种货币）、武将、装备、装备碎片，其余（物品、DNA）记入背包 </summary>
        void Give(Client c, EnumRewardType type, int id, int count)
        {
            Player p = c.Player;
            int n;
            switch (type)
            {
                case EnumRewardType.HuoBi:
                    if ((RolePropertysType)id == RolePropertysType.Exp) AddExp(c, count, true);
                    else ShopPay(c, (RolePropertysType)id, -count);
                    break;
                case EnumRewardType.RoleExp:
                    AddExp(c, count, true);
                    break;
                case EnumRewardType.Card:
                    for (int i = 0; i < count; i++) c.Send(new SAddHero { Data = { Hero = p.AddHero(id) } });
                    break;
                case EnumRewardType.Equipment:
                    c.Send(new SAddEquipment { Data = { Items = Enumerable.Range(0, count).Select(i => NewEquip(p, id)).ToList() } });
                    break;
                case EnumRewardType.EquipPiece:
                    p.EquipPieces.TryGetValue(id, out n);
                    p.EquipPieces[id] = n + count;
                    c.Send(new SAddEquipPieces { Data = { Items = { { id, count } } } });
                    break;
                default:
                    p.Items.TryGetValue(id, out n);
                    GoodCount(c, id, n + count);
                    break;
            }
        }

        /// <summary> 加角色经验：够本级所需（RoleUpLevelCfg）即升一级，推送经验与等级。
        /// announce：回复里不带升级情况时（任务、邮件等），每升一级推 SRoleUpLevel（客户端弹 RoleLevelUpPanel）；
        /// 战斗与扫荡的回复带 RoleLevelUpContext，由结算界面弹出 </summary>
        P.RoleLevelUpContext AddExp(Client c, int exp, bool announce)
        {
            Player p = c.Player;
            P.RoleLevelUpContext r = new P.RoleLevelUpContext { OldLevel = p.Role.Lv };
            Dictionary<int, string[]> levels = Table("RoleUpLevelCfg");
            string[] lv;
            p[RolePropertysType.Exp] += exp;
            while (levels.TryGetValue(p.Role.Lv, out lv) && levels.ContainsKey(p.Role.Lv + 1) && p[RolePropertysType.Exp] >= int.Parse(lv[1]))
            {
                p[RolePropertysType.Exp] -= int.Parse(lv[1]);
                if (announce) LevelUp(p);
                else p.Role.Lv = p[RolePropertysType.Level] = p.Role.Lv + 1;
            }
            SendProperty(c, RolePropertysType.Exp);
            SendProperty(c, RolePropertysType.Level);
            r.NewLevel = p.Role.Lv;
            r.IsLevelUp = r.NewLevel > r.OldLevel;
            return r;
        }
    }
}
