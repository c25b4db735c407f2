// Job G1 (arena refresh): the refresh button asks the stand-in server for the next set of opponents; the list on screen changes.
using System.Linq;
using Assets.Scripts.JJC;
using Xunit;

namespace Tests
{
    public class Arena2Tests
    {
        [Fact]
        public void G1_ArenaRefreshShowsNewOpponents()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_jjc"));
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangPanel>() && g.Host.Screen().Contains("竞技对手5")), "arena\n" + g.Host.Screen());
                // Before the refresh only the first five opponents are listed, so opponent 6
                // appearing later shows the list really changed.
                Assert.DoesNotContain("竞技对手6", g.Host.Screen());
                g.Wait(0.5f);
                g.Click<TelvarelJiChangPanel>("Obj/ShuaXinDuiShou");   // 换一批：名单里的下 5 名
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("竞技对手6"), 10f), "refreshed\n" + g.Host.Screen());
                // Exactly one refresh reached the server, so one click sends one request.
                Assert.Equal(1, p.JjcRefreshes);
                string screen = g.Host.Screen();
                // Range(6, 5) is opponents 6 to 10: the whole next batch shows and opponent 5 is
                // gone.
                Assert.True(Enumerable.Range(6, 5).All(i => screen.Contains("竞技对手" + i)) && !screen.Contains("竞技对手5"), screen);
            }
        }
    }
}
