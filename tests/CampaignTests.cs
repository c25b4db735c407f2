// Jobs C1-C6 (JOBS.md): campaign map, sweep, star chest, star ranking, dungeon, tasks; from the start against the stand-in server.
using System.Linq;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CampaignTests
    {
        [Fact]
        public void C0_Scratch()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                System.IO.File.WriteAllText("/tmp/jc/screen.txt", g.Host.Screen() + "\nMAIN=" + (Camera.main == null ? "null" : Camera.main.name));
            }
        }
    }
}
