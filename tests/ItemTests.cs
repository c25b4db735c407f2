// Jobs D7-D8 (JOBS.md): equipment and backpack, from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.Backpack;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ItemTests : System.IDisposable
    {
        const string Menu = "UITitlePanel/QB/";

        public ItemTests() { UnityEngine.Host.Realtime = true; }

        public void Dispose() { UnityEngine.Host.Realtime = false; }

        /// <summary> 界面预制体（占位）：代码按序号取的子物体在这里先按预制体的样子放好 </summary>
        static Transform Prefab(string view)
        {
            return ((GameObject)Resources.Load(ViewManager.VIEW_PREFAB_PATH + "/" + view, typeof(GameObject))).transform;
        }

        /// <summary> 主界面点仓库：背包（页签按钮、物品格子的开关组按预制体放好） </summary>
        internal static void OpenBackpack(TestGame g)
        {
            foreach (string tab in new[] { "0Goods", "1DNA", "2Equip", "3Material" }) Prefab("BackpackMainPanel").Find("Obj/Marginbutton/" + tab + "/buttonBk");
            Prefab("BackpackGoodsPanel").Find("Obj/Table/GoodsWin/Grid/0").gameObject.GetComponent<UIToggle>().group = View.LAYER_WAITTING;
            g.QuickEnter();
            g.Click<MainUIPanel>(Menu + "btn_XiaLa");
            g.Click<MainUIPanel>(Menu + "Border/btn_CK");
            Assert.True(g.RunUntil(() => g.Shows<BackpackGoodsPanel>()), "BackpackGoodsPanel\n" + g.Host.Screen());
        }

        [Fact]
        public void D8_BackpackUseAndSellGoods()
        {
            using (TestGame g = new TestGame())
            {
                OpenBackpack(g);
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                int crystal = p[RolePropertysType.LiangShi], yuanBao = p[RolePropertysType.YuanBao];
                g.Click<BackpackGoodsPanel>("Obj/Table/GoodsWin/Grid/9003");
                Assert.True(g.Host.Screen().Contains("txt_OwnNum \"3\""), g.Host.Screen());
                g.Click<BackpackGoodsPanel>("Obj/btn_UseOnce");
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[9003].Count == 2 && g.Shows<UIGoodsTips>()), "use\n" + g.Host.Screen());
                Assert.Equal(crystal + 50, p[RolePropertysType.LiangShi]);
                g.Click<BackpackGoodsPanel>("Obj/btn_Sell");
                Assert.True(g.RunUntil(() => g.Shows<BackpackSellPanel>()), "BackpackSellPanel\n" + g.Host.Screen());
                g.Click<BackpackSellPanel>("subd_Right/subd_Low/btn_Confirm");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("您获得了10元宝")), "sell\n" + g.Host.Screen());
                Assert.Equal(1, p.Items[9003]);
                Assert.Equal(yuanBao + 10, p[RolePropertysType.YuanBao]);
                Assert.Equal(1, BackpackMgr.Instance.Items[9003].Count);
                // DNA 页签
                g.Click<BackpackMainPanel>("Obj/Marginbutton/1DNA/buttonBk");
                Assert.True(g.RunUntil(() => g.Shows<BackpackDNAPanel>() && !g.Shows<BackpackGoodsPanel>()), "BackpackDNAPanel\n" + g.Host.Screen());
                g.Wait(0.2f);
                Assert.Contains("HeroIcon [dna_1]", g.Host.Screen());   // 将魂（大类 3）在 DNA 页签
            }
        }
    }
}
