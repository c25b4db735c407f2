// Jobs C1-C6 (JOBS.md): campaign map, sweep, star chest, star ranking, dungeon (list, fight, reset), tasks; from the start against the stand-in server.
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Battle;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Equipment;
using Assets.Scripts.Login;
using Assets.Scripts.Mission;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the campaign, sweep, star chest, star ranking, dungeon and task screens end to end, one
    /// TestGame per test disposed by a using block. Each test logs in with QuickEnter or
    /// BattleTests.EnterWith. It then taps scene colliders or UI paths and waits with RunUntil for
    /// a panel, screen text or manager state. Assertions compare the client managers (RoleMgr,
    /// BackpackMgr, ChapterMgr, DungeonMgr, TaskMgr) with the player record in g.Server. Screen
    /// dumps are matched as plain text: a label appears as name "value" and a toggle as name (on)
    /// or (off).
    /// </summary>
    public class CampaignTests
    {
        /// <summary> 点主城里的建筑（场景里的 3D 物体，没有 UI 路径）：做射线命中后 MainUIPanel 做的事 </summary>
        /// <summary> 手指点主城的建筑（场景里的 3D 碰撞体） </summary>
        static void TouchBuilding(TestGame g, string name)
        {
            // Host.Click reports whether the collider path was hit, and the building name is
            // passed as the assert message so a miss names the building.
            Assert.True(g.Host.Click("/scenes/scene/ObjColliders/" + name), name);
        }

        /// <summary> 主城点出征：关卡界面（当前章） </summary>
        static void OpenCampaign(TestGame g)
        {
            g.QuickEnter();
            TouchBuilding(g, "zhucheng_cz");
            // The screen dump is the failure message, so a wait that times out shows what was
            // actually on screen.
            Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
            // The panel showing is only the first condition; the fixed half-second wait runs
            // before any caller reads stage labels from the screen.
            g.Wait(0.5f);
        }

        [Fact]
        public void C1_CampaignMap()
        {
            using (TestGame g = new TestGame())
            {
                OpenCampaign(g);
                // The dump is a snapshot, so it is taken once for the three label checks and taken
                // again after every click.
                string s = g.Host.Screen();
                Assert.Contains("txt_Name \"第二章 虎牢关\"", s);   // 第一章已通关：打开当前章
                Assert.Contains("txt_ZhanLveQianYan \"汜水关\"", s);
                Assert.Contains("txt_MeiRi \"首胜\"", s);
                // Level 1 is below the level 9 the elite switch needs, so this click is expected
                // to be refused.
                g.Click<GuanQiaJieMianPanel>("Left/ZhangJieNanDu/btn_TelvarelYing");   // 精英：9 级开放
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("指挥官等级9级")), g.Host.Screen());
                // IsDiff staying false shows the refused switch also left ChapterMgr on normal
                // difficulty, not just the toggle buttons.
                Assert.False(ChapterMgr.Instance.IsDiff);
                Assert.Contains("btn_PuTong (on)", g.Host.Screen());   // 同组的开关：普通开回来，精英随之关掉
                Assert.Contains("btn_TelvarelYing (off)", g.Host.Screen());
                // Clicking the alert background closes the level notice so the next click reaches
                // the chapter panel.
                g.Click<AlertBox>("m_alert/m_bg");
                g.Click<GuanQiaJieMianPanel>("ZY/btn_Previous");   // 上一章，选第一关
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("txt_Name \"第一章 桃园结义\"")), g.Host.Screen());
                // Selecting stage one fills the detail side; its energy cost of 6 is the per-sweep
                // cost that C2's numbers depend on.
                g.Click<GuanQiaJieMianPanel>("Bk/GuanKaIcon(Clone)/GuanKa/GuanQiaiIcon/HeadIcon");
                s = g.Host.Screen();
                Assert.Contains("txt_ZhanLveQianYan \"黄巾前哨\"", s);
                Assert.Contains("txt_MeiRi \"每日掉落\"", s);
                Assert.Contains("txt_TiLinergy \"6\"", s);
            }
        }
    
        [Fact]
        public void C2_SweepClearedStage()
        {
            using (TestGame g = new TestGame())
            {
                OpenCampaign(g);
                // The experience is written to the server record after login; the level asserts
                // below show the sweep is computed from that record: 80 + 24 = 104, which reaches
                // the 100 needed for level 2.
                g.Server.Players.Values.Single()[GameServer.Proto.Commom.RolePropertysType.Exp] = 80;   // 打过几关攒下的经验（升 2 级要 100）
                g.Click<GuanQiaJieMianPanel>("ZY/btn_Previous");
                g.Wait(0.2f);
                g.Click<GuanQiaJieMianPanel>("Bk/GuanKaIcon(Clone)/GuanKa/GuanQiaiIcon/HeadIcon");
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_ShaoDang");
                Assert.True(g.RunUntil(() => g.Shows<SaoDangPanel>()), "SaoDangPanel\n" + g.Host.Screen());
                Assert.Contains("txt_CiShu \"5\"", g.Host.Screen());   // 5 张扫荡符
                // The ticket count caps the sweep: Add from 5 asks for 6 and is refused with the
                // notice, and after the alert one Minus leaves 4 sweeps, costing 4 × 6 = 24
                // energy.
                g.Click<SaoDangPanel>("MidUp/btn_Add");
                Assert.Contains("扫荡符只够扫荡5次", g.Host.Screen());
                g.Click<AlertBox>("m_alert/m_bg");
                g.Click<SaoDangPanel>("MidUp/btn_minus");
                Assert.Contains("txt_NeLiangXH \"消耗能量： 24\"", g.Host.Screen());
                g.Click<SaoDangPanel>("btn_QueDing");
                Assert.True(g.RunUntil(() => g.Shows<SaoDangResultPanel>()), "SaoDangResultPanel\n" + g.Host.Screen());
                g.Wait(0.2f);
                string s = g.Host.Screen();
                Assert.Contains("txt_TelvarelYanZhi \"24\"", s);   // 4 次 × 6 经验
                Assert.Contains("Icon [dna_1]", s);                  // 第一关的掉落
                // Four of the five tickets are used, so the server keeps 1 of item 9001, and the
                // client backpack below must agree.
                Assert.Equal(1, g.Server.Players.Values.Single().Items[9001]);
                // Energy starts at 60, so four sweeps at 6 each leave 60 − 24 = 36.
                Assert.Equal(60 - 24, RoleMgr.Instance.JunLing);
                // 所得即刻到手：扫荡符、掉落（4 × 100 水晶、将魂）、经验（80 + 24 升到 2 级）；关闭结果界面弹出升级
                Assert.Equal(1, BackpackMgr.Instance.Items[9001].Count);
                Assert.Equal(5 + 4, BackpackMgr.Instance.Items[3001].Count);
                Assert.Equal(120 + 400, RoleMgr.Instance.LiangShi);
                Assert.Equal(2, RoleMgr.Instance.Level);
                g.Click<SaoDangResultPanel>("btn_Close");
                Assert.True(g.RunUntil(() => g.Shows<RoleLevelUpPanel>()), "RoleLevelUpPanel\n" + g.Host.Screen());
                // PathIn with an empty suffix gives the panel path ending in a slash; trimming it
                // lets Host.Click hit the panel root, which closes the level-up panel.
                Assert.True(g.Host.Click(g.PathIn<RoleLevelUpPanel>("").TrimEnd('/')));   // 升级界面关闭：还剩 1 张扫荡符，再扫一次
                Assert.True(g.RunUntil(() => g.Shows<SaoDangPanel>()), "SaoDangPanel\n" + g.Host.Screen());
                // No Add or Minus this time, so the sweep runs with the single remaining ticket.
                g.Click<SaoDangPanel>("btn_QueDing");
                Assert.True(g.RunUntil(() => g.Shows<SaoDangResultPanel>()), "SaoDangResultPanel\n" + g.Host.Screen());
                g.Click<SaoDangResultPanel>("btn_Close");   // 扫荡符用完：回到这一关的章节
                // Both conditions are checked together so the wait cannot pass on a frame where
                // the result panel is still up over the chapter map.
                Assert.True(g.RunUntil(() => !g.Shows<SaoDangResultPanel>() && g.Shows<GuanQiaJieMianPanel>()), g.Host.Screen());
                Assert.Contains("txt_Name \"第一章 桃园结义\"", g.Host.Screen());
            }
        }

        [Fact]
        public void C3_ClaimChapterStarChest()
        {
            using (TestGame g = new TestGame())
            {
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("ZY/btn_Previous");
                g.Wait(0.2f);
                // ChuJiBXIcon is the first star chest of chapter one, opened after moving back a
                // chapter.
                g.Click<GuanQiaJieMianPanel>("Left/LowLeft/BuJiXiang/ChuJiBXIcon");
                Assert.True(g.RunUntil(() => g.Shows<BaoXiangAwardPanel>()), "BaoXiangAwardPanel\n" + g.Host.Screen());
                Assert.Contains("txt_ShuLiang \"500\"", g.Host.Screen());   // 3 星宝箱
                g.Click<BaoXiangAwardPanel>("btn_LingQu");
                Assert.True(g.RunUntil(() => g.Shows<UIGoodsTips>()), "UIGoodsTips\n" + g.Host.Screen());
                Assert.Contains("Num \"500\"", g.Host.Screen());
                // GetChapter(101, false) reads the normal-difficulty chapter record: the claim
                // sets slot 0 of Rewards and leaves slot 2 unset.
                Assert.True(ChapterMgr.Instance.GetChapter(101, false).Rewards[0]);
                Assert.Equal(120 + 500, RoleMgr.Instance.LiangShi);   // 宝箱所得到手
                Assert.False(ChapterMgr.Instance.GetChapter(101, false).Rewards[2]);
            }
        }

        [Fact]
        public void C4_StarRanking()
        {
            using (TestGame g = new TestGame())
            {
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Left/XingJiBang/btn_PuTongBang");
                // The wait keys on the star-count label of 8 instead of the panel type, so it
                // passes only after the ranking data has filled the panel.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("txt_XXShuLiang \"8\"")), "StarRankPanel\n" + g.Host.Screen());
                Assert.Contains("txt_playerName \"" + RoleMgr.Instance.RoleName + "\"", g.Host.Screen());
                Assert.Contains("txt_NiDePaiMing \"你的排名： ", g.Host.Screen());   // 第 1 至 10 名在奖励名次内
                g.Click<StarRankPanel>("Above/btn_PMJiangLi");   // 排名奖励表
                Assert.True(g.RunUntil(() => g.Shows<StarRankHelpPanel>()), "StarRankHelpPanel\n" + g.Host.Screen());
                Assert.Contains("第1至10名可领奖励", g.Host.Screen());
            }
        }
    
        [Fact]
        public void C5_DungeonListFightAndReset()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                TouchBuilding(g, "zhucheng_zy");
                // Requiring DungeonMgr to hold items makes the label checks below run after
                // dungeon data arrived, not merely after the panel opened.
                Assert.True(g.RunUntil(() => g.Shows<UIBeginWar>() && DungeonMgr.Instance.Items.Count > 0), "UIBeginWar\n" + g.Host.Screen());
                g.Wait(0.2f);
                Assert.Contains("txt_GuanKaMing \"平定黄巾\"", g.Host.Screen());
                Assert.Contains("txt_GuanShu \"2/3\"", g.Host.Screen());   // 打到第 2 关
                Assert.Contains("txt_ShuLiang \"120\"", g.Host.Screen());   // 当前关（第 2 关）掉落的水晶
                // bnt_Jian under Note1/0 is the reset button on the first dungeon cell; it asks
                // for confirmation before resetting.
                g.Click<UIBeginWar>("GuanKaIcon/Note1/0/bnt_Jian");           // 重置进度
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "MessageBoxShort\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                // The reset must clear both the client DungeonMgr items and the server player's
                // Dungeons map.
                Assert.True(g.RunUntil(() => DungeonMgr.Instance.Items.Count == 0), "reset");
                Assert.Empty(g.Server.Players.Values.Single().Dungeons);
                g.Click<UIBeginWar>("Right/Bottom Right/bnt_ChuZheng");       // 打下一关：布阵
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhenJieMianPanel\n" + g.Host.Screen());
                // 重新开这场战役：用掉一次挑战机会（战役界面左边的图标）
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                // The fight is not played out; the test waits only for the server's
                // DungeonHookCount to reach 2 after the start button is pressed.
                Assert.True(g.RunUntil(() => g.Server.Players.Values.Single().DungeonHookCount == 2), "hook");
            }
        }
    
        /// <summary> 第二个战役（名字 1 的一格）打到第 2 关也能重置 </summary>
        [Fact]
        public void C5_SecondDungeonReset()
        {
            using (TestGame g = new TestGame())
            {
                // The callback seeds the server player: dungeon 2 gets a save at IndexCur 1 and a
                // plan with IndexHis 1, and the wait below confirms DungeonMgr received key 2.
                BattleTests.EnterWith(g, p =>
                {
                    p.Dungeons[2] = new GameServer.Proto.Protocol.MsgTBattleStageSave { ID = 2, IndexCur = 1 };
                    p.DungeonPlans[2] = new GameServer.Proto.Protocol.MsgTBattleStageInfo { ID = 2, IndexHis = 1 };
                });
                TouchBuilding(g, "zhucheng_zy");
                Assert.True(g.RunUntil(() => g.Shows<UIBeginWar>() && DungeonMgr.Instance.Items.ContainsKey(2)), "UIBeginWar\n" + g.Host.Screen());
                g.Wait(0.2f);
                // Note2/1 addresses the second dungeon's cell, named 1, instead of Note1/0 used by
                // the first reset test.
                g.Click<UIBeginWar>("GuanKaIcon/Note2/1/bnt_Jian");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "MessageBoxShort\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                // Only the server map losing key 2 is awaited; the screen dump is attached in case
                // it never does.
                Assert.True(g.RunUntil(() => !g.Server.Players.Values.Single().Dungeons.ContainsKey(2)), "reset\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void C5_DungeonStageFoughtKeepsHeroHp()
        {
            using (TestGame g = new TestGame())
            {
                // 练到 20 级的武将打战役 1 的第 2 关（种子：第 1 关已过，武将只剩一半血）
                BattleTests.EnterWith(g, p => { foreach (GameServer.Proto.Protocol.Hero h in p.Heroes) h.Level = 20; });
                TouchBuilding(g, "zhucheng_zy");
                Assert.True(g.RunUntil(() => g.Shows<UIBeginWar>() && DungeonMgr.Instance.Items.Count > 0), "UIBeginWar\n" + g.Host.Screen());
                g.Wait(0.2f);
                // Energy and crystal are captured before the fight so the later check is relative:
                // energy − 6 and crystal + 120.
                long energy = RoleMgr.Instance.JunLing, crystal = RoleMgr.Instance.LiangShi;
                g.Click<UIBeginWar>("Right/Bottom Right/bnt_ChuZheng");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhenJieMianPanel\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Battle battle = Singleton<Battle>.Instance;
                // Up to 60 seconds are allowed for the attacker armies to spawn before their Hp is
                // read.
                Assert.True(g.RunUntil(() => battle.GetAttackerMainArmies().Count > 0, 60f), "battle\n" + g.Host.Screen());
                // 守方是第 2 关（1026）的怪物，武将带着记下的一半血上阵
                Assert.Equal(102, battle.MonsterId);
                // Every attacking army must enter with Hp exactly HpMax / 2, the half blood
                // carried over from the seeded first stage.
                Assert.All(battle.GetAttackerMainArmies(), a => Assert.Equal(a.HpMax / 2, a.Hp));
                // Up to 300 seconds are allowed for the fight; the level-20 heroes from EnterWith
                // are expected to win.
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                Assert.True(Assets.Scripts.BattleView.BattleMgr.Instance.Result.IsWin);
                // 战役界面所示：该关耗 6 军令，掉落（120 水晶…）到手；结算的关卡在普通章节 101 里（章节 id 100-9999 为普通）
                Assert.True(g.RunUntil(() => RoleMgr.Instance.JunLing == energy - 6 && RoleMgr.Instance.LiangShi == crystal + 120), "energy and drops");
                Assert.Equal(101, Assets.Scripts.BattleView.BattleMgr.Instance.Result.StageInfo.ChapteId);
                // 进到第 3 关；剩余血量记在服务器，推给客户端（下一关按它上阵）
                GameServer.Proto.Protocol.MsgTBattleStageSave save = g.Server.Players.Values.Single().Dungeons[1];
                Assert.Equal(2, save.IndexCur);
                // Blood between 0.01 and 0.5 means every hero survived and none ended above the
                // half it entered with.
                Assert.All(save.heros.Values, h => Assert.InRange(h.Blood, 0.01f, 0.5f));
                // Client blood values, keyed by HeroID, must equal the server save exactly.
                Assert.All(DungeonMgr.Instance.Items[1].heros.Values, h => Assert.Equal(save.heros[h.HeroID].Blood, h.Blood));
                // 战役选择：回到战役界面，第 3 关，最高记录第 2 关
                string back = g.PathIn<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_GuanQiaXuanZhe");
                // The stage-select button becomes active some time after the result panel shows,
                // so its activeInHierarchy is awaited before clicking.
                Assert.True(g.RunUntil(() => g.Host.Find(back).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
                g.Host.Click(back);
                // IndexCur 2 in the save above is what the panel shows as stage 3/3.
                Assert.True(g.RunUntil(() => g.Shows<UIBeginWar>() && g.Host.Screen().Contains("txt_GuanShu \"3/3\""), 30f), "UIBeginWar\n" + g.Host.Screen());
                Assert.Contains("最高记录：第2关", g.Host.Screen());
            }
        }

        [Fact]
        public void C6_TasksClaimAndGoto()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Gm gets the condition to wait for and the command to send; level 10 is required
                // for tasks.
                g.Gm(() => RoleMgr.Instance.Level == 10, "PropertyCmd Level 10");   // 任务 10 级开放
                g.Click<MainUIPanel>("UITitlePanel/QB/btn_XiaLa");   // 下拉菜单
                g.Wait(0.5f);
                g.Click<MainUIPanel>("UITitlePanel/QB/Border/btn_RW");
                Assert.True(g.RunUntil(() => g.Shows<UIMissionDayPanel>()), "UIMissionDayPanel\n" + g.Host.Screen());
                g.Wait(0.5f);
                Assert.Contains("txt_Title \"日常出征\"", g.Host.Screen());
                Assert.Contains("1ckb_Day (on)", g.Host.Screen());   // 日页签亮着
                // Row 1 of the daily grid is the task whose claim pays 200 crystal.
                g.Click<UIMissionDayPanel>("scrollGrid_ScrollView/grid_Grid/1/bnt_Get");   // 领奖
                Assert.True(g.RunUntil(() => g.Shows<UIGoodsTips>()), "UIGoodsTips\n" + g.Host.Screen());
                Assert.Contains("Num \"200\"", g.Host.Screen());
                // TaskMgr.Items[0].Items[1] is the row claimed above, and eState 2 is checked as
                // its claimed state.
                Assert.Equal(2, TaskMgr.Instance.Items[0].Items[1].eState);   // 已领取
                Assert.True(g.RunUntil(() => RoleMgr.Instance.LiangShi == 120 + 200), "reward");   // 奖励到手
                // Once claimed, the row's title no longer appears in the dump.
                Assert.DoesNotContain("日常出征", g.Host.Screen());
                g.Click<UIMissionMainPanel>("Obj/Marginbutton/2ckb_Week");   // 每周任务：前往出征
                Assert.True(g.RunUntil(() => g.Shows<UIMissionWeekPanel>()), "UIMissionWeekPanel\n" + g.Host.Screen());
                // Row 11 of the weekly grid carries the go-to button that leads to the campaign
                // map.
                g.Click<UIMissionWeekPanel>("scrollGrid_ScrollView/grid_Grid/11/bnt_Goto");
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
                Assert.False(g.Shows<UIMissionWeekPanel>());   // 任务界面连同页签关掉，不压在关卡地图上
            }
        }
    }
}
