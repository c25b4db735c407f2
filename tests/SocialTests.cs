// Jobs F1-F8 and A5 (JOBS.md), each from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.Friend;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SocialTests
    {
        [Fact]
        public void F1_Friends()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player me = g.Server.Players.Values.Single();
                GameServerStandIn.Player[] o = g.Server.Others.Values.ToArray();
                g.Click<MainUIPanel>("QB/btn_Friends");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendBuilding>()), "UIFriendBuilding\n" + g.Host.Screen());
                g.Click<UIFriendBuilding>("Obj/btn_Friends");
                Assert.True(g.RunUntil(() => g.Shows<UIFriendMainPanel>()), "UIFriendMainPanel\n" + g.Host.Screen());
                g.Wait(0.5f);
                System.Console.WriteLine(g.Host.Screen());
            }
        }
    }
}
