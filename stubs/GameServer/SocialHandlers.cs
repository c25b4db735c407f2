// Stand-in game server: friends (F1): list, search, request, accept/refuse, delete, JunLing gifts, player info, spar; mail (F4); profile (F5); chat (F3); activities (F6); role pushes (F8); guide progress (F7).
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.NetMsg.Friend;
using SFriend = GameServer.Proto.Protocol.Friends.SFriend;
using AgreeInfo = GameServer.Proto.Protocol.Friends.AgreeInfo;
using AgreeDetail = GameServer.Proto.Protocol.Friends.AgreeDetail;
using EnumFriendGetState = GameServer.Proto.Protocol.Friends.EnumFriendGetState;
using ChatMsg = Assets.Scripts.NetMsg.Chat;
using P = GameServer.Proto.Protocol;
using Mail = GameServer.Proto.Protocol.Mail;
using MailMsg = Assets.Scripts.NetMsg.Mail;
using AvatarMsg = Assets.Scripts.NetMsg.Avatar;
using RoleMsg = Assets.Scripts.NetMsg.Role;
using ChatType = GameServer.Proto.Commom.EnumChatType;
using ActMsg = Assets.Scripts.NetMsg.Activities;
using CodeError = GameServer.Proto.Protocol.Activities.ActivationCodeError;
using Commom = GameServer.Proto.Commom;
using GuideMsg = Assets.Scripts.NetMsg.Guide;
using MailStatus = GameServer.Proto.Commom.EnumMailStatus;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary> 其他玩家（不登录的角色：好友、申请人），按 Id </summary>
        public readonly Dictionary<long, Player> Others = new Dictionary<long, Player>();
        public int MaxFriends = 30;

        void RegisterSocial()
        {
            Seeders.Add(p =>
            {
                Player[] o = OtherPlayers();
                Befriend(p, o[0]);
                Befriend(p, o[1]);
                p.Friends[o[0].Role.Id].Get = EnumFriendGetState.eNoGet; // 关羽今天送来了军令
                o[0].Friends[p.Role.Id].Sent = true;
                p.FriendAsks.Add(o[2].Role.Id);
                // 今日还可收好友军令的次数（重置项 AcceptJunLing）：表中的默认值
                p.Role.RoleResets[(int)Commom.EnumResetType.AcceptJunLing] = int.Parse(Csv("RoleResetsCfg").First(r => r[1] == ((int)Commom.EnumResetType.AcceptJunLing).ToString())[2]);
            });
            PackParts.Add((p, pack) =>
            {
                pack.AllFriendsInfo = new P.Friends.SAllFriendsInfo { MaxFriends = MaxFriends, Friends = p.Friends.Keys.Select(id => FriendOf(p, id)).ToList() };
                pack.FriendAsk = new P.Friends.SFriendAsk { Friends = p.FriendAsks.Select(id => FriendOf(p, id)).ToList() };
            });
            On(new CSearchFriend(), (c, m) => c.Send(new SSearchFriend { Data = { Friend = Find(m.Id) == null ? null : FriendOf(c.Player, m.Id) } }));
            On(new CAddFriend(), (c, m) =>
            {
                Player t = Find(m.Id);
                bool ok = t != null && t != c.Player && !t.FriendAsks.Contains(c.Player.Role.Id) && !t.Friends.ContainsKey(c.Player.Role.Id);
                if (ok)
                {
                    t.FriendAsks.Add(c.Player.Role.Id);
                    Push(t, new SFriendAsk { Data = { Friends = new List<SFriend> { FriendOf(t, c.Player.Role.Id) } } });
                }
                c.Send(new SAddFriend { Data = { Result = ok } });
            });
            On(new CAgreeFriend(), (c, m) =>
            {
                SAgreeFriend r = new SAgreeFriend { Data = { Details = new List<AgreeDetail>() } };
                foreach (AgreeInfo a in m.Infos)
                {
                    Player t = Find(a.Id);
                    if (t == null || !c.Player.FriendAsks.Remove(a.Id)) continue;
                    if (a.IsAgree) Befriend(c.Player, t);
                    r.Data.Details.Add(new AgreeDetail { Friend = FriendOf(c.Player, a.Id), IsAgree = a.IsAgree, Greeting = Greeting(t, c.Player) });
                    Push(t, new SNewFriend { Data = { Friend = FriendOf(t, c.Player.Role.Id), IsAgree = a.IsAgree, Greeting = Greeting(c.Player, t) } });
                }
                c.Send(r);
            });
            On(new CDelFriend(), (c, m) =>
            {
                Player t = Find(m.Id);
                bool ok = c.Player.Friends.Remove(m.Id);
                if (ok && t != null && t.Friends.Remove(c.Player.Role.Id)) Push(t, new SRemoveFriends { Data = { Ids = new List<long> { c.Player.Role.Id } } });
                c.Send(new SDelFriend { Data = { Id = ok ? m.Id : 0 } });
            });
            On(new CSendJunLing(), (c, m) =>
            {
                SSendJunLing r = new SSendJunLing();
                foreach (long id in m.Ids)
                {
                    Player.FriendLink l;
                    Player t = Find(id);
                    if (t == null || !c.Player.Friends.TryGetValue(id, out l) || l.Sent) { r.Data.Fails.Add(id); continue; }
                    l.Sent = true;
                    t.Friends[c.Player.Role.Id].Get = EnumFriendGetState.eNoGet;
                    Push(t, new SAsyncRecvJunLing { Data = { Id = c.Player.Role.Id } });
                    r.Data.Ids.Add(id);
                }
                r.Data.IsSuccess = r.Data.Ids.Count > 0;
                c.Send(r);
            });
            On(new CFriendGetJunLing(), (c, m) =>
            {
                // 每收一份：军令 +FriendJunLing，今日可收次数（重置项 AcceptJunLing，客户端 ChongZhi[19]）减一，到 0 不再收
                SFriendGetJunLing r = new SFriendGetJunLing();
                int left;
                c.Player.Role.RoleResets.TryGetValue((int)Commom.EnumResetType.AcceptJunLing, out left);
                foreach (long id in m.Ids)
                {
                    Player.FriendLink l;
                    if (left <= 0 || !c.Player.Friends.TryGetValue(id, out l) || l.Get != EnumFriendGetState.eNoGet) continue;
                    l.Get = EnumFriendGetState.eGet;
                    left--;
                    r.Data.Ids.Add(id);
                }
                r.Data.IsSuccess = r.Data.Ids.Count > 0;
                if (r.Data.IsSuccess)
                {
                    c.Player.Role.RoleResets[(int)Commom.EnumResetType.AcceptJunLing] = left;
                    c.Send(new RoleMsg.SUpdatePropertyReset { Data = { Data = new List<P.Reset> { new P.Reset { Id = (int)Commom.EnumResetType.AcceptJunLing, Val = left } } } });
                    Give(c, Commom.EnumRewardType.HuoBi, (int)Commom.RolePropertysType.JunLing, FriendJunLing * r.Data.Ids.Count);
                }
                c.Send(r);
            });
            On(new CCanChallenge(), (c, m) => c.Send(new SCanChallenge { Data = { IsCan = c.Player.Friends.ContainsKey(m.Id) && Find(m.Id) != null, Id = m.Id } }));
            On(new ChatMsg.CGetInfo(), (c, m) =>
            {
                Player t = Find(m.Id);
                if (t == null) return;
                c.Send(new ChatMsg.SGetInfo { Data = { Id = t.Role.Id, Name = t.Role.Name, AvatarId = t.Role.AvatarId, Power = t.Power, Troops = t.Formation.Troops, Techs = t.TechLevels.ToDictionary(k => (int)k.Key, k => k.Value) } });
            });
        }

        /// <summary> 收一位好友送的军令所得 </summary>
        public const int FriendJunLing = 1;

        int mNextMailId = 1;

        /// <summary> 邮件 (F4，构造时按名字登记)：登录时推送邮件箱；读、领附件（物品数量推送）、删除 </summary>
        void RegisterMail()
        {
            Seeders.Add(p =>
            {
                AddMail(p, "新手礼包", "欢迎主公！奉上将魂若干。", "系统", Mail.MailType.MailTypeSystemMail, 3001, 2, 3003, 1);
                AddMail(p, "讨伐奖励", "讨伐黄巾有功，特此嘉奖。", "系统", Mail.MailType.BOSS, 3002, 5);
                AddMail(p, "问候", "主公近来可好？", OtherPlayers()[0].Role.Name, Mail.MailType.BOSS);
            });
            PackParts.Add((p, pack) => Push(p, new MailMsg.SAllMails { Data = { AllMails = p.Mails } }));
            On(new MailMsg.CReadOnly(), (c, m) =>
            {
                Mail.MailInfo mail = c.Player.Mails.Find(x => x.Id == m.MailId);
                if (mail != null && mail.Status == MailStatus.UnRead) mail.Status = MailStatus.ReadOnly;
                c.Send(new MailMsg.SReadOnly { Data = { bSuccess = mail != null && mail.Status != MailStatus.Received, MailId = m.MailId } });   // 附件已领的信：客户端保持“已领取”
            });
            On(new MailMsg.CReadMail(), (c, m) =>
            {
                Mail.MailInfo mail = c.Player.Mails.Find(x => x.Id == m.MailId);
                MailMsg.SReadMail r = new MailMsg.SReadMail { Data = { Result = mail != null, Id = m.MailId } };
                if (mail != null)
                {
                    foreach (Mail.MailItems it in mail.Itemses.Where(x => !x.IsPicked && m.PickedItems.Contains(x.Id)))
                    {
                        it.IsPicked = true;
                        Give(c, it.MailAwardItem.AwardType, it.MailAwardItem.CfgId, it.MailAwardItem.AwardNum);
                        r.Data.PickedItems.Add(it.Id);
                    }
                    mail.Status = mail.Itemses.Any(x => !x.IsPicked) ? MailStatus.HalfReceive : MailStatus.Received;
                    if (mail.Itemses.Count == 0) c.Player.Mails.Remove(mail);
                }
                c.Send(r);
            });
            On(new MailMsg.CDelMail(), (c, m) => c.Send(new MailMsg.SDelMail { Data = { Result = c.Player.Mails.RemoveAll(x => x.Id == m.Id) > 0, Id = m.Id } }));
        }

        /// <summary> 个人设置 (F5)：改名（扣钻石，ChangeNameCfg）、换头像、改性别（第一次免费）、公开阵容、允许切磋 </summary>
        void RegisterProfile()
        {
            On(new AvatarMsg.CChangeName(), (c, m) =>
            {
                int cost = int.Parse(CsvCell("ChangeNameCfg", 1, 1));
                bool ok = !string.IsNullOrEmpty(m.NewName) && !Players.Values.Concat(Others.Values).Any(x => x.Role.Name == m.NewName) && Spend(c, cost);
                if (ok) c.Player.Role.Name = m.NewName;
                c.Send(new AvatarMsg.SChangeName { Data = { NewName = c.Player.Role.Name } });
            });
            On(new AvatarMsg.CChangeAvatar(), (c, m) =>
            {
                c.Player.Role.AvatarId = m.Id;
                c.Send(new AvatarMsg.SChangeAvatar { Data = { Id = m.Id } });
            });
            On(new RoleMsg.CChangeSex(), (c, m) =>
            {
                // 第一次免费（ChangeFlag 记下已改过），之后每次扣常量表 60050 的钻石
                if (c.Player.Role.Sex != m.NewSex && ((c.Player.Role.ChangeFlag & 1) == 0 || Spend(c, int.Parse(CsvCell("ConstsCfg", 60050, 1)))))
                {
                    c.Player.Role.Sex = m.NewSex;
                    c.Player.Role.ChangeFlag |= 1;
                }
                c.Send(new RoleMsg.SChangeSex { Data = { NewSex = c.Player.Role.Sex } });
            });
            On(new AvatarMsg.CShowFormation(), (c, m) => c.Send(new AvatarMsg.SShowFormation { Data = { IsShow = c.Player.ShowFormation = m.IsShow } }));
            On(new AvatarMsg.CAllowChallenge(), (c, m) => c.Send(new AvatarMsg.SAllowChallenge { Data = { Setting = c.Player.AllowChallenge = m.Setting } }));
        }

        /// <summary> 聊天 (F3)：世界频道转发给所有在线玩家；私聊发给在线的好友；不在联盟时联盟频道发不出 </summary>
        void RegisterChat()
        {
            On(new ChatMsg.CSendMsg(), (c, m) =>
            {
                P.Chat.SChatData d = new P.Chat.SChatData { Type = m.Type, Time = System.DateTime.Now, FromUserId = c.Player.Role.Id, ToUserId = m.ToUserId, FromName = c.Player.Role.Name, FromAvatarId = c.Player.Role.AvatarId, Power = c.Player.Power, Content = m.Content, SenderSnapshot = Snapshot(c.Player) };
                bool ok = !string.IsNullOrEmpty(m.Content);
                if (m.Type == ChatType.World) { if (ok) Say(d); }
                else if (m.Type == ChatType.Friend) { ok = ok && c.Player.Friends.ContainsKey(m.ToUserId); if (ok) Push(Find(m.ToUserId), new ChatMsg.SChatData { Data = d }); }
                else if (m.Type == ChatType.Asso) { ok = ok && MyClan(c.Player) != null; if (ok) ToClan(MyClan(c.Player), new ChatMsg.SChatData { Data = d }); }
                else ok = false;
                c.Send(new ChatMsg.SSendMsg { Data = { Result = ok, Data = d } });
            });
        }

        /// <summary> 发言人快照（聊天气泡显示等级、VIP、性别） </summary>
        public static P.MsgItemUserSnapshot Snapshot(Player p)
        {
            return new P.MsgItemUserSnapshot { UserID = p.Role.Id, NickName = p.Role.Name, Level = p.Role.Lv, Sex = p.Role.Sex, ImageHeadID = p.Role.AvatarId, Power = p.Power };
        }

        /// <summary> 一条世界/系统频道消息，推送给所有在线玩家 </summary>
        public void Say(P.Chat.SChatData d)
        {
            lock (mClients) foreach (Client c in mClients.Where(x => x.Player != null)) c.Send(new ChatMsg.SChatData { Data = d });
        }

        /// <summary> 礼包码 → 用过它的角色 Id（0 = 未用） </summary>
        public readonly Dictionary<string, long> GiftCodes = new Dictionary<string, long> { { "SANGUO2026", 0 }, { "TAOYUAN", 0 } };

        /// <summary> 礼包码的礼包（类型*ID*数量|...）：SANGUO2026 = 100 钻石 + 2 个关羽将魂（背包），TAOYUAN = 500 水晶 </summary>
        public readonly Dictionary<string, string> GiftCodeGifts = new Dictionary<string, string> { { "SANGUO2026", "1*1*100|6*3001*2" }, { "TAOYUAN", "1*6*500" } };

        /// <summary> 活动 (F6)：每日登录奖励、七日登录、礼包码兑换 </summary>
        void RegisterActivities()
        {
            PackParts.Add((p, pack) =>
            {
                pack.IsDailyRewardPicked = p.DailyRewardPicked;
                pack.IsLiBaoDuiHuanPicked = p.LiBaoPicked;
                pack.SvDaysRewardsInfo = new P.SvDaysRewardsInfo { PickedList = p.SvDaysPicked, CanPickList = p.SvDaysCanPick };
            });
            On(new ActMsg.CPickDaliyLogin(), (c, m) =>
            {
                bool ok = !c.Player.DailyRewardPicked;
                c.Player.DailyRewardPicked = true;
                if (ok) Give(c, Awards(Csv("DailyLoginRewardCfg").First(r => r[1] == ((int)System.DateTime.Now.DayOfWeek).ToString())[2]));
                c.Send(new ActMsg.SPickDaliyLogin { Data = { IsSuccess = ok } });
            });
            On(new ActMsg.CPick7DaysRewards(), (c, m) =>
            {
                bool ok = c.Player.SvDaysCanPick.Remove(m.Index);
                if (ok)
                {
                    c.Player.SvDaysPicked.Add(m.Index);
                    string[] row = Csv("SevenDaysLoginRewardsCfg").First(r => r[1] == m.Index.ToString());   // id,index,(类型,ID,数量)...
                    Give(c, Awards(string.Join("|", Enumerable.Range(0, (row.Length - 2) / 3).Select(i => string.Join("*", row, 2 + 3 * i, 3)))));
                }
                c.Send(new ActMsg.SPick7DaysRewards { Data = { IsSuccess = ok, Index = m.Index } });
            });
            On(new ActMsg.CPickLiBaoDuiHuan(), (c, m) =>
            {
                long user;
                CodeError e = c.Player.LiBaoPicked ? CodeError.HAVE_BEEN_PICKED : !GiftCodes.TryGetValue(m.code ?? "", out user) ? CodeError.ERROR : user != 0 ? CodeError.USED : CodeError.ActivationCodeNormal;
                if (e == CodeError.ActivationCodeNormal) { GiftCodes[m.code] = c.Player.Role.Id; c.Player.LiBaoPicked = true; Give(c, Awards(GiftCodeGifts[m.code])); }
                c.Send(new ActMsg.SPickLiBaoDuiHuan { Data = { IsSuccess = e == CodeError.ActivationCodeNormal, FailCode = e } });
            });
        }

        /// <summary> 新手引导 (F7)：组完成（UserData=true）记入 Player.Guides；存档点只回执 </summary>
        void RegisterGuide()
        {
            On(new GuideMsg.CGuideComplete(), (c, m) =>
            {
                if (m.UserData) c.Player.Guides[m.Id] = true;
                bool done;
                c.Player.Guides.TryGetValue(m.Id, out done);
                c.Send(new GuideMsg.SGuideComplete { Data = { Id = m.Id, IsCompleted = done, UserData = m.UserData } });
            });
        }

        /// <summary> 角色推送 (F8)：升一级（属性 + SRoleUpLevel） </summary>
        public void LevelUp(Player p)
        {
            int from = p.Role.Lv;
            p.Role.Lv = p[Commom.RolePropertysType.Level] = from + 1;
            Push(p, new RoleMsg.SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)Commom.RolePropertysType.Level, Value = p.Role.Lv } } } });
            Push(p, new Assets.Scripts.NetMsg.SRoleUpLevel { Data = { LevelSour = from, LevelTarget = p.Role.Lv } });
        }

        /// <summary> 角色推送 (F8)：恢复能量（军令；按时钟，RoleClockHandlers） </summary>
        public void RecoverEnergy(Player p, int amount)
        {
            p[Commom.RolePropertysType.JunLing] += amount;
            Push(p, new RoleMsg.SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)Commom.RolePropertysType.JunLing, Value = p[Commom.RolePropertysType.JunLing] } } } });
        }

        /// <summary> 角色推送 (F8)：每日重置（日期变化时，RoleClockHandlers）：好友军令可再送、每日登录奖励可再领、关卡今日胜利次数清零；
        /// 角色的每日计数（RoleResets，如今日还可收好友军令的次数、竞技场购买次数）回到 RoleResetsCfg 的默认值（表里没有的为 0）并推送；
        /// 其余每日计数（战役挑战机会、酒馆免费招募、竞技场挑战次数与徽章、商店购买与刷新、矿场掠夺与换对手）回到初值，客户端打开界面时读取 </summary>
        public void DailyReset(Player p)
        {
            foreach (Player.FriendLink l in p.Friends.Values) l.Sent = false;
            p.DailyRewardPicked = false;
            p.StageWinsToday.Clear();
            Dictionary<int, int> defaults = Csv("RoleResetsCfg").ToDictionary(r => int.Parse(r[1]), r => int.Parse(r[2]));
            foreach (int id in p.Role.RoleResets.Keys.ToList()) p.Role.RoleResets[id] = defaults.ContainsKey(id) ? defaults[id] : 0;
            Push(p, new RoleMsg.SUpdatePropertyReset { Data = { Data = p.Role.RoleResets.Select(r => new P.Reset { Id = r.Key, Val = r.Value }).ToList() } });
            Player fresh = new Player();
            p.DungeonHookCount = fresh.DungeonHookCount;
            p.ChuJiFreeTimes = p.ChuJiMaxFreeTimes;
            p.JjcChances = fresh.JjcChances;
            p.JjcBadgeDay = fresh.JjcBadgeDay;
            p.ShopBuyLog.Clear();
            p.MunitionRefreshCount = 0;
            if (p.Mine != null) p.Mine.DailyFreeRobTimes = p.Mine.DailyFreeChangeRobeeTimes = 3;
            Push(p, new Assets.Scripts.NetMsg.SResets { Data = { Results = new Dictionary<Commom.ResetType, bool> { { Commom.ResetType.SendFriends, true }, { Commom.ResetType.DailyLoginReward, true }, { Commom.ResetType.Stage, true } } } });
        }

        /// <summary> 扣钻石并推送属性；不够时不扣 </summary>
        bool Spend(Client c, int diamonds)
        {
            if (c.Player[global::GameServer.Proto.Commom.RolePropertysType.ROLE_PROP_CRYSTAL] < diamonds) return false;
            c.Player[global::GameServer.Proto.Commom.RolePropertysType.ROLE_PROP_CRYSTAL] -= diamonds;
            c.Send(new RoleMsg.SUpdateRoleProperty { Data = { ListInt = new List<P.PropertyInt> { new P.PropertyInt { PropertyId = (int)global::GameServer.Proto.Commom.RolePropertysType.ROLE_PROP_CRYSTAL, Value = c.Player[global::GameServer.Proto.Commom.RolePropertysType.ROLE_PROP_CRYSTAL] } } } });
            return true;
        }

        /// <summary> 客户端 CSV 表的一格（按 id 行、列号） </summary>
        static string CsvCell(string table, int id, int col)
        {
            foreach (string line in System.IO.File.ReadAllLines(System.IO.Path.Combine(UnityEngine.Host.ResourcesRoot, "Csv/" + table + ".CSV")))
            {
                string[] cells = line.Split(',');
                if (line.Length > 0 && line[0] != '#' && cells[0] == id.ToString()) return cells[col];
            }
            return null;
        }

        /// <summary> 给玩家发一封邮件（附件：物品 id、数量成对）；在线时推送 SNewMail </summary>
        public Mail.MailInfo AddMail(Player p, string title, string content, string from, Mail.MailType type, params int[] goods)
        {
            Mail.MailInfo mail = new Mail.MailInfo { Id = "m" + mNextMailId++, Title = title, Content = content, From = from, Time = System.DateTime.Now, Type = type, Status = MailStatus.UnRead };
            for (int i = 0; i + 1 < goods.Length; i += 2)
            {
                mail.Itemses.Add(new Mail.MailItems { Id = mail.Id + "_" + i / 2, MailAwardItem = new P.AwardItem { AwardType = global::GameServer.Proto.Commom.EnumRewardType.Goods, CfgId = goods[i], AwardNum = goods[i + 1] } });
            }
            p.Mails.Add(mail);
            Push(p, new MailMsg.SNewMail { Data = { Data = mail } });
            return mail;
        }

        /// <summary> 其他玩家（第一个新角色诞生时建好：那时资源目录已定） </summary>
        Player[] OtherPlayers()
        {
            if (Others.Count == 0)
            {
                foreach (string name in new[] { "关羽", "张飞", "赵云", "貂蝉" })
                {
                    long id = mNextRoleId++;
                    Player o = Player.Seed(id, "npc" + id, "", name);
                    o.Power = 3000 + (int)(id % 10) * 500;
                    o.Role.Sex = name != "貂蝉";
                    Others[id] = o;
                }
            }
            return Others.Values.ToArray();
        }

        /// <summary> 按角色 Id 找玩家（账号玩家或其他玩家） </summary>
        public Player Find(long id)
        {
            Player p;
            if (Others.TryGetValue(id, out p)) return p;
            return Players.Values.FirstOrDefault(q => q.Role.Id == id && id != 0);
        }

        static void Befriend(Player a, Player b)
        {
            a.Friends[b.Role.Id] = new Player.FriendLink();
            b.Friends[a.Role.Id] = new Player.FriendLink();
            a.FriendAsks.Remove(b.Role.Id);
            b.FriendAsks.Remove(a.Role.Id);
        }

        /// <summary> 玩家 id 在 me 眼中的好友信息 </summary>
        SFriend FriendOf(Player me, long id)
        {
            Player t = Find(id);
            Player.FriendLink mine, theirs;
            me.Friends.TryGetValue(id, out mine);
            t.Friends.TryGetValue(me.Role.Id, out theirs);
            return new SFriend
            {
                Id = id, Name = t.Role.Name, Avatar = t.Role.AvatarId, Level = t.Role.Lv, Sex = t.Role.Sex, Power = t.Power,
                IsOnline = ClientOf(t) != null, LogoutTime = t.Role.LoginTime, IsShowFormation = t.ShowFormation,
                CanRecvJunLing = mine != null && !mine.Sent,
                IsRecv = mine != null && mine.Get != EnumFriendGetState.eNoRecv,
                IsGet = mine == null ? EnumFriendGetState.eNoRecv : mine.Get,
            };
        }

        /// <summary> 加为好友时 from 对 to 的招呼（一条私聊） </summary>
        static P.Chat.SChatData Greeting(Player from, Player to)
        {
            return new P.Chat.SChatData { Type = global::GameServer.Proto.Commom.EnumChatType.Whisper, Time = System.DateTime.Now, FromUserId = from.Role.Id, ToUserId = to.Role.Id, FromName = from.Role.Name, FromAvatarId = from.Role.AvatarId, Power = from.Power, Content = "我们已经是好友了！", SenderSnapshot = Snapshot(from) };
        }

        Client ClientOf(Player p)
        {
            lock (mClients) return mClients.FirstOrDefault(c => c.Player == p);
        }

        /// <summary> 推送给在线的玩家 </summary>
        void Push(Player p, Assets.Scripts.NetMsg.Online.Message msg)
        {
            Client c = ClientOf(p);
            if (c != null) c.Send(msg);
        }
    }
}
