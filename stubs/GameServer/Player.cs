// Stand-in game server: the in-memory player state (accounts, role, heroes, formation, items).
using System;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;

namespace GameServerStandIn
{
    public partial class Player
    {
        public string Account;
        public string Pwd;
        public RoleData Role;
        public List<Hero> Heroes = new List<Hero>();
        public Formation Formation = new Formation();
        public Dictionary<int, int> Items = new Dictionary<int, int>();
        /// <summary> 已完成的引导组（新角色：空，引导表里的组都未完成） </summary>
        public Dictionary<int, bool> Guides = new Dictionary<int, bool>();
        public Dictionary<EnumJiYiType, int> TechLevels = new Dictionary<EnumJiYiType, int>();

        public int this[RolePropertysType t]
        {
            get { return Role.Propertys[(int)t]; }
            set { Role.Propertys[(int)t] = value; }
        }

        /// <summary> 新角色：等级 1，一些货币，两名武将（上阵），几样物品 </summary>
        public static Player Seed(long id, string account, string pwd, string name)
        {
            Player p = new Player { Account = account, Pwd = pwd };
            p.Role = new RoleData
            {
                Id = id, Name = name, AvatarId = 1, Lv = 1, LoginTime = DateTime.Now.Ticks,
                AllResetTime = new SRoleResetTime(), AllAvatar = new List<int> { 1 },
                ItemsClanSkill = new Dictionary<int, int>(), RoleResets = new Dictionary<int, int>(),
                Propertys = new int[Enum.GetValues(typeof(RolePropertysType)).Length]
            };
            p[RolePropertysType.Level] = 1;
            p[RolePropertysType.YuanBao] = 1000;
            p[RolePropertysType.YinBi] = 50000;
            p[RolePropertysType.JinBi] = 20000;
            p[RolePropertysType.ZuanShi] = 300;
            p[RolePropertysType.LiangShi] = 120;
            p[RolePropertysType.JunLing] = 60;
            int pos = 0;
            foreach (int typeId in new[] { 1011, 1021 })
            {
                Hero h = new Hero { HeroId = id * 100 + typeId, TypeId = typeId, Level = 1, ArmyLevel = 1, ArmyPeopleCountLevel = 1, Skills = new List<int>() };
                p.Heroes.Add(h);
                p.Formation.Troops.Add(new Troop { HeroId = h.HeroId, CfgId = typeId, Level = 1, PositionId = pos + 1, PositionBuZhen = pos + 1, Skills = new List<int>(), ItemIds = new List<long>(), IsMain = pos == 0 });
                pos++;
            }
            foreach (EnumJiYiType t in new[] { EnumJiYiType.GONG_JI, EnumJiYiType.FANG_YU, EnumJiYiType.SHENG_MING, EnumJiYiType.BAO_JI, EnumJiYiType.MING_ZHONG, EnumJiYiType.SHAN_BI, EnumJiYiType.TU_SHA_JIA_SHEN, EnumJiYiType.TU_SHA_JIANG_MIAN })
            {
                p.TechLevels[t] = 0;
            }
            p.Items[3001] = 5;
            p.Items[3002] = 3;
            return p;
        }
    }
}
