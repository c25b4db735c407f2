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
    /// <summary>
    /// Plays two leftover cases through the screens, starting from main-city colliders and waiting
    /// on panels or screen text with RunUntil. The arena test starts a counter-attack from a battle
    /// log entry, checks the battle context type, fights, and then checks that no log row still
    /// offers a counter-attack. The elite test reaches level 9 and clears stage 1029 with GM
    /// commands, then checks that the elite switch opens elite stages.
    /// </summary>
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
                // Waiting for the opponent's name in the dump makes sure the log rows exist before
                // the counter-attack button is clicked.
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangPanel>() && g.Host.Screen().Contains("竞技对手3[-]")), "log\n" + g.Host.Screen());
                // 被竞技对手3 指定挑战并输掉的战报：发动反击 → 对手卡片 → 布阵
                // （UIScrollPanel 先找 "cell"，空白占位预制体上总能找到，所以战报格子是 cell 的克隆）
                g.Click<TelvarelJiChangPanel>("Obj/scp_BattleLog/panel/cell(Clone)/FaDongFanJi");
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangTiaoZhan>()), "opponent card\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>(), 20f), "formation\n" + g.Host.Screen());
                // Context.UserData is cast to JJCBattleContext; the battle type must be the
                // fight-back kind, not an ordinary challenge.
                Assert.Equal(GameServer.Proto.Commom.EnumJjcBattleType.EJBT_FIGHT_BACK, ((JJCBattleContext)BattleMgr.Instance.Context.UserData).JjcBattleType);
                // 打完回竞技场：那条战报已反击过，不再有反击按钮
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                // btn_XiaYiBu turns active only after the result panel appears, so its
                // activeInHierarchy is awaited before the click.
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_XiaYiBu")).activeInHierarchy, 30f), "next\n" + g.Host.Screen());
                g.Click<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_XiaYiBu");
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangPanel>() && g.Host.Screen().Contains("竞技对手3[-]")), "arena\n" + g.Host.Screen());
                // Filtering on the name cell(Clone) keeps the real log rows and drops the
                // template; two rows are expected, and no ReAttack may be active.
                JJCBattleLogCell[] logs = g.View<TelvarelJiChangPanel>().GetComponentsInChildren<JJCBattleLogCell>().Where(l => l.name == "cell(Clone)").ToArray();
                Assert.Equal(2, logs.Length);
                Assert.All(logs, l => Assert.False(l.ReAttack.activeSelf));
            }
        }

        [Fact]
        public void C1_EliteChaptersOpenAfterChapterThreeAtLevelNine()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Both commands are sent in one Gm call, and the wait needs both the level and the
                // cleared stage.
                g.Gm(() => RoleMgr.Instance.Level == 9 && ChapterMgr.Instance.IsStageClear(1029, false), "PropertyCmd Level 9", "StageCmd 1029");   // 9 级，第三章（末关 1029）已通
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_cz"));
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "campaign\n" + g.Host.Screen());
                g.Click<GuanQiaJieMianPanel>("Left/ZhangJieNanDu/btn_TelvarelYing");
                // The elite version of the first stage carries the elite suffix, and IsDiff
                // confirms the switch took effect.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("黄巾前哨（精英）")), "elite\n" + g.Host.Screen());
                Assert.True(ChapterMgr.Instance.IsDiff);
            }
        }
    }
}
