// Jobs B1-B4 and A4 (JOBS.md): from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.Battle;
using Assets.Scripts.BattleView;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.UI;
using Assets.Scripts.Login;
using Assets.Scripts.Friend;
using Assets.Scripts.Scenario;
using Assets.Scripts.Chapter;
using Assets.Scripts.BuZhen;
using Assets.Scripts.GameBattleResult;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test enters the game against the server, drives a campaign battle through clicks on
    /// screen paths, and checks the outcome in both the client managers and the server's player
    /// record.
    /// </summary>
    public class BattleTests
    {
        /// <summary> 主界面 → 出征（征战建筑）→ 关卡地图 </summary>
        static void OpenCampaign(TestGame g)
        {
            // Callers rely on the stage map being shown when this returns, since they click its
            // fight button next.
            Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_cz"));
            Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
        }

        [Fact]
        public void B1_FightChapterStageToResult()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Energy is read before the campaign opens so that the stage's cost can be checked
                // after the fight.
                int energy = RoleMgr.Instance.JunLing;
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhen\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Shows<BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                // 战斗打完：胜利、评星、经验与掉落上屏，关卡进度与军令记入
                Assert.True(BattleMgr.Instance.Result.IsWin);
                string screen = g.Host.Screen();
                Assert.Contains("ShengLi", screen);
                Assert.Contains("txt_ZhiHuiGuanTelvarelYanZhi \"6\"", screen);
                Assert.Contains("WinDropItem(Clone)", screen);
                Assert.Equal(1028, BattleMgr.Instance.Result.StageInfo.StageId);   // 新角色第一章已通：当前关为第二章的关 1028
                Assert.Equal(BattleMgr.Instance.Result.Rate, ChapterMgr.Instance.GetChapter(102, false).Stages[1028].Rate);
                Assert.Equal(BattleMgr.Instance.Result.Rate, g.Server.Players.Values.Single().StageStars[1028]);
                // Example: 60 energy before the fight must show 54 afterwards, which is the
                // stage's cost of 6.
                Assert.Equal(energy - 6, RoleMgr.Instance.JunLing);
                // 掉落与首通奖励即刻到手（掉落 1：100 水晶…；首通 3：100 钻石、赵云将魂）
                Assert.True(g.RunUntil(() => RoleMgr.Instance.LiangShi == 120 + 100 && RoleMgr.Instance.Yuanbao == 1000 + 100), "drops");
                // One copy of item 3003 gained on top of 12, giving 13.
                Assert.Equal(12 + 1, Assets.Scripts.Equipment.BackpackMgr.Instance.Items[3003].Count);
                // 返回关卡选择
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<BattleResultPanel>("JieSuan/Right/btn_GuanQiaXuanZhe")).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
                g.Click<BattleResultPanel>("JieSuan/Right/btn_GuanQiaXuanZhe");
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>(), 30f), "back to the map\n" + g.Host.Screen());
            }
        }

        /// <summary>
        /// The skill grid fires the hero's active skill on its own once the cooldown fills; the
        /// test waits for the visible effect and then checks that the skill went back on cooldown.
        /// </summary>
        [Fact]
        public void B3_HeroActiveSkillRunsFromItsHead()
        {
            using (TestGame g = new TestGame())
            {
                // 随机表定死（概率判定都不中）：战斗过程每次一样，长过关羽主动技能的冷却
                MsgEx<GameServer.Proto.Protocol.SBtStart>.handler += m => { for (int k = 0; k < m.Rands.Count; k++) m.Rands[k] = 9999; };
                g.QuickEnter();
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhen\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
                // 武将头像（BattleUiPanel.layout 的技能格）：冷却满时头像亮起（JiNengOK），头像的点击处理放出主动技能（GBattleSkillGrid → Battle.RunSkill）
                Assets.Scripts.Battle.BattleLogic.Army hero = Singleton<Battle>.Instance.GetAttackerMainArmies()[0];
                // The grid is found by path in the battle UI so that its CanPerformSkill flag can
                // be checked after the cast.
                GBattleSkillGrid head = g.Host.Find(g.PathIn<BattleUiPanel>("m_main_ui/m_skill_grids/m_skill_grid_0")).GetComponent<GBattleSkillGrid>();
                // 冷却满时格子亮起并自己调点击处理放出技能：放技能的记录（PerformSkill）由表现层播出该武将的技能特效
                Assert.True(g.RunUntil(() => GameObject.Find("Root_ActionEffects/hero1") != null, 60f), "skill effect\n" + g.Host.Screen());
                Assert.Equal(501, hero.GetActiveSkillId());   // 关羽的主动技能（HeroCfg 的 skills）
                // The logic skill and the head grid must agree: both report not ready right after
                // the cast.
                Assert.False(hero.GetActiveSkill().IsReady());   // 放过了，重新冷却
                Assert.False(head.CanPerformSkill);
            }
        }

        /// <summary>
        /// One battle checks three rules in turn: target selection, critical hits under an all-zero
        /// roll table, and the time limit with every army paused.
        /// </summary>
        [Fact]
        public void BattleRules_RandomTargetsCritDamageAndTimeLimit()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // 服务器的判定表全为 0：每次随机取第一个，每次普攻都暴击
                MsgEx<GameServer.Proto.Protocol.SBtStart>.handler += m => { for (int i = 0; i < m.Rands.Count; i++) m.Rands[i] = 0; };
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhen\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
                Battle battle = Singleton<Battle>.Instance;
                Assets.Scripts.Battle.BattleLogic.Army hero = battle.GetAttackerMainArmies()[0];
                // 选目标：技能基础 2（随机 2 名敌人，技能 501 “对两名敌人”）选出两名不同的敌人
                BetterList<Assets.Scripts.Battle.BattleLogic.Army> targets = new BetterList<Assets.Scripts.Battle.BattleLogic.Army>();
                // Targets are chosen directly from the condition of skill base 2 for the hero,
                // outside any cast, and the list passed by ref is filled.
                Battle.SelectValidTarget(cfg.CfgGenericity<cfg.SkillBaseCfg>.Get(2).Condition, hero, ref targets);
                Assert.Equal(2, targets.size);
                Assert.NotEqual(targets[0], targets[1]);
                Assert.All(new[] { targets[0], targets[1] }, a => Assert.False(a.IsAttacker));
                // 暴击：我方各部队的普攻伤害按暴击倍率翻倍（不为 0）
                System.Collections.Generic.List<string> hits = new System.Collections.Generic.List<string>();
                foreach (Assets.Scripts.Battle.BattleLogic.Army a in battle.GetAttackerArmies())
                {
                    // least is the floor of one normal hit: attack times DamageMinOfAttack times
                    // BattleRhythmFactor, truncated, but never below 1. Example: a product of 20.7
                    // gives a least of 20, and a hit then counts as a crit only if HpChange is -40
                    // or lower.
                    int least = System.Math.Max(1, (int)(a.getValue(GameServer.Proto.Commom.ArmyPropertyType.Attack) * cfg.Consts.DamageMinOfAttack * cfg.Consts.BattleRhythmFactor));
                    // Each normal attack of every attacking army is recorded; a non-crit keeps its
                    // HpChange in the text so that a failing assert shows the value.
                    a.EventNormalSkillEnd += (o, e) => hits.Add(e.HpChange <= -2 * least ? "crit" : "hit " + e.HpChange);
                }
                // At least three hits are sampled so that the rule is shown to hold across more
                // than one attack.
                Assert.True(g.RunUntil(() => hits.Count >= 3, 60f), "normal attacks");
                Assert.All(hits, h => Assert.Equal("crit", h));
                // 时限：双方都停手，到 MAX_FIGHT_TIME 战斗结束，进攻方未胜
                foreach (Assets.Scripts.Battle.BattleLogic.Army a in battle.GetAllArmies()) a.Pause(true);
                float lasted = 0;
                // The largest DurationTimeOfCombat seen while polling is kept, so the check uses
                // the last value before the result screen whatever the value becomes afterwards.
                Assert.True(g.RunUntil(() => { lasted = System.Math.Max(lasted, Battle.DurationTimeOfCombat); return g.Shows<BattleResultPanel>(); }, 600f), "BattleResultPanel\n" + g.Host.Screen());
                Assert.True(lasted > cfg.Consts.MaxFightTime - 1, "lasted " + lasted);   // 逐帧取样：结束前的最后一帧
                // The attacker did not win, and the server recorded no stars under key 4.
                Assert.False(BattleMgr.Instance.Result.IsWin);
                Assert.False(g.Server.Players.Values.Single().StageStars.ContainsKey(4));
            }
        }

        /// <summary> 以本机存的老账号进入游戏，服务器上该玩家的状态由测试先行设定 </summary>
        internal static void EnterWith(TestGame g, System.Action<GameServerStandIn.Player> setup)
        {
            // The setup runs on the server's record before QuickEnter, so the client reads the
            // changed state when it logs in.
            setup(g.Server.Players.Values.Single());   // 本机存的账号（服务器上已有的玩家）
            g.QuickEnter();
        }

        /// <summary>
        /// Example: energy 5 is below the stage's cost of 6; energy 60 covers the cost, but 5 of
        /// the 5 daily wins are already used. Either way an alert names the reason.
        /// </summary>
        [Theory]
        [InlineData(5, 0, "军令不足")]                 // 当前关（1028）耗 6 军令
        [InlineData(60, 5, "今日胜利次数已满")]        // 关 1028 每日 5 胜
        public void B1_FightRefusedWhenEnergyShortOrDailyWinsUsed(int energy, int winsToday, string alert)
        {
            using (TestGame g = new TestGame())
            {
                EnterWith(g, p => { p[GameServer.Proto.Commom.RolePropertysType.JunLing] = energy; p.StageWinsToday[1028] = winsToday; });
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<AlertBox>()), "AlertBox\n" + g.Host.Screen());
                Assert.Contains(alert, g.Host.Screen());
                // A refused fight must not open the formation screen.
                Assert.False(g.Shows<BuZhenJieMianPanel>());
            }
        }

        /// <summary> 带一位玩家（非好友）的援军打关 1：援军界面选他，开战，点头像后在战场放下援军，打到结算 </summary>
        static GameServerStandIn.Player FightWithHelper(TestGame g)
        {
            g.QuickEnter();
            // The helper is picked by name among the server's other players, so the test fails
            // here if that player is missing or duplicated.
            GameServerStandIn.Player friend = g.Server.Others.Values.Single(o => o.Role.Name == "貂蝉");   // 服务器上的其他玩家，不是好友
            g.Gm(() => RoleMgr.Instance.Level == 6, "PropertyCmd Level 6");   // 6 级开放援军
            OpenCampaign(g);
            g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
            Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhen\n" + g.Host.Screen());
            g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
            Assert.True(g.RunUntil(() => g.Shows<YuanJunJieMianPanel>() && g.Host.Screen().Contains(friend.Role.Name)), "helper listed\n" + g.Host.Screen());
            string cell = "scrollGrid_XuanZheYuanJun/panel/cell(Clone)#4";   // 关羽、张飞、赵云、貂蝉
            // The cell's player name is checked before the click, so a change in list order fails
            // here instead of picking another helper.
            Assert.Contains("txt_PlayerName \"" + friend.Role.Name + "\"", g.Host.Screen(g.PathIn<YuanJunJieMianPanel>(cell)));
            g.Click<YuanJunJieMianPanel>(cell);
            g.Click<YuanJunJieMianPanel>("Low/btn_KaiZhan");
            Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
            string head = "m_main_ui/backup_btn/backup_btn_1/head/m_head";
            Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<BattleUiPanel>(head)).activeInHierarchy, 30f), "backup head\n" + g.Host.Screen());
            // 点援军头像（暂停、显示可放的格子），再点战场上空着的第 5 格（战场场景的地面格子）：头像放大的碰撞体接住这一下
            g.Click<BattleUiPanel>(head);
            Assert.True(g.Host.Click(g.PathIn<BattleUiPanel>(head) + " /BattleScene1/Ground/5"));
            // The helper's army, found by its hero id, must stand in slot 5 before the fight runs
            // on to the result.
            Assert.Equal(5, Singleton<Battle>.Instance.GetArmy(friend.Heroes[0].HeroId).PositionBuZhen);
            Assert.True(g.RunUntil(() => g.Shows<BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
            // The helper is returned so that callers can check its role id and the friend request
            // sent to it.
            return friend;
        }

        [Fact]
        public void B2_FriendReinforcementJoinsTheBattle()
        {
            using (TestGame g = new TestGame())
            {
                GameServerStandIn.Player friend = FightWithHelper(g);
                // The battle's friend army carries the helper's role id.
                Assert.Equal(friend.Role.Id, BattleMgr.Instance.FriendAmry.RoleId);
                Assert.Equal(5, Singleton<Battle>.Instance.GetArmy(friend.Heroes[0].HeroId).PositionBuZhen);
                Assert.True(BattleMgr.Instance.Result.IsWin);
            }
        }

        [Fact]
        public void B4_FriendRequestToTheHelperAfterAWin()
        {
            using (TestGame g = new TestGame())
            {
                GameServerStandIn.Player friend = FightWithHelper(g);
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<BattleResultPanel>("JieSuan/Right/btn_GuanQiaXuanZhe")).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
                g.Click<BattleResultPanel>("JieSuan/Right/btn_GuanQiaXuanZhe");
                // Because the helper is not a friend, leaving a won battle through stage select
                // brings up the friend request panel.
                Assert.True(g.RunUntil(() => g.Shows<FriendRequestPanel>(), 30f), "FriendRequestPanel\n" + g.Host.Screen());
                Assert.Contains("是否申请[d8ce1a]" + friend.Role.Name, g.Host.Screen());
                g.Click<FriendRequestPanel>("Di/ibtn_ShenQing");
                // One poll waits for both the panel to close and the server to record an ask from
                // this role id.
                Assert.True(g.RunUntil(() => !g.Shows<FriendRequestPanel>() && friend.FriendAsks.Contains(RoleMgr.Instance.RoleId), 10f), "asked\n" + g.Host.Screen());   // 申请到了貂蝉那里
            }
        }

        [Fact]
        public void A4_NewPlayerDemoBattleAndName()
        {
            // played: false starts as a new player, so the run is taken through to the naming
            // screen.
            using (TestGame g = new TestGame(played: false))
            {
                g.NewPlayerToNaming();
                g.Host.Type(g.PathIn<SetPlayerNamePanel>("txt_Name"), g.Server.Others.Values.First().Role.Name);   // 已被别的玩家（关羽）用的名字
                g.Click<SetPlayerNamePanel>("ibtn_QueDing");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("该名字已被使用")), "taken\n" + g.Host.Screen());
                // The dice button fills a name into the input; it is read back from the UIInput
                // and must not be empty.
                g.Click<SetPlayerNamePanel>("ibtn_ShaiZi");
                string name = g.View<SetPlayerNamePanel>().transform.Find("txt_Name").GetComponent<UIInput>().value;
                Assert.False(string.IsNullOrEmpty(name));
                g.Click<SetPlayerNamePanel>("ibtn_QueDing");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>(), 60f), "MainUIPanel\n" + g.Host.Screen());
                // The new player is the one whose account differs from the server's preset
                // account.
                GameServerStandIn.Player me = g.Server.Players.Values.Single(p => p.Account != GameServerStandIn.GameServer.PlayerAccount);
                // The chosen name must match on the server and in the client, and so must the role
                // id.
                Assert.Equal(name, me.Role.Name);
                Assert.Equal(me.Role.Id, RoleMgr.Instance.RoleId);
                Assert.Equal(name, RoleMgr.Instance.RoleName);
            }
        }
    }
}
