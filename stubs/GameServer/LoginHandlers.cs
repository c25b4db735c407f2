// Stand-in game server: accounts, login (CLoginExtern → SPack + SLoginExtern), register, password, KeepAlive.
using System.Collections.Generic;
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
        /// <summary> true: 没有角色的新账号登录时回 Id = 0（客户端走新手剧情与演示战斗）；false: 直接建一个角色 </summary>
        public bool NewAccountWithoutRole;
        long mNextRoleId = 10001;

        void RegisterLogin()
        {
            On(new KeepAlive(), (c, m) => c.Send(new KeepAlive { Data = { Time = m.Time } }));
            On(new CLoginExtern(), OnLogin);
            On(new CCreateAccount(), (c, m) =>
            {
                bool ok = !string.IsNullOrEmpty(m.Account) && !Players.ContainsKey(m.Account);
                if (ok) Players[m.Account] = NewPlayer(m.Account, m.Pwd);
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

        /// <summary> 登记一个账号（测试用：之后用别的密码登录会被拒绝） </summary>
        public Player AddAccount(string account, string pwd)
        {
            lock (this) return Players[account] = NewPlayer(account, pwd);
        }

        /// <summary> 各模块给新角色补的初始数据（在各自的 Register...() 里登记） </summary>
        protected readonly List<System.Action<Player>> Seeders = new List<System.Action<Player>>();
        /// <summary> 各模块填自己那部分登录数据包（在各自的 Register...() 里登记） </summary>
        protected readonly List<System.Action<Player, P.SPack>> PackParts = new List<System.Action<Player, P.SPack>>();

        Player NewPlayer(string account, string pwd)
        {
            long id = mNextRoleId++;
            Player p = Player.Seed(id, account, pwd, "玩家" + id);
            foreach (System.Action<Player> seed in Seeders) seed(p);
            return p;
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
                p = Players[m.Account] = NewPlayer(m.Account, m.Pwd);
                if (NewAccountWithoutRole) p.Role.Id = 0;
            }
            c.Player = p;
            if (p.Role.Id != 0) c.Send(Pack(p)); // 先下发全部数据，客户端收到 SLoginExtern 时据此进入主界面
            c.Send(new SLoginExtern { Data = { Id = p.Role.Id, IsSuccess = true } });
        }

        void LoginFailed(Client c, string error)
        {
            c.Send(new SLoginExtern { Data = { IsSuccess = false, ErrorInfo = error } });
        }

        /// <summary> 登录数据包：角色、武将、阵型、物品（其余模块为空数据） </summary>
        public virtual SPack Pack(Player p)
        {
            P.SPack d = new P.SPack
            {
                RoleData = p.Role,
                AllHeroes = new P.SAllHeroes { Heroes = p.Heroes },
                Formation = new P.SFormation { Formation = p.Formation },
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
