// Jobs G1 (arena fight) and D6 (tavern refusal): from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.GameBattleResult;
using Assets.Scripts.JJC;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs two player flows from login through clicks on screen paths, checking after each step
    /// both the client's managers and the server's record of the player.
    /// </summary>
    public class ArenaTests
    {
        /// <summary>
        /// The test does not fix the fight's outcome: it reads IsWin after the battle and derives
        /// every later expectation from it.
        /// </summary>
        [Fact]
        public void G1_ArenaChallengeFoughtToTheResult()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Single requires exactly one player on the server here; later asserts read p
                // again to see what the fight changed.
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                g.Wait(1f);
                // The server's 1000 points are the base from which the result is judged.
                Assert.Equal(1000, p[RolePropertysType.JjcPoints]);
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_jjc"));
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangPanel>() && g.Host.Screen().Contains("竞技对手1")), "arena\n" + g.Host.Screen());
                g.Wait(0.5f);
                g.Click<TelvarelJiChangPanel>("Obj/WuJiangXuanZe1/Head");   // 第一名对手：卡片，倒计时后布阵
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>(), 20f), "formation\n" + g.Host.Screen());
                g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
                Assert.True(g.RunUntil(() => g.Shows<KaiZhanPanel>(), 60f), "KaiZhanPanel\n" + g.Host.Screen());
                // 守方是该对手的阵容
                Assert.Equal(g.Server.ArenaPlayers[0].CfgId, Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(g.Server.ArenaTeams[g.Server.ArenaPlayers[0].Id][0].Id).CfgId);
                Assert.True(g.RunUntil(() => g.Shows<BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
                // Example: on a win the test expects 1020 points, the log text for a rise to 1020
                // and a 100.0% win rate; on a loss it expects 1000 points, the unchanged-points
                // text and 0.0%.
                bool win = BattleMgr.Instance.Result.IsWin;
                int points = win ? 1020 : 1000;   // 初始 1000，第 10 名：胜 +20 名次不变，败积分不变（同战报的说法）
                // Points and remaining chances are polled rather than asserted at once, so an
                // update that arrives after the result screen still counts; 9 chances shows one
                // challenge was spent.
                Assert.True(g.RunUntil(() => JjcMgr.Instance.InfoBase.Points == points && JjcMgr.Instance.InfoBase.Chances == 9), "points\n" + g.Host.Screen());
                // The rank index stays 10 whether the fight was won or lost.
                Assert.Equal(10, JjcMgr.Instance.InfoBase.RankIdx);
                Assert.Equal(points, p[RolePropertysType.JjcPoints]);
                // The server's first log entry names the first listed opponent as the one fought.
                Assert.Equal(g.Server.ArenaPlayers[0].Id, p.JjcLogs[0].OpponentId);
                // 结算界面的“下一步”回竞技场
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<BattleResultPanel>("JieSuan/Right/btn_XiaYiBu")).activeInHierarchy, 30f), "next\n" + g.Host.Screen());
                g.Click<BattleResultPanel>("JieSuan/Right/btn_XiaYiBu");
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangPanel>(), 30f), "back to the arena\n" + g.Host.Screen());
                // 战报：新的总积分（或积分不变），进攻胜率
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains(win ? "积分升至[-][33cd62]1020" : "积分不变")), "log\n" + g.Host.Screen());
                // With a single fight on record, the attack win rate can only be 100.0% or 0.0%,
                // shown with one decimal place.
                Assert.Contains("进攻胜率：" + (win ? "100.0" : "0.0") + "%", g.Host.Screen());
            }
        }

        /// <summary>
        /// A returning account with no free pulls must pay, and its preset balance cannot cover a
        /// single pull, so the recruit is refused with an alert.
        /// </summary>
        [Fact]
        public void D6_TavernRecruitShortOfAgateIsRefused()
        {
            using (TestGame g = new TestGame())
            {
                // 老账号：今日免费次数已用完，玛瑙 20（初级单抽 250）
                GameServerStandIn.Player p = g.Server.AddAccount("zhaoyun", "pwd");
                // Zero free pulls forces the paid path, which is where the balance is checked.
                p.ChuJiFreeTimes = 0;
                // The hero count before the attempt is compared at the end to show that nothing
                // was granted.
                int heroes = p.Heroes.Count;
                g.StartToLoginButtons();
                Assert.True(g.RunUntil(() => LoginMgr.CanLogin), "CanLogin");
                PlayerPrefs.SetString("KxrAccount", "zhaoyun");
                PlayerPrefs.SetString("KxrPwd", "pwd");
                LoginMgr.Ins.LoginWithOldAccount("zhaoyun", "pwd");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>(), 60f), "MainUIPanel\n" + g.Host.Screen());
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_xkzy"), "zhucheng_xkzy");
                Assert.True(g.RunUntil(() => g.Shows<DrunkeryPanel>()), "DrunkeryPanel\n" + g.Host.Screen());
                g.Click<DrunkeryPanel>("Left/SinglePick/BtnPick");
                Assert.True(g.RunUntil(() => g.Shows<RecruitPanel>()), "RecruitPanel\n" + g.Host.Screen());
                g.Click<RecruitPanel>("PlatformPos/UI/Pick/PickHeroBtn/PickHeroBtn");
                Assert.True(g.RunUntil(() => g.Shows<AlertBox>()), "AlertBox\n" + g.Host.Screen());
                Assert.Contains("玛瑙不足", g.Host.Screen());
                // The pause gives a recruit request, had one been sent, time to reach the server
                // before its record is checked.
                g.Wait(0.5f);
                // Item 9000 still holds the 20 it had for this account, so nothing was charged.
                Assert.Equal(20, p.Items[9000]);
                Assert.Equal(heroes, p.Heroes.Count);
            }
        }
    }
}
