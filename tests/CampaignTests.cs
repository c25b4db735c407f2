// Jobs C1-C6 (JOBS.md): campaign map, sweep, star chest, star ranking, dungeon, tasks; from the start against the stand-in server.
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Mission;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CampaignTests
    {
        /// <summary> 点主城里的建筑（场景里的 3D 物体，没有 UI 路径）：做射线命中后 MainUIPanel 做的事 </summary>
        /// <summary> 手指点主城的建筑（场景里的 3D 碰撞体） </summary>
        static void TouchBuilding(TestGame g, string name)
        {
            Assert.True(g.Host.Click("/scenes/scene/ObjColliders/" + name), name);
        }

        /// <summary> 主城点出征：关卡界面（当前章） </summary>
        static void OpenCampaign(TestGame g)
        {
            g.QuickEnter();
            TouchBuilding(g, "zhucheng_cz");
            Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
            g.Wait(0.5f);
        }

        /// <summary> 界面预制体（占位）：代码按序号取的子物体在这里先按预制体的样子放好 </summary>
        static Transform Prefab(string view)
        {
            return ((GameObject)Resources.Load(ViewManager.VIEW_PREFAB_PATH + "/" + view, typeof(GameObject))).transform;
        }

        [Fact]
        public void C1_CampaignMap()
        {
            using (TestGame g = new TestGame())
            {
                OpenCampaign(g);
                string s = g.Host.Screen();
                Assert.Contains("txt_Name \"第二章 虎牢关\"", s);   // 第一章已通关：打开当前章
                Assert.Contains("txt_ZhanLveQianYan \"汜水关\"", s);
                Assert.Contains("txt_MeiRi \"首胜\"", s);
                g.Click<GuanQiaJieMianPanel>("Left/ZhangJieNanDu/btn_TelvarelYing");   // 精英：9 级开放
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("指挥官等级9级")), g.Host.Screen());
                Assert.False(ChapterMgr.Instance.IsDiff);
                g.Click<AlertBox>("m_alert/m_bg");
                g.Click<GuanQiaJieMianPanel>("ZY/btn_Previous");   // 上一章，选第一关
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("txt_Name \"第一章 桃园结义\"")), g.Host.Screen());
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
                g.Click<GuanQiaJieMianPanel>("ZY/btn_Previous");
                g.Wait(0.2f);
                g.Click<GuanQiaJieMianPanel>("Bk/GuanKaIcon(Clone)/GuanKa/GuanQiaiIcon/HeadIcon");
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_ShaoDang");
                Assert.True(g.RunUntil(() => g.Shows<SaoDangPanel>()), "SaoDangPanel\n" + g.Host.Screen());
                Assert.Contains("txt_CiShu \"5\"", g.Host.Screen());   // 5 张扫荡符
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
                Assert.Equal(1, g.Server.Players.Values.Single().Items[9001]);
                Assert.Equal(60 - 24, RoleMgr.Instance.JunLing);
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
                g.Click<GuanQiaJieMianPanel>("Left/LowLeft/BuJiXiang/ChuJiBXIcon");
                Assert.True(g.RunUntil(() => g.Shows<BaoXiangAwardPanel>()), "BaoXiangAwardPanel\n" + g.Host.Screen());
                Assert.Contains("txt_ShuLiang \"500\"", g.Host.Screen());   // 3 星宝箱
                g.Click<BaoXiangAwardPanel>("btn_LingQu");
                Assert.True(g.RunUntil(() => g.Shows<UIGoodsTips>()), "UIGoodsTips\n" + g.Host.Screen());
                Assert.Contains("Num \"500\"", g.Host.Screen());
                Assert.True(ChapterMgr.Instance.GetChapter(1, false).Rewards[0]);
                Assert.False(ChapterMgr.Instance.GetChapter(1, false).Rewards[2]);
            }
        }

        [Fact]
        public void C4_StarRanking()
        {
            using (TestGame g = new TestGame())
            {
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Left/XingJiBang/btn_PuTongBang");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("txt_XXShuLiang \"8\"")), "StarRankPanel\n" + g.Host.Screen());
                Assert.Contains("txt_playerName \"" + RoleMgr.Instance.RoleName + "\"", g.Host.Screen());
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
                Assert.True(g.RunUntil(() => g.Shows<UIBeginWar>() && DungeonMgr.Instance.Items.Count > 0), "UIBeginWar\n" + g.Host.Screen());
                g.Wait(0.2f);
                Assert.Contains("txt_GuanKaMing \"平定黄巾\"", g.Host.Screen());
                Assert.Contains("txt_GuanShu \"2/3\"", g.Host.Screen());   // 打到第 2 关
                Assert.Contains("txt_ShuLiang \"120\"", g.Host.Screen());   // 当前关（第 2 关）掉落的水晶
                g.Click<UIBeginWar>("GuanKaIcon/Note1/0/bnt_Jian");           // 重置进度
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "MessageBoxShort\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                Assert.True(g.RunUntil(() => DungeonMgr.Instance.Items.Count == 0), "reset");
                Assert.Empty(g.Server.Players.Values.Single().Dungeons);
                g.Click<UIBeginWar>("Right/Bottom Right/bnt_ChuZheng");       // 打下一关：布阵
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhenJieMianPanel\n" + g.Host.Screen());
            }
        }
    
        [Fact]
        public void C6_TasksClaimAndGoto()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Gm(() => RoleMgr.Instance.Level == 10, "PropertyCmd Level 10");   // 任务 10 级开放
                // 任务界面预制体的页签（代码逐个取 Marginbutton 的子物体，按名字首位数字对应页签）
                foreach (string tab in new[] { "0", "1ckb_Day", "2ckb_Week", "3ckb_Achievement" })
                    Prefab("UIMissionMainPanel").Find("Obj/Marginbutton/" + tab);
                foreach (string list in new[] { "UIMissionDayPanel", "UIMissionWeekPanel" })
                    Prefab(list).Find("scrollGrid_ScrollView/grid_Grid/0/RewardsList/0");   // 列表的第一个任务条与其奖励格
                g.Click<MainUIPanel>("UITitlePanel/QB/btn_XiaLa");   // 下拉菜单
                g.Wait(0.5f);
                g.Click<MainUIPanel>("UITitlePanel/QB/Border/btn_RW");
                Assert.True(g.RunUntil(() => g.Shows<UIMissionDayPanel>()), "UIMissionDayPanel\n" + g.Host.Screen());
                g.Wait(0.5f);
                Assert.Contains("txt_Title \"日常出征\"", g.Host.Screen());
                g.Click<UIMissionDayPanel>("scrollGrid_ScrollView/grid_Grid/1/bnt_Get");   // 领奖
                Assert.True(g.RunUntil(() => g.Shows<UIGoodsTips>()), "UIGoodsTips\n" + g.Host.Screen());
                Assert.Contains("Num \"200\"", g.Host.Screen());
                Assert.Equal(2, TaskMgr.Instance.Items[0].Items[1].eState);   // 已领取
                Assert.DoesNotContain("日常出征", g.Host.Screen());
                g.Click<UIMissionMainPanel>("Obj/Marginbutton/2ckb_Week");   // 每周任务：前往出征
                Assert.True(g.RunUntil(() => g.Shows<UIMissionWeekPanel>()), "UIMissionWeekPanel\n" + g.Host.Screen());
                g.Click<UIMissionWeekPanel>("scrollGrid_ScrollView/grid_Grid/11/bnt_Goto");
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
            }
        }
    }
}
