// Jobs C1-C6 (JOBS.md): campaign map, sweep, star chest, star ranking, dungeon, tasks; from the start against the stand-in server.
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Chapter;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CampaignTests
    {
        /// <summary> 点主城里的建筑（场景里的 3D 物体，没有 UI 路径）：做射线命中后 MainUIPanel 做的事 </summary>
        static void TouchBuilding(TestGame g, string name)
        {
            MainUIPanel main = g.View<MainUIPanel>();
            object info = ((IDictionary)typeof(MainUIPanel).GetField("_buildingInfos", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main))[name];
            main.StartCoroutine((IEnumerator)typeof(MainUIPanel).GetMethod("CoroutineClickEffect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, new[] { info }));
        }

        [Fact]
        public void C1_CampaignMap()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                UnityEngine.Host.LogToConsole = true;
                TouchBuilding(g, "zhucheng_cz");
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
                g.Wait(1f);
                System.IO.File.WriteAllText("/tmp/jc/screen.txt", g.Host.Screen());
            }
        }
    }
}
