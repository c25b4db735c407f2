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

        /// <summary> 主界面点仓库：背包 </summary>
        internal static void OpenBackpack(TestGame g)
        {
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
