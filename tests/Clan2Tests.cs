// Leftovers of G1 (arena revenge) and C1 (elite chapters), from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Chapter;
using Assets.Scripts.JJC;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Clan2Tests
    {
        [Fact]
        public void G1_ArenaRevengeFromLog()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Wait(1f);
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_jjc"));
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangPanel>() && g.Host.Screen().Contains("竞技对手3[-]")), "log\n" + g.Host.Screen());
                // 被竞技对手3 指定挑战并输掉的战报：发动反击 → 对手卡片 → 布阵
                // （UIScrollPanel 先找 "cell"，空白占位预制体上总能找到，所以战报格子是 cell 的克隆）
                g.Click<TelvarelJiChangPanel>("Obj/scp_BattleLog/panel/cell(Clone)/FaDongFanJi");
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangTiaoZhan>()), "opponent card\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>(), 20f), "formation\n" + g.Host.Screen());
                Assert.Equal(GameServer.Proto.Commom.EnumJjcBattleType.EJBT_FIGHT_BACK, ((JJCBattleContext)BattleMgr.Instance.Context.UserData).JjcBattleType);
            }
        }

        [Fact]
        public void C1_EliteChaptersOpenAfterChapterThreeAtLevelNine()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Gm(() => RoleMgr.Instance.Level == 9 && ChapterMgr.Instance.IsStageClear(1029, false), "PropertyCmd Level 9", "StageCmd 1029");   // 9 级，第三章（末关 1029）已通
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_cz"));
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "campaign\n" + g.Host.Screen());
                g.Click<GuanQiaJieMianPanel>("Left/ZhangJieNanDu/btn_TelvarelYing");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("黄巾前哨（精英）")), "elite\n" + g.Host.Screen());
                Assert.True(ChapterMgr.Instance.IsDiff);
            }
        }
    }
}
