// Stand-in game server: clans (list, find, create, join, members, donate, leave/dissolve, skills, log,
// stationed heroes, management). A few clans with members are seeded; the player's clan goes in the login pack.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Online;
using GameServer.Proto.Public;
using W = Assets.Scripts.NetMsg;
using P = GameServer.Proto.Protocol;
using GameServer.Proto.Commom;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 联盟 id → 联盟（成员、申请列表、设置） </summary>
        public readonly Dictionary<long, P.SClanAllData> Clans = new Dictionary<long, P.SClanAllData>();
        public readonly Dictionary<long, List<P.MsgCLogInfo>> ClanLogs = new Dictionary<long, List<P.MsgCLogInfo>>();
        long mNextClanId = 101;

        static void Reply<T>(Client c, MsgEx<T> w, T d) where T : new() { w.SetData(d); c.Send(w); }

        P.SClanAllData MyClan(Player p)
        {
            P.SClanAllData clan;
            return Clans.TryGetValue(p.Role.ClanID, out clan) ? clan : null;
        }

        static P.MsgClanSnapshot Snapshot(P.SClanAllData c)
        {
            return new P.MsgClanSnapshot { ClanID = c.ClanID, Name = c.Name, Level = c.Level, ImageID = c.ImageID, LimitAllowApply = c.LimitAllowApply, LimitLevel = c.LimitLevel, CurMemberCount = c.Items.Count, StrNotice = c.StrNotice };
        }

        static P.MsgItemClanMember Member(Player p, EnumClanOfficial official)
        {
            return new P.MsgItemClanMember { UserID = p.Role.Id, NickName = p.Role.Name, Level = p.Role.Lv, Sex = p.Role.Sex, ImageHeadID = p.Role.AvatarId, Official = official, bOnline = true, SurplusContriBute = p.Role.SurplusContriBute, HisContriBute = p.Role.HisClanContriBute };
        }

        P.SClanAllData NewClan(string name, int image, params P.MsgItemClanMember[] members)
        {
            P.SClanAllData c = new P.SClanAllData { ClanID = mNextClanId++, Name = name, Level = 1, ImageID = image, StrNotice = name + "欢迎你", CBCamp = EnumCBCamp.eNull };
            foreach (P.MsgItemClanMember m in members) c.Items[m.UserID] = m;
            Clans[c.ClanID] = c;
            ClanLogs[c.ClanID] = new List<P.MsgCLogInfo>();
            ClanLog(c, EnumLog.ClanCreated, members[0].NickName);
            return c;
        }

        /// <summary> 联盟日志：客户端 ChatMgr.ParseCommonMessage 的格式 "类型$$参数$$..." </summary>
        void ClanLog(P.SClanAllData c, EnumLog e, params object[] args) { ClanLogs[c.ClanID].Add(new P.MsgCLogInfo(string.Join("$$", new object[] { (int)e }.Concat(args)))); }

        /// <summary> 给在线的本联盟成员发消息 </summary>
        void ToClan(P.SClanAllData clan, Message msg)
        {
            lock (mClients) foreach (Client o in mClients) if (o.Player != null && clan.Items.ContainsKey(o.Player.Role.Id)) o.Send(msg);
        }

        void SendProperty(Client c, RolePropertysType t)
        {
            P.SUpdateRoleProperty d = new P.SUpdateRoleProperty { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)t, Value = c.Player[t] } } };
            Reply(c, new Assets.Scripts.NetMsg.Role.SUpdateRoleProperty(), d);
        }

        void RegisterClan()
        {
            // 种子联盟：几个别的玩家（不是登录账号）做成员
            string[] names = { "蜀汉", "曹魏", "东吴", "群雄" };
            for (int i = 0; i < names.Length; i++)
            {
                List<P.MsgItemClanMember> ms = new List<P.MsgItemClanMember>();
                for (int j = 0; j < 2 + i; j++)
                {
                    long uid = 900000 + i * 100 + j;
                    ms.Add(new P.MsgItemClanMember { UserID = uid, NickName = names[i] + "成员" + (j + 1), Level = 10 + j, ImageHeadID = 1, Official = j == 0 ? EnumClanOfficial.General : EnumClanOfficial.Memeber0, LastLoginTime = DateTime.Now.Ticks });
                }
                P.SClanAllData c = NewClan(names[i], 1001, ms.ToArray());
                c.LimitAllowApply = (EnumClanJoinCondition)(i % 3);
                c.Money = 1000 * (i + 1);
            }
            PackParts.Add((p, pack) => pack.AllClanData = MyClan(p) ?? new P.SClanAllData());

            On(new W.CClanGetClanList(), (c, m) =>
            {
                List<P.SClanAllData> all = Clans.Values.Where(k => !m.bFilterAllowJoin || k.LimitAllowApply != EnumClanJoinCondition.eRejectJoin).ToList();
                Reply(c, new W.SClanGetClanList(), new P.SClanGetClanList { bSuccess = true, IDPage = m.IDPage, ClanCount = all.Count, bFilterAllowJoin = m.bFilterAllowJoin, Items = all.Skip(m.IDPage * 16).Take(16).ToDictionary(k => k.ClanID, Snapshot) });
            });
            On(new W.CClanFind(), (c, m) =>
            {
                P.SClanAllData clan;
                bool ok = Clans.TryGetValue(m.IDClan, out clan);
                Reply(c, new W.SClanFind(), new P.SClanFind { bSuccess = ok, IDClan = m.IDClan, ItemResult = ok ? Snapshot(clan) : null });
            });
            On(new W.CClanCreate(), (c, m) =>
            {
                Player p = c.Player;
                int cost = Csv("ConstsCfg.CSV", 2).First(k => k[0] == 50000)[1];
                bool ok = p.Role.ClanID == 0 && !Clans.Values.Any(k => k.Name == m.strClanName) && p[RolePropertysType.YuanBao] >= cost;
                if (ok)
                {
                    p[RolePropertysType.YuanBao] -= cost;
                    SendProperty(c, RolePropertysType.YuanBao);
                    p.Role.ClanID = NewClan(m.strClanName, m.ClanImageID, Member(p, EnumClanOfficial.General)).ClanID;
                    Reply(c, new W.SClanAllData(), MyClan(p));
                }
                Reply(c, new W.SClanCreate(), new P.SClanCreate { bSuccess = ok });
            });
            On(new W.CClanQuestJoin(), (c, m) =>
            {
                Player p = c.Player;
                P.SClanAllData clan;
                if (p.Role.ClanID != 0 || !Clans.TryGetValue(m.IDClan, out clan) || clan.LimitAllowApply == EnumClanJoinCondition.eRejectJoin) return;
                if (clan.LimitAllowApply == EnumClanJoinCondition.eNeedQuest)
                {
                    P.MsgItemClanMember me = Member(p, EnumClanOfficial.Memeber0);
                    clan.QuestList[p.Role.Id] = me;
                    ToClan(clan, Wrap(new W.SClanUpdateQuestList(), new P.SClanUpdateQuestList { bAdd = true, UserId = p.Role.Id, item = me }));
                    Reply(c, new W.SClanQuestJoin(), new P.SClanQuestJoin { bSuccess = false }); // 客户端：false = 已申请
                    return;
                }
                P.MsgItemClanMember mem = Member(p, EnumClanOfficial.Memeber0);
                ToClan(clan, Wrap(new W.SClanMemData(), new P.SClanMemData { Item = mem }));
                clan.Items[p.Role.Id] = mem;
                p.Role.ClanID = clan.ClanID;
                ClanLog(clan, EnumLog.ClanMemberJoined, p.Role.Name);
                Reply(c, new W.SClanAllData(), clan);
                Reply(c, new W.SClanQuestJoin(), new P.SClanQuestJoin { bSuccess = true });
                Reply(c, new W.SClanAgreeJoin(), new P.SClanAgreeJoin { bSuccess = true, UserTarget = p.Role.Id });
            });
            On(new W.CClanDonate(), (c, m) =>
            {
                Player p = c.Player;
                P.SClanAllData clan = MyClan(p);
                int[] d = Csv("ClanDonateCfg.CSV", 4).FirstOrDefault(k => k[0] == m.IDDonate); // id,currencyType,buyPrice,addVal
                RolePropertysType cur = d == null ? RolePropertysType.YuanBao : (RolePropertysType)d[1];
                P.MsgItemClanMember me = clan == null ? null : clan.Items[p.Role.Id];
                bool ok = me != null && d != null && p[cur] >= d[2] && !SameDay(me.LastContributeTime);
                if (ok)
                {
                    p[cur] -= d[2];
                    SendProperty(c, cur);
                    me.CurContriBute += d[3];
                    me.HisContriBute += d[3];
                    me.SurplusContriBute += d[3];
                    me.LastContributeTime = DateTime.Now.Ticks;
                    p.Role.SurplusContriBute = me.SurplusContriBute;
                    p.Role.HisClanContriBute = me.HisContriBute;
                    clan.Money += d[3];
                }
                P.SClanDonate r = new P.SClanDonate { bSuccess = ok, UserTarget = p.Role.Id, ClanMoney = clan == null ? 0 : clan.Money };
                if (me != null) { r.CurContriBute = me.CurContriBute; r.HisContriBute = me.HisContriBute; r.SurplusContriBute = me.SurplusContriBute; r.LastContributeTime = me.LastContributeTime; }
                if (ok) ToClan(clan, Wrap(new W.SClanDonate(), r)); else Reply(c, new W.SClanDonate(), r);
            });
            On(new W.CClanLeaveClan(), (c, m) =>
            {
                Player p = c.Player;
                P.SClanAllData clan = MyClan(p);
                bool ok = clan != null && clan.Items[p.Role.Id].Official != EnumClanOfficial.General;
                P.SClanLeaveClan r = new P.SClanLeaveClan { bSuccess = ok, UserTarget = p.Role.Id };
                if (!ok) { Reply(c, new W.SClanLeaveClan(), r); return; }
                ToClan(clan, Wrap(new W.SClanLeaveClan(), r));
                clan.Items.Remove(p.Role.Id);
                LeftClan(p);
                ClanLog(clan, EnumLog.ClanMemberLeft, (int)EnumClanOfficial.Memeber0, p.Role.Name);
            });
            On(new W.CClanDissolve(), (c, m) =>
            {
                Player p = c.Player;
                P.SClanAllData clan = MyClan(p);
                bool ok = clan != null && clan.Items[p.Role.Id].Official == EnumClanOfficial.General && clan.Items.Count == 1;
                if (ok) { Clans.Remove(clan.ClanID); LeftClan(p); }
                Reply(c, new W.SClanDissolve(), new P.SClanDissolve { bSuccess = ok });
            });
            On(new W.CClanSkillUpLevel(), (c, m) =>
            {
                Player p = c.Player;
                int lv;
                p.Role.ItemsClanSkill.TryGetValue(m.IDSkill, out lv);
                // typeId,level,..,contriCost(6),currencyType1,buyPrice1：按客户端的读法，学下一级花当前等级那一行的价
                int[] s = Csv("ClanSkillCfg.CSV", 9).Any(k => k[0] == m.IDSkill && k[1] == lv + 1) ? Csv("ClanSkillCfg.CSV", 9).FirstOrDefault(k => k[0] == m.IDSkill && k[1] == lv) : null;
                RolePropertysType cur = s == null ? RolePropertysType.YuanBao : (RolePropertysType)s[7];
                bool ok = MyClan(p) != null && s != null && p.Role.SurplusContriBute >= s[6] && p[cur] >= s[8];
                if (ok)
                {
                    p[cur] -= s[8];
                    SendProperty(c, cur);
                    p.Role.SurplusContriBute -= s[6];
                    MyClan(p).Items[p.Role.Id].SurplusContriBute = p.Role.SurplusContriBute;
                    // 客户端从成员数据的推送里读自己的剩余贡献（ClanDataSync.SyncClanMember）
                    Reply(c, new W.Clan.SUpdateRelationData(), new P.SUpdateRelationData { UserId = p.Role.Id, eType = P.EnumPropertyType.ClanContributeCount, LongValue = p.Role.SurplusContriBute });
                    p.Role.ItemsClanSkill[m.IDSkill] = ++lv;
                }
                Reply(c, new W.SClanSkillUpLevel(), new P.SClanSkillUpLevel { bSuccess = ok, IDSkill = m.IDSkill, level = lv });
            });
            On(new W.CClanGetClanLog(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                List<P.MsgCLogInfo> logs = clan == null ? new List<P.MsgCLogInfo>() : ClanLogs[clan.ClanID].Where(l => l.TimeWrite > m.LastLogTime).ToList();
                Reply(c, new W.SClanGetClanLog(), new P.SClanGetClanLog { bSuccess = logs.Count > 0, LastLogTime = logs.Count > 0 ? logs.Max(l => l.TimeWrite) : m.LastLogTime, logs = logs });
            });
            On(new W.CClanRentOut(), (c, m) =>
            {
                Player p = c.Player;
                P.Hero h = p.Heroes.FirstOrDefault(k => k.HeroId == m.IDCard);
                bool ok = MyClan(p) != null && h != null && p.HeroesInClan.Add(m.IDCard);
                Reply(c, new W.SClanRentOut(), new P.SClanRentOut { bSuccess = ok, Item = new P.MsgItemCardSnapshotHire { IDUser = p.Role.Id, IDCard = m.IDCard, IDCardConfig = h == null ? 0 : h.TypeId, Level = h == null ? 0 : h.Level } });
            });
            On(new W.CClanRegain(), (c, m) =>
            {
                Player p = c.Player;
                bool ok = p.HeroesInClan.Remove(m.IDCard);
                Reply(c, new W.SClanRegain(), new P.SClanRegain { bSuccess = ok, Item = new P.MsgItemCardSnapshotHire { IDUser = p.Role.Id, IDCard = m.IDCard } });
            });
        }

        /// <summary> 联盟管理：申请、公告、邮件、设置、职务、转让、踢人、升级（官员才行） </summary>
        void RegisterClanManage()
        {
            On(new W.CClanAgreeJoin(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                P.MsgItemUserSnapshot q = null;
                bool ok = Officer(c.Player) && clan.QuestList.TryGetValue(m.UserTarget, out q);
                Player target = ok ? Players.Values.FirstOrDefault(k => k.Role.Id == m.UserTarget) : null;
                if (ok && target != null && target.Role.ClanID != 0) ok = false;
                P.SClanAgreeJoin r = new P.SClanAgreeJoin { bSuccess = ok, UserTarget = m.UserTarget };
                if (!ok) { Reply(c, new W.SClanAgreeJoin(), r); return; }
                P.MsgItemClanMember mem = q as P.MsgItemClanMember ?? new P.MsgItemClanMember { UserID = q.UserID, NickName = q.NickName, Level = q.Level };
                ToClan(clan, Wrap(new W.SClanAgreeJoin(), r));
                ToClan(clan, Wrap(new W.SClanMemData(), new P.SClanMemData { Item = mem }));
                clan.QuestList.Remove(m.UserTarget);
                clan.Items[m.UserTarget] = mem;
                if (target != null) target.Role.ClanID = clan.ClanID;
                ClanLog(clan, EnumLog.ClanMemberJoined, mem.NickName);
            });
            On(new W.CClanRejectJion(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                bool ok = Officer(c.Player) && clan.QuestList.Remove(m.UserTarget);
                Reply(c, new W.SClanRejectJion(), new P.SClanRejectJion { bSuccess = ok, UserTarget = m.UserTarget });
            });
            On(new W.CClanNotice(), (c, m) =>
            {
                bool ok = Officer(c.Player);
                if (ok) MyClan(c.Player).StrNotice = m.strNotice;
                Reply(c, new W.SClanNotice(), new P.SClanNotice { bSuccess = ok, strNotice = m.strNotice });
            });
            On(new W.CClanSendMail(), (c, m) =>
            {
                bool ok = Officer(c.Player) && !string.IsNullOrEmpty(m.strTitle);
                // 发给联盟里的每位玩家（在线的立即推送 SNewMail）
                if (ok) foreach (Player o in MyClan(c.Player).Items.Keys.Select(Find).Where(o => o != null).ToList()) AddMail(o, m.strTitle, m.strContent, c.Player.Role.Name, global::GameServer.Proto.Protocol.Mail.MailType.BOSS);
                Reply(c, new W.SClanSendMail(), new P.SClanSendMail { bSuccess = ok });
            });
            On(new W.CClanChangeSetup(), (c, m) =>
            {
                bool ok = Officer(c.Player);
                if (ok)
                {
                    P.SClanAllData clan = MyClan(c.Player);
                    clan.LimitAllowApply = m.LimitAllowApply;
                    clan.LimitLevel = m.LimitLevel;
                    clan.ImageID = m.ClanImageID;
                }
                Reply(c, new W.SClanChangeSetup(), new P.SClanChangeSetup { bSuccess = ok, LimitAllowApply = m.LimitAllowApply, LimitLevel = m.LimitLevel, ClanImageID = m.ClanImageID });
            });
            On(new W.CClanChangeOfficial(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                bool ok = Officer(c.Player) && clan.Items.ContainsKey(m.UserTarget) && m.EClanOfficial != EnumClanOfficial.General;
                if (ok) clan.Items[m.UserTarget].Official = m.EClanOfficial;
                P.SClanChangeOfficial r = new P.SClanChangeOfficial { bSuccess = ok, UserTarget = m.UserTarget, EClanOfficial = m.EClanOfficial };
                if (ok) ToClan(clan, Wrap(new W.SClanChangeOfficial(), r)); else Reply(c, new W.SClanChangeOfficial(), r);
            });
            On(new W.CClanTransferMaster(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                long me = c.Player.Role.Id;
                bool ok = clan != null && clan.Items[me].Official == EnumClanOfficial.General && clan.Items.ContainsKey(m.UserTarget) && m.UserTarget != me;
                P.SClanTransferMaster r = new P.SClanTransferMaster { bSuccess = ok, UserTarget = m.UserTarget, UserSour = me };
                if (!ok) { Reply(c, new W.SClanTransferMaster(), r); return; }
                clan.Items[m.UserTarget].Official = EnumClanOfficial.General;
                clan.Items[me].Official = EnumClanOfficial.Memeber0;
                ToClan(clan, Wrap(new W.SClanTransferMaster(), r));
            });
            On(new W.CClanRemove(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                P.MsgItemClanMember t = null;
                bool ok = Officer(c.Player) && m.UserTarget != c.Player.Role.Id && clan.Items.TryGetValue(m.UserTarget, out t) && t.Official < clan.Items[c.Player.Role.Id].Official;
                P.SClanRemove r = new P.SClanRemove { bSuccess = ok, UserTarget = m.UserTarget, strName = t == null ? "" : t.NickName, strNameSour = c.Player.Role.Name };
                if (!ok) { Reply(c, new W.SClanRemove(), r); return; }
                ToClan(clan, Wrap(new W.SClanRemove(), r));
                clan.Items.Remove(m.UserTarget);
                Player target = Players.Values.FirstOrDefault(k => k.Role.Id == m.UserTarget);
                if (target != null) LeftClan(target);
                ClanLog(clan, EnumLog.ClanLeaderKickout, c.Player.Role.Name, t.NickName);
            });
            On(new W.CClanUpLevel(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                int[] lv = clan == null ? null : Csv("ClanConfigCfg.CSV", 6).FirstOrDefault(k => k[0] == clan.Level + 1); // id,limitItemsCount,currencyType,buyPrice,skillLevel,upLevelCd
                int[] now = lv == null ? null : Csv("ClanConfigCfg.CSV", 6).First(k => k[0] == clan.Level);
                bool ok = Officer(c.Player) && lv != null && clan.Money >= lv[3] && DateTime.Now.Ticks - clan.LastUpLevelTime >= now[5] * TimeSpan.TicksPerSecond;
                if (ok)
                {
                    clan.Money -= lv[3];
                    clan.Level++;
                    clan.LastUpLevelTime = DateTime.Now.Ticks;
                    ClanLog(clan, EnumLog.ClanWarehouseLvUp, clan.Level);
                }
                P.SClanUpLevel r = new P.SClanUpLevel { bSuccess = ok, Money = clan == null ? 0 : clan.Money, level = clan == null ? 0 : clan.Level, LastUpLevelTime = clan == null ? 0 : clan.LastUpLevelTime };
                if (ok) ToClan(clan, Wrap(new W.SClanUpLevel(), r)); else Reply(c, new W.SClanUpLevel(), r);
            });
        }

        /// <summary> 将军或副将 </summary>
        bool Officer(Player p)
        {
            P.SClanAllData clan = MyClan(p);
            return clan != null && clan.Items[p.Role.Id].Official >= EnumClanOfficial.eXiaoGuan;
        }

        /// <summary> 客户端的 CSV 表（'#' 表头，',' 分隔） </summary>
        static List<int[]> Csv(string name, int cols)
        {
            return System.IO.File.ReadAllLines(System.IO.Path.Combine(UnityEngine.Host.ResourcesRoot, "Csv/" + name)).Where(l => l.Length > 0 && l[0] != '#')
                .Select(l => l.Split(',')).Select(a => Enumerable.Range(0, cols).Select(i => int.TryParse(a[i], out int v) ? v : 0).ToArray()).ToList();
        }

        static Message Wrap<T>(MsgEx<T> w, T d) where T : new() { w.SetData(d); return w; }

        static bool SameDay(long ticks) { return ticks != 0 && new DateTime(ticks).AddHours(-5).Date == DateTime.Now.AddHours(-5).Date; }

        void LeftClan(Player p)
        {
            p.Role.ClanID = 0;
            p.Role.ClanLastLeave = DateTime.Now.Ticks;
            p.HeroesInClan.Clear();
        }

        #region 联盟战（一场战争：状态、阵营、据点、每个参战者的位置与状态）

        public long CBBattleID = 1;
        public EnumCBState CBState = EnumCBState.CBStateReady;
        /// <summary> 16 个据点（14 个 + 两个复活点）的归属 </summary>
        public readonly EnumCBCamp[] CBNodes = new EnumCBCamp[16];
        /// <summary> 参战者 id → 位置、状态、贡献 </summary>
        public readonly Dictionary<long, P.SCBSelfData> CBActors = new Dictionary<long, P.SCBSelfData>();
        public readonly List<P.MsgCLogInfo> CBLogs = new List<P.MsgCLogInfo>();

        P.SCBSelfData CBSelf(long userId, EnumCBCamp camp)
        {
            P.SCBSelfData d;
            if (!CBActors.TryGetValue(userId, out d)) CBActors[userId] = d = new P.SCBSelfData { eState = EnumCBActorState.eExist, IDStronghold = camp == EnumCBCamp.eB ? 13 : 0 };
            return d;
        }

        P.SCBAllData CBAll()
        {
            P.SCBAllData d = new P.SCBAllData { BattleID = CBBattleID, eState = CBState };
            for (int camp = 0; camp < 3; camp++)
            {
                P.MsgCampClanList l = new P.MsgCampClanList();
                foreach (P.SClanAllData c in Clans.Values.Where(k => k.CBLastBattleID == CBBattleID && (int)k.CBCamp == camp))
                    l.Items[c.ClanID] = new P.SClanSnapshot { IDClan = c.ClanID, Name = c.Name, Power = c.Items.Values.Sum(m => m.Power) };
                d.itemsClan.Add(l);
                d.itemsPower.Add(l.Items.Values.Sum(k => (long)k.Power));
            }
            for (int n = 0; n < CBNodes.Length; n++)
            {
                P.MsgItemCBStronghold node = new P.MsgItemCBStronghold { eCamp = CBNodes[n] };
                for (int camp = 0; camp < 3; camp++)
                {
                    P.MsgCampActorSnapshotList l = new P.MsgCampActorSnapshotList();
                    foreach (P.SClanAllData c in Clans.Values.Where(k => k.CBLastBattleID == CBBattleID && (int)k.CBCamp == camp))
                        foreach (P.MsgItemClanMember m in c.Items.Values)
                            if (CBActors.ContainsKey(m.UserID) && CBActors[m.UserID].IDStronghold == n) l.Items[m.UserID] = m;
                    node.ItemsCamp.Add(l);
                    node.lstPower.Add(l.Items.Values.Sum(k => (long)k.Power));
                }
                d.itemsStronghold.Add(node);
            }
            return d;
        }

        void RegisterClanWar()
        {
            CBNodes[0] = CBNodes[14] = EnumCBCamp.eA;
            CBNodes[13] = CBNodes[15] = EnumCBCamp.eB;
            // 种子：曹魏在复仇阵营，东吴在正义阵营，都已报名；成员站在几个据点上
            foreach (P.SClanAllData c in Clans.Values.Where(k => k.Name == "曹魏" || k.Name == "东吴"))
            {
                c.CBCamp = c.Name == "曹魏" ? EnumCBCamp.eB : EnumCBCamp.eA;
                c.CBLastBattleID = CBBattleID;
                int j = 0;
                foreach (P.MsgItemClanMember m in c.Items.Values)
                {
                    m.Power = 1000 + 100 * j;
                    CBTeams[m.UserID] = new List<P.BattleArmyInfo> { new P.BattleArmyInfo { Id = m.UserID * 10 + 1, CfgId = j % 2 == 0 ? 1011 : 1021, Lv = m.Level, IsHero = true, PositionBuZhen = 1, ZhanFa = 1 } };
                    P.SCBSelfData a = CBSelf(m.UserID, c.CBCamp);
                    a.IDStronghold = c.CBCamp == EnumCBCamp.eB ? 13 - 12 * (j % 2) : j == 1 ? 12 : 0;   // 据点 13（下标 12）上只有正义阵营的一人
                    a.CBContribution = 10 * ++j;
                }
                CBLogs.Add(new P.MsgCLogInfo(string.Join("$$", 1, c.Items.Values.First().UserID, 1, c.Items.Values.First().NickName, 1, 10, 0, 1)));
            }
            On(new W.CCBAllData(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                Reply(c, new W.SCBAllData(), CBAll());
                if (clan != null && clan.CBLastBattleID == CBBattleID) Reply(c, new W.SCBSelfData(), CBSelf(c.Player.Role.Id, clan.CBCamp));
            });
            On(new W.CCBJoin(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                bool ok = Officer(c.Player) && CBState == EnumCBState.CBStateReady && clan.CBLastBattleID != CBBattleID && (m.eCamp == EnumCBCamp.eA || m.eCamp == EnumCBCamp.eB);
                if (ok)
                {
                    clan.CBCamp = m.eCamp;
                    clan.CBLastBattleID = CBBattleID;
                    Reply(c, new W.SCBSelfData(), CBSelf(c.Player.Role.Id, clan.CBCamp));
                    Reply(c, new W.SCBAllData(), CBAll());
                }
                Reply(c, new W.SCBJoin(), new P.SCBJoin { bSuccess = ok, CBLastBattleID = ok ? CBBattleID : 0, eCamp = m.eCamp });
            });
            On(new W.CCBMove(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                P.SCBSelfData me = clan != null && clan.CBLastBattleID == CBBattleID ? CBSelf(c.Player.Role.Id, clan.CBCamp) : null;
                const int cost = 1; // cfg.Consts.CBRefreshMoveCost（代码里的常量，不在表里）
                bool ok = me != null && CBState == EnumCBState.CBStateBegin && me.eState != EnumCBActorState.eDie && m.IDStronghold >= 0 && m.IDStronghold < 14 && (!m.bCost || c.Player[RolePropertysType.YuanBao] >= cost);
                int from = me == null ? 0 : me.IDStronghold;
                if (ok)
                {
                    if (m.bCost) { c.Player[RolePropertysType.YuanBao] -= cost; SendProperty(c, RolePropertysType.YuanBao); }
                    me.IDStronghold = m.IDStronghold;
                    me.LastMove = DateTime.Now.Ticks;
                    me.bFastMove = m.bCost;
                    Reply(c, new W.SCBAllData(), CBAll());
                    Reply(c, new W.SCBSelfData(), me);
                }
                Reply(c, new W.SCBMove(), new P.SCBMove { bSuccess = ok, IDStrongholdSour = from, IDStrongholdTarget = m.IDStronghold });
            });
            On(new W.CCBRevive(), (c, m) =>
            {
                P.SClanAllData clan = MyClan(c.Player);
                P.SCBSelfData me = clan != null && clan.CBLastBattleID == CBBattleID ? CBSelf(c.Player.Role.Id, clan.CBCamp) : null;
                const int cd = 10; // cfg.Consts.CBReviveCD
                bool ok = me != null && me.eState == EnumCBActorState.eDie && (m.bCost ? c.Player[RolePropertysType.YuanBao] >= 1 : DateTime.Now.Ticks - me.LastDieTime >= cd * TimeSpan.TicksPerSecond);
                if (ok)
                {
                    if (m.bCost) { c.Player[RolePropertysType.YuanBao] -= 1; SendProperty(c, RolePropertysType.YuanBao); }
                    me.eState = EnumCBActorState.eExist;
                    me.IDStronghold = clan.CBCamp == EnumCBCamp.eB ? 13 : 0;
                    Reply(c, new W.SCBSelfData(), me);
                }
                Reply(c, new W.SCBRevive(), new P.SCBRevive { bSuccess = ok });
            });
            On(new W.CCBGetClanLog(), (c, m) =>
            {
                List<P.MsgCLogInfo> logs = CBLogs.Where(l => l.TimeWrite > m.LastLogTime).ToList();
                Reply(c, new W.SCBGetClanLog(), new P.SCBGetClanLog { bSuccess = logs.Count > 0, LastLogTime = logs.Count > 0 ? logs.Max(l => l.TimeWrite) : m.LastLogTime, logs = logs });
            });
            On(new W.CCBRanking(), (c, m) =>
            {
                List<P.SCBRankItem> all = Clans.Values.Where(k => k.CBLastBattleID == CBBattleID && k.CBCamp == m.eCamp).SelectMany(k => k.Items.Values)
                    .OrderByDescending(u => CBSelf(u.UserID, m.eCamp).CBContribution)
                    .Select((u, i) => new P.SCBRankItem { Position = i + 1, RankValue = CBActors[u.UserID].CBContribution, ItemSnapshot = u }).ToList();
                P.SCBRankItem self = all.FirstOrDefault(k => k.ItemSnapshot.UserID == c.Player.Role.Id) ?? new P.SCBRankItem { ItemSnapshot = new P.MsgItemUserSnapshot { UserID = c.Player.Role.Id, NickName = c.Player.Role.Name } };
                Reply(c, new W.SCBRanking(), new P.SCBRanking { eCamp = m.eCamp, Items = all.Skip(m.PageIndex * m.PageSize).Take(m.PageSize).ToList(), Self = self });
            });
            // GM：联盟战界面的测试按钮发 "SuperCmd <id> CB -SS <状态>"
            GmCommands["SuperCmd"] = (c, m) =>
            {
                string[] a = (m.Cmd ?? "").Split(' ');
                int st;
                bool ok = a.Length == 5 && a[0] == "SuperCmd" && a[2] == "CB" && a[3] == "-SS" && int.TryParse(a[4], out st) && Enum.IsDefined(typeof(EnumCBState), st);
                if (ok)
                {
                    CBState = (EnumCBState)int.Parse(a[4]);
                    lock (mClients) foreach (Client o in mClients) if (o.Player != null) o.Send(Wrap(new W.SCBStateChange(), new P.SCBStateChange { BattleID = CBBattleID, eState = CBState }));
                }
                Reply(c, new Assets.Scripts.NetMsg.GM.SGmCmd(), new P.SGmCmd { Result = ok, Data = System.Text.Encoding.UTF8.GetBytes(ok ? "CB state " + CBState : "unknown command") });
            };
        }

        #endregion
    }
}
