// Jobs G2, G3, G4 (JOBS.md): clan and league war from the main UI's 联盟 building, against the stand-in server.
using System.Linq;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.Login;
using Assets.Scripts.Server;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the clan and league-war screens from the main-city league building. The tests cover
    /// joining and quitting, creating a clan (first with a taken name, then a free one), managing
    /// requests and officers, donating, tech, log, notice, mail, hero stationing, clan upgrade, and
    /// two league-war attacks. CreateClan and SubmitCreate give a player without a clan a new one.
    /// AttackAtNode13 builds on CreateClan: it joins a war camp, advances the war with the panel's
    /// GM button, moves to node 13 and fights the rival there. The two G3 tests call it with heroes
    /// of different levels. Checks compare ClanMgr, CBMgr and RoleMgr with the matching records in
    /// g.Server.
    /// </summary>
    public class ClanTests
    {
        /// <summary> 主城点 联盟 建筑（场景里的 3D 物体） </summary>
        static void ClickLeagueBuilding(TestGame g)
        {
            // Host.Click reports whether the collider was hit; callers then wait on whichever
            // panel follows, the clan list without a clan or my clan with one.
            Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_xjlm"));
            g.Wait(0.5f);
        }

        [Fact]
        public void G2_BrowseJoinAndQuitClan()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                ClickLeagueBuilding(g);
                // The wait also needs exactly four clans in ClanMgr, so the list is loaded and not
                // merely shown.
                Assert.True(g.RunUntil(() => g.Shows<UILeagueListPanel>() && ClanMgr.Instance.ItemsClanList.Count == 4), "list\n" + g.Host.Screen());
                Assert.Contains("群雄欢迎你", g.Host.Screen());
                // 允许加入的联盟：直接加入，进入我的联盟
                g.Click<UILeagueListPanel>("scrollGrid_LeagueList/Grid/104/btn_Join");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                Assert.Equal(104, RoleMgr.Instance.ClanID);
                Assert.Contains("联盟成员：6/30", g.Host.Screen());
                // The clan grows from 5 to 6 on the server with this player, and quitting below
                // brings it back to 5.
                Assert.Equal(6, g.Server.Clans[104].Items.Count);
                // 退出：确认后回到没有联盟
                g.Click<UILeagueMyPanel>("btn_LeagueQuit");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                // ClanData.ClanID of 0 is the client's no-clan state; RoleMgr.ClanID is checked
                // for the same value.
                Assert.True(g.RunUntil(() => ClanMgr.Instance.ClanData.ClanID == 0), "quit\n" + g.Host.Screen());
                Assert.Contains("退出成功", g.Host.Screen());
                Assert.Equal(0, RoleMgr.Instance.ClanID);
                Assert.Equal(5, g.Server.Clans[104].Items.Count);
                Assert.True(g.RunUntil(() => g.Shows<UILeagueListPanel>() && g.Host.Screen().Contains("群雄欢迎你")), "list again\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void G2_CreateClanRefusesTakenNameThenCreatesAndPays()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Yuanbao is captured first so the refused attempt can be shown to cost nothing
                // and the successful one to cost 500.
                int yuanbao = RoleMgr.Instance.Yuanbao;
                // 名字已被占用：服务器拒绝，界面给出代码里的提示，不扣钱
                CreateClan(g, "曹魏");
                Assert.True(g.Host.Screen().Contains("该联盟名字已经存在") && RoleMgr.Instance.Yuanbao == yuanbao, g.Host.Screen());
                // After the refusal the create panel stays open, so SubmitCreate alone retries
                // with a new name without going through the building again.
                SubmitCreate(g, "桃园");
                // There is still a single clan named 曹魏, so the refused request created no
                // duplicate.
                Assert.Equal(1, g.Server.Clans.Values.Count(c => c.Name == "曹魏"));
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                Assert.Equal("桃园", ClanMgr.Instance.ClanData.Name);
                Assert.Contains("联盟成员：1/30", g.Host.Screen());
                Assert.Equal(yuanbao - 500, RoleMgr.Instance.Yuanbao);
                // 联盟频道：成员说的话发给联盟
                g.Click<UILeagueMyPanel>("UITitlePanel/QB/Up/btn_Return");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>() && !g.Shows<UILeagueMyPanel>()), "main\n" + g.Host.Screen());
                g.Click<MainUIPanel>("QB/Chat/btn_Chat");
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.Chat.UIChatPanel>()), "UIChatPanel\n" + g.Host.Screen());
                g.Click<Assets.Scripts.Chat.UIChatPanel>("Tab/ibtn_LianMeng");
                // Typing goes into the chat input, and the send button then posts it on the clan
                // tab selected above.
                g.Host.Type(g.PathIn<Assets.Scripts.Chat.UIChatPanel>("Input/txt_Input"), "桃园结义");
                g.Click<Assets.Scripts.Chat.UIChatPanel>("Input/ibtn_FaSong");
                // The sent text must appear in ChatMgr's clan list.
                Assert.True(g.RunUntil(() => Assets.Scripts.Chat.ChatMgr.Instance.ClanDatasList.Exists(d => d.Content == "桃园结义")), "clan chat\n" + g.Host.Screen());
            }
        }

        /// <summary> 没有联盟时：联盟建筑 → 创建页签 → 输入名字 → 创建 → 确认 </summary>
        static void CreateClan(TestGame g, string name)
        {
            ClickLeagueBuilding(g);
            Assert.True(g.RunUntil(() => g.Shows<UILeagueListPanel>()), "list\n" + g.Host.Screen());
            // The create tab sits under UILeagueMainPanel, not under the list panel that was
            // awaited.
            g.Click<UILeagueMainPanel>("Obj/Taps/Tap_1");
            Assert.True(g.RunUntil(() => g.Shows<UILeagueCreatePanel>()), "create\n" + g.Host.Screen());
            SubmitCreate(g, name);
        }

        /// <summary>
        /// Types the name, presses create and confirms. It asserts nothing about the outcome and
        /// only waits a fixed second, so callers check for the refusal text or for my-clan
        /// themselves.
        /// </summary>
        static void SubmitCreate(TestGame g, string name)
        {
            Assert.True(g.Host.Type(g.PathIn<UILeagueCreatePanel>("txt_Input"), name));
            g.Click<UILeagueCreatePanel>("btn_Create");
            Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
            g.Click<MessageBoxShort>("btn_Confirm");
            g.Wait(1f);
        }

        /// <summary> 建联盟，将军选复仇阵营，GM 按钮推进到开战，进战场，移动到据点 13，攻击其上的正义阵营玩家（东吴成员2），打到结算再回战场 </summary>
        static void AttackAtNode13(TestGame g)
        {
            CreateClan(g, "桃园");
            Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
            g.Click<UILeagueMyPanel>("btn_LMWar");
            // The lobby is ready once the join prompt appears, and 曹魏 is listed among the clans in
            // the war.
            Assert.True(g.RunUntil(() => g.Shows<UILeagueWarMain>() && g.Host.Screen().Contains("点击加入阵营")), "lobby\n" + g.Host.Screen());
            Assert.Contains("联盟名 曹魏", g.Host.Screen());
            // 将军选复仇阵营（正义阵营战力过半，锁住）
            g.Click<UILeagueWarMain>("Mid/FCLM/LMIcon");
            Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
            g.Click<MessageBoxShort>("btn_Confirm");
            Assert.True(g.RunUntil(() => g.Host.Screen().Contains("已经报名，等待游戏开始")), "joined\n" + g.Host.Screen());   // 大厅的报名状态（“加入…成功”的提示一闪而过，可能与别的提示同帧）
            // The server must record this clan's camp as eB after the confirmation.
            Assert.Equal(GameServer.Proto.Public.EnumCBCamp.eB, g.Server.Clans[RoleMgr.Instance.ClanID].CBCamp);
            // 界面上的 GM 测试按钮把战争推进到开战（每点一次 +1 状态）
            for (int i = 0; i < 3; i++) { g.Click<UILeagueWarMain>("btn_GMTest"); g.Wait(0.5f); }
            Assert.True(g.RunUntil(() => g.Host.Screen().Contains("点击联盟所属阵营进入战场")), "begun\n" + g.Host.Screen());
            // After the war has begun, the same camp icon used to join now opens the battle map.
            g.Click<UILeagueWarMain>("Mid/FCLM/LMIcon");
            Assert.True(g.RunUntil(() => g.Shows<UILeagueWarMap>()), "map\n" + g.Host.Screen());
            // 移动到相邻据点 13（下标 12）
            g.Click<UILeagueWarMap>("XianLu/Dian/dot13");
            Assert.True(g.RunUntil(() => g.Shows<UIWarNodeInfo>()), "node\n" + g.Host.Screen());
            g.Click<UIWarNodeInfo>("Low/btn_YiDong");
            // IDStronghold is zero-based, so dot13 on the map is index 12.
            Assert.True(g.RunUntil(() => CBMgr.Instance.SelfData.IDStronghold == 12), "moved\n" + g.Host.Screen());
            // 原据点 14（下标 13）：只少了我，同阵营的人还在
            g.Click<UILeagueWarMap>("XianLu/Dian/dot14");
            Assert.True(g.RunUntil(() => g.Shows<UIWarNodeInfo>()), "source node\n" + g.Host.Screen());
            // The revenge-camp headcount label on the source node must equal the server's count of
            // actors still at index 13.
            Assert.Equal(g.Server.CBActors.Values.Count(a => a.IDStronghold == 13).ToString(), g.Host.Find(g.PathIn<UIWarNodeInfo>("scrollGrid_LMQuYu/LMQuYu/FuChouLM/txt_RenShu")).GetComponent<UILabel>().text);
            g.Click<UIWarNodeInfo>("Up/btn_close");
            Assert.True(g.RunUntil(() => !g.Shows<UIWarNodeInfo>()), "source node closed\n" + g.Host.Screen());
            // 攻击：该据点上的正义阵营玩家 → 确认 → 布阵 → 开战：守方是他的阵容
            g.Click<UILeagueWarMap>("XianLu/Dian/dot13");
            Assert.True(g.RunUntil(() => g.Shows<UIWarNodeInfo>()), "node\n" + g.Host.Screen());
            g.Click<UIWarNodeInfo>("Low/btn_GongJi");
            Assert.True(g.RunUntil(() => g.Shows<UILeagueWarSelectRival>()), "rivals\n" + g.Host.Screen());
            Assert.Contains("东吴成员2", g.Host.Screen());
            // Row 0 of the rival list is chosen; the dump check above ensures 东吴成员2 is listed.
            g.Click<UILeagueWarSelectRival>("scrollGrid_XuanZheDuiShou/Grid/0");
            Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm attack\n" + g.Host.Screen());
            g.Click<MessageBoxShort>("btn_Confirm");
            Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.BuZhen.BuZhenJieMianPanel>()), "formation\n" + g.Host.Screen());
            g.Click<Assets.Scripts.BuZhen.BuZhenJieMianPanel>("Low/btn_KaiZhan");
            Assert.True(g.RunUntil(() => Singleton<Assets.Scripts.Battle.Battle>.Instance.GetAttackerMainArmies().Count > 0, 60f), "battle\n" + g.Host.Screen());
            // An army with the id of the rival's first team entry must exist, which shows the
            // defenders are his lineup.
            Assert.NotNull(Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(g.Server.CBTeams[Rival2(g)][0].Id));
            Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
            string next = g.PathIn<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_XiaYiBu");
            // The next button turns active after the result panel, so it is awaited before
            // clicking back to the map.
            Assert.True(g.RunUntil(() => g.Host.Find(next).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
            g.Host.Click(next);
            Assert.True(g.RunUntil(() => g.Shows<UILeagueWarMap>(), 30f), "back to the map\n" + g.Host.Screen());
        }

        /// <summary>
        /// Searches the members of every clan for nickname 东吴成员2 and returns the UserID; First
        /// throws if no member has that name.
        /// </summary>
        static long Rival2(TestGame g) { return g.Server.Clans.Values.SelectMany(c => c.Items.Values).First(m => m.NickName == "东吴成员2").UserID; }

        [Fact]
        public void G2_ManageRequestAndOfficers()
        {
            using (TestGame g = new TestGame())
            {
                // 本机存的账号是曹魏的将军，关羽申请了加入（都是玩得出来的服务器状态）
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                GameServer.Proto.Protocol.SClanAllData clan = g.Server.Clans[102];
                // Every existing member is reset to Memeber0 so that this player is the only
                // General.
                foreach (GameServer.Proto.Protocol.MsgItemClanMember m in clan.Items.Values) m.Official = EnumClanOfficial.Memeber0;
                clan.Items[me.Role.Id] = new GameServer.Proto.Protocol.MsgItemClanMember { UserID = me.Role.Id, NickName = me.Role.Name, Level = 1, ImageHeadID = 1, Official = EnumClanOfficial.General };
                me.Role.ClanID = clan.ClanID;
                GameServerStandIn.Player guanYu = g.Server.Others.Values.First();
                // The applicant is placed in QuestList, not Items, so he is a pending request
                // until agreed.
                clan.QuestList[guanYu.Role.Id] = new GameServer.Proto.Protocol.MsgItemClanMember { UserID = guanYu.Role.Id, NickName = guanYu.Role.Name, Level = 10, ImageHeadID = 1 };
                clan.Level = 2;
                me.Role.ItemsClanSkill[1] = 1;
                me[GameServer.Proto.Commom.RolePropertysType.LiangShi] = 1000;
                // 120 contribution is set on both the role and the member record; learning tech
                // level 2 costs 100, leaving 120 − 100 = 20.
                me.Role.SurplusContriBute = clan.Items[me.Role.Id].SurplusContriBute = 120;
                g.QuickEnter();
                ClickLeagueBuilding(g);
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                // 科技二级花 100 贡献：客户端得知剩下的贡献
                g.Click<UILeagueMyPanel>("btn_LMTech");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueTechPanel>()), "tech\n" + g.Host.Screen());
                g.Click<UILeagueTechPanel>("TechTree/Techs/Tech_Item1");
                g.Click<UILeagueTechPanel>("btn_Learn");
                Assert.True(g.RunUntil(() => RoleMgr.Instance.ItemsClanSkill[1] == 2), "learned\n" + g.Host.Screen());
                Assert.Equal(20, ClanMgr.Instance.ClanData.Items[me.Role.Id].SurplusContriBute);
                g.Click<UILeagueTechPanel>("btn_Close");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                // The seeded clan shows 4 members against a cap of 35, and 曹魏成员3 must be listed.
                Assert.True(g.Host.Screen().Contains("联盟成员：4/35") && g.Host.Screen().Contains("曹魏成员3"), g.Host.Screen());   // 成员都列出
                // 管理：申请页签同意关羽
                g.Click<UILeagueMyPanel>("btn_LeagueManage");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueInRequestPanel>() && g.Host.Screen().Contains(guanYu.Role.Name)), "requests\n" + g.Host.Screen());
                // Request rows are named by applicant id.
                g.Click<UILeagueInRequestPanel>("scrollGrid_RequestList/Grid/" + guanYu.Role.Id + "/btn_Agree");
                // He must be in both the server clan Items and the client ClanData before
                // continuing.
                Assert.True(g.RunUntil(() => clan.Items.ContainsKey(guanYu.Role.Id) && ClanMgr.Instance.ClanData.Items.ContainsKey(guanYu.Role.Id)), "agreed\n" + g.Host.Screen());
                // 官职页签：关羽升校官，踢出曹魏成员3
                g.Click<UILeagueInMainPanel>("Taps/Tap_2");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueInOfficerPanel>() && g.Host.Screen().Contains(guanYu.Role.Name)), "officers\n" + g.Host.Screen());
                g.Click<UILeagueInOfficerPanel>("scrollGrid_OfficerList/Grid/" + guanYu.Role.Id + "/btn_Officer");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueRankEditPanel>()), "rank edit\n" + g.Host.Screen());
                // The rank button plus confirmation must set WarMinister on the server and show
                // the 校官 label.
                g.Click<UILeagueRankEditPanel>("ChangeOfficer/Grid/btn_2Rank02");
                g.Click<MessageBoxShort>("btn_Confirm");
                Assert.True(g.RunUntil(() => clan.Items[guanYu.Role.Id].Official == EnumClanOfficial.WarMinister && g.Host.Screen().Contains("txt_OfficerRank \"校官\"")), "appointed\n" + g.Host.Screen());
                // The member to kick is looked up by nickname so the row path can use his id.
                long third = clan.Items.Values.First(m => m.NickName == "曹魏成员3").UserID;
                g.Click<UILeagueInOfficerPanel>("scrollGrid_OfficerList/Grid/" + third + "/btn_Officer");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueRankEditPanel>()), "rank edit\n" + g.Host.Screen());
                g.Click<UILeagueRankEditPanel>("ChangeOfficer/Grid/btn_5Kick");
                g.Click<MessageBoxShort>("btn_Confirm");
                // The kick must remove him from the server clan and from the client ClanData.
                Assert.True(g.RunUntil(() => !clan.Items.ContainsKey(third) && !ClanMgr.Instance.ClanData.Items.ContainsKey(third)), "kicked\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void G3_LeagueWarAttackLostThenLogRankRevive()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                AttackAtNode13(g);   // 1 级的武将打不过 11 级的对手
                Assert.False(Assets.Scripts.BattleView.BattleMgr.Instance.Result.IsWin);
                // 败者阵亡，回到本阵营复活点
                Assert.Equal(GameServer.Proto.Public.EnumCBActorState.eDie, CBMgr.Instance.SelfData.eState);
                // The loser is moved to RevengeRestoreIndex; after the paid revive below he is at
                // RevengeBaseIndex.
                Assert.Equal(UILeagueWarMap.RevengeRestoreIndex, CBMgr.Instance.SelfData.IDStronghold);
                // 战报：这一战；排行
                g.Click<UILeagueWarMap>("Up/btn_LMZRiZhi");
                // The log is considered loaded once the rival's name shows; 失败 is then expected
                // for this fight.
                Assert.True(g.RunUntil(() => g.Shows<UILeagueWarLog>() && g.Host.Screen().Contains("东吴成员2")), "log\n" + g.Host.Screen());
                Assert.Contains("失败", g.Host.Screen());
                g.Click<UILeagueWarLog>("Up/btn_Close");
                g.Click<UILeagueWarMap>("RightLow/btn_PaiHangBang");
                // The rank panel is considered loaded once 东吴成员4 appears.
                Assert.True(g.RunUntil(() => g.Shows<UILeagueWarRank>() && g.Host.Screen().Contains("东吴成员4")), "rank\n" + g.Host.Screen());
                g.Click<UILeagueWarRank>("Up/btn_Close");
                // 阵亡时点移动：花钻石复活（冷却未到）
                g.Click<UILeagueWarMap>("XianLu/Dian/dot13");
                Assert.True(g.RunUntil(() => g.Shows<UIWarNodeInfo>()), "node\n" + g.Host.Screen());
                g.Click<UIWarNodeInfo>("Low/btn_YiDong");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "revive\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                Assert.True(g.RunUntil(() => CBMgr.Instance.SelfData.eState == GameServer.Proto.Public.EnumCBActorState.eExist), "revived\n" + g.Host.Screen());
                Assert.Equal(UILeagueWarMap.RevengeBaseIndex, CBMgr.Instance.SelfData.IDStronghold);
            }
        }

        [Fact]
        public void G3_LeagueWarAttackWonTakesTheNode()
        {
            using (TestGame g = new TestGame())
            {
                // EnterWith replaces QuickEnter here and raises every hero to level 20 so the
                // attack wins.
                BattleTests.EnterWith(g, p => { foreach (GameServer.Proto.Protocol.Hero h in p.Heroes) h.Level = 20; });
                AttackAtNode13(g);
                Assert.True(Assets.Scripts.BattleView.BattleMgr.Instance.Result.IsWin);
                // 对手阵亡；据点上已无正义阵营的人：归复仇阵营；我得贡献，排行按它
                Assert.Equal(GameServer.Proto.Public.EnumCBActorState.eDie, g.Server.CBActors[Rival2(g)].eState);
                // Stronghold index 12, which is dot13, now belongs to camp eB.
                Assert.Equal(GameServer.Proto.Public.EnumCBCamp.eB, CBMgr.Instance.CBAllData.itemsStronghold[12].eCamp);
                // The client's contribution must equal the server's CBWinContribution value after
                // the win.
                Assert.Equal(GameServerStandIn.GameServer.CBWinContribution, CBMgr.Instance.SelfData.CBContribution);
                g.Click<UILeagueWarMap>("RightLow/btn_PaiHangBang");
                // The wait needs selfRank to exist and to hold the same value as the contribution.
                Assert.True(g.RunUntil(() => g.Shows<UILeagueWarRank>() && CBMgr.Instance.selfRank != null && CBMgr.Instance.selfRank.RankValue == GameServerStandIn.GameServer.CBWinContribution), "rank\n" + g.Host.Screen());
                // 第一名（大将军）在第一行
                Assert.Equal(CBMgr.Instance.mRanksJustice.Single(r => r.Position == 1).ItemSnapshot.NickName, g.Host.Find(g.PathIn<UILeagueWarRank>("scrollGrid_LMPaiMing/Grid/0/JiSha/txt_PlayerName")).GetComponent<UILabel>().text);
            }
        }

        [Fact]
        public void G2_MyClanDonateTechLogNoticeStation_DonateRefusedWhenShort()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                CreateClan(g, "桃园");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                long id = RoleMgr.Instance.ClanID;
                // 捐献：水晶不够的一档被服务器拒绝；元宝一档成功
                g.Click<UILeagueMyPanel>("btn_LeagueContribute");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueContributePanel>()), "donate\n" + g.Host.Screen());
                g.Click<UILeagueContributePanel>("Contributes/1/Toggle");
                g.Click<UILeagueContributePanel>("btn_Contribute");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("捐献失败")), "refused\n" + g.Host.Screen());
                // Money stays 0 after the refused tier and reaches 30 after the yuanbao tier, on
                // both client and server.
                Assert.Equal(0, ClanMgr.Instance.ClanData.Money);
                g.Click<UILeagueContributePanel>("Contributes/2/Toggle");
                g.Click<UILeagueContributePanel>("btn_Contribute");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("成功捐献")), "donated\n" + g.Host.Screen());
                Assert.Equal(30, ClanMgr.Instance.ClanData.Money);
                Assert.Equal(30, g.Server.Clans[id].Money);
                // 科技
                g.Click<UILeagueMyPanel>("btn_LMTech");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueTechPanel>()), "tech\n" + g.Host.Screen());
                g.Click<UILeagueTechPanel>("TechTree/Techs/Tech_Item1");
                g.Click<UILeagueTechPanel>("btn_Learn");
                // The wait needs the skill entry in RoleMgr and the Lv1/1 label, so both client
                // data and screen are updated.
                Assert.True(g.RunUntil(() => RoleMgr.Instance.ItemsClanSkill.ContainsKey(1) && g.Host.Screen().Contains("txt_Level \"Lv1/1\"")), "learned\n" + g.Host.Screen());
                Assert.Equal(1, RoleMgr.Instance.ItemsClanSkill[1]);
                g.Click<UILeagueTechPanel>("btn_Close");
                // 日志
                g.Click<UILeagueMyPanel>("btn_LMLog");
                // The log must include the creation entry written when the clan was made.
                Assert.True(g.RunUntil(() => g.Shows<UILeagueLogPanel>() && g.Host.Screen().Contains("创建了联盟")), "log\n" + g.Host.Screen());
                g.Click<UILeagueLogPanel>("btn_Close");
                // 管理：改公告
                g.Click<UILeagueMyPanel>("btn_LeagueManage");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueInMainPanel>()), "manage\n" + g.Host.Screen());
                g.Click<UILeagueInMainPanel>("Taps/Tap_1");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueInNoticePanel>()), "notice\n" + g.Host.Screen());
                Assert.True(g.Host.Type(g.PathIn<UILeagueInNoticePanel>("txt_Input"), "周六集合"));
                g.Click<UILeagueInNoticePanel>("btn_Save");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("修改成功")), "saved\n" + g.Host.Screen());
                // The saved notice must reach the server clan record, not only the success
                // message.
                Assert.Equal("周六集合", g.Server.Clans[id].StrNotice);
                // 联盟邮件：送到每位成员（自己也是成员）的邮箱
                g.Click<UILeagueInMainPanel>("Taps/Tap_3");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueInMailPanel>()), "mail\n" + g.Host.Screen());
                Assert.True(g.Host.Type(g.PathIn<UILeagueInMailPanel>("E-MailTitleBk"), "集合"));
                Assert.True(g.Host.Type(g.PathIn<UILeagueInMailPanel>("E-MailNRBk"), "周六校场集合"));
                g.Click<UILeagueInMailPanel>("btn_Send");
                // This player is the only member, so the mail must land in their own MailMgr list.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("发送成功") && Assets.Scripts.Mail.MailMgr.Instance.AllMails.Exists(m => m.Title == "集合")), "mail sent\n" + g.Host.Screen());
                g.Click<UILeagueInMainPanel>("btn_Close");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "back\n" + g.Host.Screen());
                // 派遣武将
                g.Click<UILeagueMyPanel>("btn_Camp");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueHeroRentPanel>()), "station\n" + g.Host.Screen());
                // Slot 0's send button opens the hero picker, and the first listed hero is chosen.
                g.Click<UILeagueHeroRentPanel>("HeroSentedList/Grid/0/btn_SentHero");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "heroes\n" + g.Host.Screen());
                g.Click<HeroExchangePanel2>("ScrollView/subd_HeroList/0");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("派遣成功") && !g.Shows<HeroExchangePanel2>()), "sent\n" + g.Host.Screen());
                // Single requires exactly one stationed hero; its id names the row whose recall
                // button is clicked.
                long card = g.Server.Players.Values.Single().HeroesInClan.Single();
                Assert.Contains("被雇佣次数", g.Host.Screen());
                // 召回
                g.Click<UILeagueHeroRentPanel>("HeroSentedList/Grid/" + card + "/HeroInfo/btn_HeroRecall");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("归队成功")), "recalled\n" + g.Host.Screen());
                // After recall the hero's status on the client must be RUN.
                Assert.Equal(GameServer.Proto.Commom.EnumHeroStatus.RUN, HeroMgr.Instance.GetHero(card).Status);
            }
        }

        [Fact]
        public void G2_ClanUpgradeWithFundsFromGm()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                CreateClan(g, "桃园");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                long id = RoleMgr.Instance.ClanID;
                g.Gm(() => ClanMgr.Instance.ClanData.Money == 1000, "PropertyCmd ClanMoney 1000");   // 升 2 级要 1000 资金
                ClickLeagueBuilding(g);
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan again\n" + g.Host.Screen());
                // 管理界面开过一次（升级页签关闭时还显示着），再打开升级
                for (int i = 0; i < 2; i++)
                {
                    // On the second pass the manage panel is closed first, so the upgrade tab is
                    // reached from a fresh open.
                    if (i > 0) g.Click<UILeagueInMainPanel>("btn_Close");
                    g.Click<UILeagueMyPanel>("btn_LeagueManage");
                    Assert.True(g.RunUntil(() => g.Shows<UILeagueInMainPanel>()), "manage\n" + g.Host.Screen());
                    g.Click<UILeagueInMainPanel>("Taps/Tap_5");
                    Assert.True(g.RunUntil(() => g.Shows<UILeagueInUpgradePanel>()), "upgrade\n" + g.Host.Screen());
                }
                g.Click<UILeagueInUpgradePanel>("btn_Upgrade");
                // The upgrade spends the 1000 funds set by GM, leaving 1000 − 1000 = 0 at level 2.
                Assert.True(g.RunUntil(() => ClanMgr.Instance.ClanData.Level == 2 && ClanMgr.Instance.ClanData.Money == 0), "upgraded\n" + g.Host.Screen());
                // The server clan record must show level 2 as well.
                Assert.Equal(2, g.Server.Clans[id].Level);
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("txt_Level \"2\"")), "level shown\n" + g.Host.Screen());   // 页签上的等级随之更新（2 级为最高级）
            }
        }
    }
}
