// Jobs B1-B4 and A4 (JOBS.md): from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.Battle;
using Assets.Scripts.BattleView;
using Assets.Scripts.UI;
using Assets.Scripts.Chapter;
using Assets.Scripts.BuZhen;
using Assets.Scripts.GameBattleResult;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        /// <summary> 主界面 → 出征（征战建筑）→ 关卡地图 </summary>
        static void OpenCampaign(TestGame g)
        {
            MainUIPanel main = g.View<MainUIPanel>();
            main.BuildingBaseInfos["zhucheng_cz"](g.Host.Find(g.PathIn<MainUIPanel>("zhucheng_cz")) ?? main.gameObject);
            Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
        }

        /// <summary> 开战动画片尾的动画事件（替身引擎不播动画）：TellKaiZhanAniOver.TellKaiZhanOver </summary>
        static void KaiZhanAnimationEnds(TestGame g)
        {
            g.Host.Find(g.PathIn<KaiZhanPanel>("KaiZhan")).AddComponent<TellKaiZhanAniOver>().TellKaiZhanOver();
        }

        [Fact]
        public void B1_FightChapterStageToResult()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                OpenCampaign(g);
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "BuZhen\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
                KaiZhanAnimationEnds(g);
                Assert.True(g.RunUntil(() => g.Shows<BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                System.Console.WriteLine(g.Host.Screen());
                Assert.False(true);
            }
        }
    }
}
