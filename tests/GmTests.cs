// Job G4 (JOBS.md): the GM screen from the main UI's GmRoot, and what its commands open from the start (the
// ten-recruit's agate, D6), against the stand-in server.
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.Chapter;
using Assets.Scripts.Equipment;
using Assets.Scripts.Role;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Opens the tool panel from the main UI's GmRoot, closes it, and then sends text commands
    /// through g.Gm, checking what they did on the client and on the server's player record. Gm
    /// receives a condition on client managers together with the command strings. The second test
    /// uses a Gm grant of agate to afford a ten-hero recruit after first using up the three free
    /// single picks.
    /// </summary>
    public class GmTests
    {
        [Fact]
        public void G4_GmScreenRunsTheCommandsOnThePlayer()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                // GmRoot is clicked by host path because it does not belong to any panel.
                Assert.True(g.Host.Click("GmRoot/ToolRoot"));
                // The main panel is hidden while the tool panel is shown, and it comes back when
                // the tool panel is closed.
                Assert.True(g.RunUntil(() => g.Shows<ToolRootPanel>() && !g.Shows<MainUIPanel>()), "ToolRootPanel\n" + g.Host.Screen());
                g.Click<ToolRootPanel>("Btn_Close");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>()), "MainUIPanel\n" + g.Host.Screen());
                // 5 级（上阵 5 人、武将 50 级封顶）、10 张扫荡符、5 级张飞、两件铁甲、通关到第三章；没有的武将不给
                int equips = EquipmentMgr.Instance.Equipments.Count;
                // Each part of the condition matches one command; BackpackMgr's 9001 count of 15
                // after GoodCmd adds 10 means 5 were held before.
                g.Gm(() => RoleMgr.Instance.Level == 5 && FormationMgr.Instance.MaxHeroNum == 5 && BackpackMgr.Instance.Items[9001].Count == 15
                        && HeroMgr.Instance.GetAllList().Any(h => h.CfgId == 1051 && h.Level == 5) && EquipmentMgr.Instance.Equipments.Count == equips + 2 && ChapterMgr.Instance.IsStageClear(1029, false),
                    "PropertyCmd Level 5", "GoodCmd 9001 10", "CardCmd 1051 5", "EquipCmd 5011 2", "StageCmd 1029", "CardCmd 9999");
                Assert.Equal(50, FormationMgr.Instance.MaxLv);
                Assert.Equal(5, p.Role.Lv);
                // Clearing up to 1029 must also leave the earlier stage 1028 with three stars on
                // the server.
                Assert.Equal(3, p.StageStars[1028]);
                // CardCmd 9999 must not add a hero to the server's list.
                Assert.DoesNotContain(p.Heroes, h => h.TypeId == 9999);
            }
        }

        [Fact]
        public void D6_TenRecruitWithTheAgateFromGm()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                // Adding 2480 reaches exactly 2500, so 20 were held before.
                g.Gm(() => BackpackMgr.Instance.Items[9000].Count == 2500, "GoodCmd 9000 2480");   // 十连 2500 玛瑙
                // The recruit building is opened by clicking its collider in the 3D scene.
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_xkzy"), "zhucheng_xkzy");
                Assert.True(g.RunUntil(() => g.Shows<DrunkeryPanel>()), "DrunkeryPanel\n" + g.Host.Screen());
                g.Click<DrunkeryPanel>("Left/TenTimePick/BtnPick");
                Assert.True(g.RunUntil(() => g.Shows<RecruitPanel>()), "RecruitPanel\n" + g.Host.Screen());
                // 十连按钮在今天的 3 次免费单抽用完后出现；抽到武将时点一下屏幕看下一个
                GameObject pick = g.Host.Find(g.PathIn<RecruitPanel>("PlatformPos/UI/Pick")), model = g.Host.Find(g.PathIn<RecruitPanel>("Model3D"));
                for (int i = 0; i < 3; i++)
                {
                    g.Click<RecruitPanel>("PlatformPos/UI/Pick/PickHeroBtn/PickHeroBtn");
                    // After each single pick, either the drawn hero's model shows or the pick
                    // buttons come back.
                    Assert.True(g.RunUntil(() => model.activeSelf || pick.activeSelf), "single " + i + "\n" + g.Host.Screen());
                    // A shown model is dismissed by clicking it, and then the test waits for the
                    // buttons.
                    if (model.activeSelf) Assert.True(g.Host.Click("/UI Root/" + g.PathIn<RecruitPanel>("Model3D")));
                    Assert.True(g.RunUntil(() => pick.activeSelf), "after single " + i + "\n" + g.Host.Screen());
                }
                g.Click<RecruitPanel>("PlatformPos/UI/Pick/PickTenHeroBtn");
                // Spending all 2500 agate removes the 9000 entry instead of leaving it at zero, on
                // the client and on the server.
                Assert.True(g.RunUntil(() => !BackpackMgr.Instance.Items.ContainsKey(9000)), "ten\n" + g.Host.Screen());
                Assert.False(p.Items.ContainsKey(9000));
                Assert.Equal(0, p.ChuJiFreeTimes);
            }
        }
    }
}
