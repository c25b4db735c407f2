// Jobs C1-C6 (JOBS.md): campaign map, sweep, star chest, star ranking, dungeon, tasks; from the start against the stand-in server.
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Chapter;
using Assets.Scripts.MsgAlert;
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

        /// <summary> 主城点出征：关卡界面（当前章） </summary>
        static void OpenCampaign(TestGame g)
        {
            g.QuickEnter();
            TouchBuilding(g, "zhucheng_cz");
            Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
            g.Wait(0.5f);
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
                System.IO.File.WriteAllText("/tmp/jc/screen.txt", g.Host.Screen());
            }
        }
    }
}
