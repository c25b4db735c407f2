// Stand-in game server: accounts, login (CLoginExtern → SPack + SLoginExtern), register, password, KeepAlive;
// the player already on the server when it starts, new accounts without a role, and the new role (CCreateRoleExt).
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.LoginExt;
using Assets.Scripts.NetMsg.Online;
using P = GameServer.Proto.Protocol;
using CLoginExternData = GameServer.Proto.Protocol.LoginExt.CLoginExtern;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 账号 → 玩家 </summary>
        public readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
        /// <summary> 开服时就在的玩家（有角色、引导已做完）：本机存着这个账号时，快速进入即进他的角色 </summary>
        public const string PlayerAccount = "sanguo", PlayerPwd = "8888";
        long mNextRoleId = 10001;

        void RegisterLogin()
        {
            On(new KeepAlive(), (c, m) => c.Send(new KeepAlive { Data = { Time = m.Time } }));
            On(new CLoginExtern(), OnLogin);
            On(new CCreateAccount(), (c, m) =>
            {
                bool ok = !string.IsNullOrEmpty(m.Account) && !Players.ContainsKey(m.Account);
                if (ok) Players[m.Account] = NewAccount(m.Account, m.Pwd);
                c.Send(new SCreateAccount { Data = { IsScuess = ok, Account = m.Account, Pwd = m.Pwd } });
            });
            On(new CModifyPwd(), (c, m) =>
            {
                Player p;
                bool ok = !string.IsNullOrEmpty(m.NewPwd) && Players.TryGetValue(m.Account ?? "", out p) && p.Pwd == m.OldPwd;
                if (ok) Players[m.Account].Pwd = m.NewPwd;
                c.Send(new SModifyPwd { Data = { IsSuccess = ok } });
            });
        }

        /// <summary> 登记一个已有角色的账号（老玩家：引导组都已完成） </summary>
        public Player AddAccount(string account, string pwd)
        {
            lock (this)
            {
                Player p = Players[account] = NewRole(account, pwd, null);
                foreach (string[] group in Csv("GuideGroupCfg")) p.Guides[int.Parse(group[0])] = true;
                return p;
            }
        }

        /// <summary> 各模块给新角色补的初始数据（在各自的 Register...() 里登记） </summary>
        protected readonly List<System.Action<Player>> Seeders = new List<System.Action<Player>>();
        /// <summary> 各模块填自己那部分登录数据包（在各自的 Register...() 里登记） </summary>
        protected readonly List<System.Action<Player, P.SPack>> PackParts = new List<System.Action<Player, P.SPack>>();

        /// <summary> 新账号：还没有角色（Id = 0），客户端登录后走新手剧情、演示战斗与起名，CCreateRoleExt 时才有角色 </summary>
        static Player NewAccount(string account, string pwd)
        {
            return new Player { Account = account, Pwd = pwd, Role = new P.RoleData() };
        }

        /// <summary> 新角色：初始数据加各模块的（引导组都未完成） </summary>
        Player NewRole(string account, string pwd, string name)
        {
            long id = mNextRoleId++;
            Player p = Player.Seed(id, account, pwd, name ?? "玩家" + id);
            foreach (System.Action<Player> seed in Seeders) seed(p);
            return p;
        }

        /// <summary> 名字已被某个角色（账号玩家或其他玩家）用了 </summary>
        bool NameTaken(string name)
        {
            return Players.Values.Concat(Others.Values).Any(o => o.Role.Id != 0 && o.Role.Name == name);
        }

        /// <summary> 起名建角色：账号换成带新角色的玩家，先下发全部数据 </summary>
        void OnCreateRole(Client c, P.LoginExt.CCreateRoleExt m)
        {
            Player p = c.Player;
            bool ok = p != null && p.Role.Id == 0 && !string.IsNullOrEmpty(m.Name) && !NameTaken(m.Name);
            if (ok)
            {
                p = c.Player = Players[p.Account] = NewRole(p.Account, p.Pwd, m.Name);
                c.Send(Pack(p));
            }
            c.Send(new SCreateRoleExt { Data = { IsSuccess = ok, UserId = ok ? p.Role.Id : 0 } });
        }

        void OnLogin(Client c, CLoginExternData m)
        {
            Player p;
            if (string.IsNullOrEmpty(m.Account))
            {
                LoginFailed(c, "账号不能为空");
                return;
            }
            if (Players.TryGetValue(m.Account, out p))
            {
                if (p.Pwd != m.Pwd)
                {
                    LoginFailed(c, "密码错误");
                    return;
                }
            }
            else
            {
                p = Players[m.Account] = NewAccount(m.Account, m.Pwd);
            }
            c.Player = p;
            if (p.Role.Id != 0) c.Send(Pack(p)); // 先下发全部数据，客户端收到 SLoginExtern 时据此进入主界面
            c.Send(new SLoginExtern { Data = { Id = p.Role.Id, IsSuccess = true } });
        }

        void LoginFailed(Client c, string error)
        {
            c.Send(new SLoginExtern { Data = { IsSuccess = false, ErrorInfo = error } });
        }

        /// <summary> 阵型的上限：可上阵的武将数、武将等级上限（指挥官等级表 RoleUpLevelCfg 该级的 battleHeroCount、heroLevelLimit） </summary>
        static P.FormationExtra FormationExtra(int level)
        {
            string[] row = Csv("RoleUpLevelCfg").First(r => r[0] == level.ToString());
            return new P.FormationExtra { MaxNum = int.Parse(row[4]), MaxLv = int.Parse(row[2]) };
        }

        /// <summary> 升级后阵型上限变大时的变化（战斗结果里带给客户端）；没变大为 null </summary>
        static P.SFormationExtraChange ExtraChange(int fromLevel, int toLevel)
        {
            P.FormationExtra a = FormationExtra(fromLevel), b = FormationExtra(toLevel);
            return b.MaxNum > a.MaxNum || b.MaxLv > a.MaxLv ? new P.SFormationExtraChange { CurrentMaxHeroNum = b.MaxNum, CurrentMaxLv = b.MaxLv } : null;
        }

        /// <summary> 登录数据包：角色、武将、阵型、物品（其余模块为空数据） </summary>
        public virtual SPack Pack(Player p)
        {
            P.SPack d = new P.SPack
            {
                RoleData = p.Role,
                AllHeroes = new P.SAllHeroes { Heroes = p.Heroes },
                Formation = new P.SFormation { Formation = p.Formation, Extra = FormationExtra(p.Role.Lv) },
                AllGood = new P.SCreateGood { Items = p.Items },
                JiYiData = new P.JiYiSuo.SJiYiData { TechLevels = p.TechLevels },
                AllGuides = new P.Guide.SAllGuides { Infos = p.Guides },
                AllTask = new P.STaskGetList { Items = { { 0, new P.MsgTTaskMgr() }, { 1, new P.MsgTTaskMgr() }, { 2, new P.MsgTTaskMgr() } } },
            };
            foreach (System.Action<Player, P.SPack> part in PackParts) part(p, d);
            // 其余模块：空数据（不是 null），如真服务器下发的新角色
            foreach (System.Reflection.PropertyInfo pi in typeof(P.SPack).GetProperties())
            {
                if (pi.GetValue(d) == null && pi.CanWrite && pi.PropertyType.IsClass && pi.PropertyType.GetConstructor(System.Type.EmptyTypes) != null)
                {
                    pi.SetValue(d, System.Activator.CreateInstance(pi.PropertyType));
                }
            }
            return new SPack { Data = d };
        }
    }
}
