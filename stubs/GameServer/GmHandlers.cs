// Stand-in game server: the GM commands (G4) that GMmgr.List names, typed into the GM screen (GmRootPanel → CGmCmd
// → SGmCmd). Each changes the player's state and pushes what the client's handlers read; README "GM commands" gives
// their form. The league war's SuperCmd registers itself in ClanHandlers.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Hero;
using Assets.Scripts.NetMsg.Formation;
using Assets.Scripts.NetMsg.Backpack;
using Assets.Scripts.NetMsg.Equipment;
using Assets.Scripts.NetMsg.Chapter;
using GameServer.Proto.Commom;
using P = GameServer.Proto.Protocol;
using SGmCmd = Assets.Scripts.NetMsg.GM.SGmCmd;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> GM 命令名（命令的第一个词）→ 处理（自己回 SGmCmd） </summary>
        readonly Dictionary<string, Action<Client, P.CGmCmd>> GmCommands = new Dictionary<string, Action<Client, P.CGmCmd>>();

        void RegisterGm()
        {
            GmCommands["PropertyCmd"] = (c, m) => Gm(c, m, 3, GmProperty);
            GmCommands["CardCmd"] = (c, m) => Gm(c, m, 2, GmCard);
            GmCommands["EquipCmd"] = (c, m) => Gm(c, m, 2, GmEquip);
            GmCommands["GoodCmd"] = (c, m) => Gm(c, m, 3, GmGood);
            GmCommands["StageCmd"] = (c, m) => Gm(c, m, 2, GmStage);
            On(new Assets.Scripts.NetMsg.GM.CGmCmd(), (c, m) =>
            {
                Action<Client, P.CGmCmd> run;
                if (GmCommands.TryGetValue((m.Cmd ?? "").Trim().Split(' ')[0], out run)) run(c, m);
                else GmReply(c, null);
            });
        }

        /// <summary> 回 SGmCmd：结果文字；null 为失败 </summary>
        static void GmReply(Client c, string result)
        {
            c.Send(new SGmCmd { Data = { Result = result != null, Data = System.Text.Encoding.UTF8.GetBytes(result ?? "unknown command") } });
        }

        /// <summary> 拆参数（至少 minArgs 个词，其后为整数）交给命令；要有角色 </summary>
        static void Gm(Client c, P.CGmCmd m, int minArgs, Func<Client, string[], string> run)
        {
            string[] a = m.Cmd.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string result = null;
            try { result = a.Length >= minArgs && c.Player != null && c.Player.Role.Id != 0 ? run(c, a) : null; }
            catch (FormatException) { }   // 参数不是整数
            GmReply(c, result);
        }

        /// <summary> PropertyCmd 属性 值：设角色属性（RolePropertysType 的名字或编号；Level 限指挥官等级表内）；ClanMoney 为所在联盟的资金 </summary>
        string GmProperty(Client c, string[] a)
        {
            Player p = c.Player;
            int value = int.Parse(a[2]);
            if (a[1] == "ClanMoney")
            {
                P.SClanAllData clan = MyClan(p);
                if (clan == null) return null;
                clan.Money = value;
                ToClan(clan, Wrap(new Assets.Scripts.NetMsg.SClanAllData(), clan));
                return "clan money " + value;
            }
            RolePropertysType t;
            if (!Enum.TryParse(a[1], out t) || !Enum.IsDefined(typeof(RolePropertysType), t)) return null;
            if (t == RolePropertysType.Level && !Csv("RoleUpLevelCfg").Any(r => r[0] == a[2])) return null;
            int before = p.Role.Lv;
            SetProperty(p, t, value);
            if (t == RolePropertysType.Level)
            {
                p.Role.Lv = value;
                // 阵型上限随等级：客户端从 SFormation 的 Extra 读
                if (ExtraChange(Math.Min(before, value), Math.Max(before, value)) != null)
                    c.Send(new SFormation { Data = { Formation = p.Formation, Extra = FormationExtra(value) } });
            }
            return t + " " + value;
        }

        /// <summary> CardCmd 武将表id [等级]：没有这个武将就给一个；给了等级就设成该级 </summary>
        static string GmCard(Client c, string[] a)
        {
            Player p = c.Player;
            if (!CsvById("HeroCfg").ContainsKey(int.Parse(a[1]))) return null;
            P.Hero h = p.Heroes.Find(x => x.TypeId == int.Parse(a[1]));
            if (h == null) c.Send(new SAddHero { Data = { Hero = h = p.AddHero(int.Parse(a[1])) } });
            if (a.Length > 2)
            {
                h.Level = int.Parse(a[2]);
                c.Send(new SUpdateRoleCards { Data = { Heroes = new List<P.Hero> { h } } });
            }
            return "hero " + h.HeroId + " " + h.TypeId + " Lv" + h.Level;
        }

        /// <summary> EquipCmd 装备表id [件数]：给装备 </summary>
        static string GmEquip(Client c, string[] a)
        {
            if (!CsvById("EquipmentCfg").ContainsKey(int.Parse(a[1]))) return null;
            List<P.SItem> made = Enumerable.Range(0, a.Length > 2 ? int.Parse(a[2]) : 1).Select(i => NewEquip(c.Player, int.Parse(a[1]))).ToList();
            c.Send(new SAddEquipment { Data = { Items = made } });
            return "equipment " + string.Join(",", made.Select(e => e.Id));
        }

        /// <summary> GoodCmd 物品表id 数量：加物品（数量为负则减） </summary>
        static string GmGood(Client c, string[] a)
        {
            int id = int.Parse(a[1]), n;
            if (!CsvById("GoodsCfg").ContainsKey(id)) return null;
            c.Player.Items.TryGetValue(id, out n);
            GoodCount(c, id, Math.Max(0, n + int.Parse(a[2])));
            return "good " + id + " " + c.Player.Items.GetValueOrDefault(id);
        }

        /// <summary> StageCmd 关卡id [星数]：同难度里到这一关为止的关卡都算通过（默认 3 星） </summary>
        static string GmStage(Client c, string[] a)
        {
            int id = int.Parse(a[1]), stars = a.Length > 2 ? int.Parse(a[2]) : 3;
            if (!CsvById("StageCfg").ContainsKey(id) || stars < 1 || stars > 3) return null;
            foreach (int s in CsvById("StageCfg").Keys.Where(s => IsDiffStage(s) == IsDiffStage(id) && s <= id)) c.Player.StageStars[s] = stars;
            c.Send(new SChapterInfo { Data = ChapterInfo(c.Player) });
            return "stages to " + id + " cleared";
        }
    }
}
