// Jobs E1-E5 and G1 (JOBS.md): shops, mine, tech and arena, each from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.JiYiSuo;
using Assets.Scripts.Role;
using GameServer.Proto.Commom;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        /// <summary> 点主城建筑（场景里的碰撞体），直到 T 显示 </summary>
        static void TapBuilding<T>(TestGame g, string building) where T : Assets.Scripts.UI.View
        {
            g.Wait(1f);
            Assert.True(g.Host.Tap("scenes/scene/ObjColliders/" + building), building);
            Assert.True(g.RunUntil(() => g.Shows<T>(), 20f), typeof(T).Name + "\n" + g.Host.Screen());
        }

        [Fact]
        public void E5_TechUpgrade()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                TapBuilding<JiYiSuoPanel>(g, "zhucheng_kj");
                Assert.Contains("txt_KeJiDianShuLiang \"x100\"", g.Host.Screen());
                g.Click<JiYiSuoPanel>("Bg/QB/scrollGrid_KeJi/grid_Keji/item(Clone)/bnt_ShengJi");   // 第一格：攻击
                Assert.True(g.RunUntil(() => JiYiSuoMgr.Instance.GetJiYiLevel(EnumJiYiType.GONG_JI) == 1), "level\n" + g.Host.Screen());
                Assert.Equal(100 - 20, RoleMgr.Instance.Hammers);   // JiYiCfg 10101 的 costAmount
                g.Wait(1f);
                Assert.Contains("txt_KeJiDianShuLiang \"x80\"", g.Host.Screen());
            }
        }
    }
}
