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
    /// <summary>
    /// Each test opens the backpack from the main screen and checks item and currency counts on
    /// both the client BackpackMgr and the server player.
    /// </summary>
    public class ItemTests : System.IDisposable
    {
        const string Menu = "UITitlePanel/QB/";

        /// <summary>
        /// Frames run in real time for each test, since server replies arrive on another thread;
        /// Dispose turns this off again.
        /// </summary>
        public ItemTests() { UnityEngine.Host.Realtime = true; }

        public void Dispose() { UnityEngine.Host.Realtime = false; }

        /// <summary> 主界面点仓库：背包 </summary>
        internal static void OpenBackpack(TestGame g)
        {
            // OpenBackpack calls QuickEnter itself, so callers pass a fresh game.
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
                // Starting amounts are read from the server, so gains are checked as deltas.
                int crystal = p[RolePropertysType.LiangShi], yuanBao = p[RolePropertysType.YuanBao];
                g.Click<BackpackGoodsPanel>("Obj/Table/GoodsWin/Grid/9003");
                // The shown owned count of 9003 is 3 before use.
                Assert.True(g.Host.Screen().Contains("txt_OwnNum \"3\""), g.Host.Screen());
                g.Click<BackpackGoodsPanel>("Obj/btn_UseOnce");
                // Using one leaves 2 and shows UIGoodsTips; the item adds 50 crystal.
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[9003].Count == 2 && g.Shows<UIGoodsTips>()), "use\n" + g.Host.Screen());
                Assert.Equal(crystal + 50, p[RolePropertysType.LiangShi]);
                g.Click<BackpackGoodsPanel>("Obj/btn_Sell");
                Assert.True(g.RunUntil(() => g.Shows<BackpackSellPanel>()), "BackpackSellPanel\n" + g.Host.Screen());
                g.Click<BackpackSellPanel>("subd_Right/subd_Low/btn_Confirm");
                // The sell panel confirms one piece for 10 yuanbao, leaving 1 on both sides.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("您获得了10元宝")), "sell\n" + g.Host.Screen());
                Assert.Equal(1, p.Items[9003]);
                Assert.Equal(yuanBao + 10, p[RolePropertysType.YuanBao]);
                Assert.Equal(1, BackpackMgr.Instance.Items[9003].Count);
                // DNA 页签
                g.Click<BackpackMainPanel>("Obj/Marginbutton/1DNA/buttonBk");
                // Clicking a tab swaps the shown sub-panel, so the previous one must be hidden.
                Assert.True(g.RunUntil(() => g.Shows<BackpackDNAPanel>() && !g.Shows<BackpackGoodsPanel>()), "BackpackDNAPanel\n" + g.Host.Screen());
                g.Wait(0.2f);
                Assert.Contains("HeroIcon [dna_1]", g.Host.Screen());   // 将魂（大类 3）在 DNA 页签
                // 材料页签（TabsCfg 4）：铁甲碎片 ×10（已有铁甲，不能合成）；GM 给 3 块关羽护甲碎片，合成要 5 块（装备表进阶材料数量）：按钮置灰
                g.Gm(() => BackpackMgr.Instance.Items.ContainsKey(4012), "GoodCmd 4012 3");
                g.Click<BackpackMainPanel>("Obj/Marginbutton/3Material/buttonBk");
                Assert.True(g.RunUntil(() => g.Shows<BackpackMaterialPanel>() && !g.Shows<BackpackDNAPanel>()), "BackpackMaterialPanel\n" + g.Host.Screen());
                // After the switch, only the material toggle is on, in tab order goods, DNA,
                // equip, material.
                Assert.Equal(new[] { false, false, false, true }, new[] { "0Goods", "1DNA", "2Equip", "3Material" }.Select(t => g.Host.Find(g.PathIn<BackpackMainPanel>("Obj/Marginbutton/" + t + "/buttonBk")).GetComponent<UIToggle>().value).ToArray());
                Assert.Equal("10", g.Host.Find(g.PathIn<BackpackMaterialPanel>("Obj/Table/GoodsWin/Grid/4002")).GetComponent<BackpackElement>().NumberLabel.text);
                g.Click<BackpackMaterialPanel>("Obj/Table/GoodsWin/Grid/4012");
                // Host.Click returns false because the make button is greyed with 3 of 5 pieces;
                // the server count stays 3.
                Assert.False(g.Host.Click(g.PathIn<BackpackMaterialPanel>("Obj/DetailWin/btn_Make")), "make with 3 of 5\n" + g.Host.Screen());
                Assert.Equal(3, p.Items[4012]);
                // 再得 2 块，回到材料页签合成关羽护甲：碎片扣光，详情随之隐藏，装备在装备页签
                g.Gm(() => BackpackMgr.Instance.Items[4012].Count == 5, "GoodCmd 4012 2");
                g.Click<BackpackMainPanel>("Obj/Marginbutton/3Material/buttonBk");
                g.Click<BackpackMaterialPanel>("Obj/Table/GoodsWin/Grid/4012");
                // The cell count reads 5 after the second grant.
                Assert.Equal("5", g.Host.Find(g.PathIn<BackpackMaterialPanel>("Obj/Table/GoodsWin/Grid/4012")).GetComponent<BackpackElement>().NumberLabel.text);
                g.Click<BackpackMaterialPanel>("Obj/DetailWin/btn_Make");
                // A successful make shows HeChengHuoDeKuang; the new equipment is found on the
                // server by config 6012.
                Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.Chapter.HeChengHuoDeKuang>()), "make\n" + g.Host.Screen());
                long armour = p.Equipments.Single(e => e.CfgId == 6012).Id;
                // All 5 pieces are used, so key 4012 vanishes on both sides and the piece name
                // leaves the screen.
                Assert.False(p.Items.ContainsKey(4012));
                Assert.False(BackpackMgr.Instance.Items.ContainsKey(4012));
                Assert.Equal(6012, EquipmentMgr.Instance[armour].CfgId);
                Assert.DoesNotContain("关羽护甲碎片", g.Host.Screen());
                g.Click<Assets.Scripts.Chapter.HeChengHuoDeKuang>("m_alert/btn_ok");
                g.Click<BackpackMainPanel>("Obj/Marginbutton/2Equip/buttonBk");
                Assert.True(g.RunUntil(() => g.Shows<BackpackEquipPanel>()), "BackpackEquipPanel\n" + g.Host.Screen());
                // Cells in the unequipped grid are named by equipment id.
                g.Click<BackpackEquipPanel>("Obj/Table/UnEquipedWin/Grid/" + armour);
                Assert.Contains("txt_EquipName \"[ffffffff]关羽护甲[-]\"", g.Host.Screen());
            }
        }
    }
}
