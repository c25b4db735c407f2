// Job D7 (JOBS.md): equipment, from the start through the formation screen's equipment slots, against the stand-in server.
using System.Linq;
using Assets.Scripts.Backpack;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.Chapter;
using Assets.Scripts.Equipment;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using Xunit;
using P = GameServer.Proto.Protocol;

namespace Tests
{
    /// <summary>
    /// Drives the client through equipment flows and checks each outcome on both sides: the client
    /// managers (EquipmentMgr, FormationMgr, RoleMgr) and the server's player record (g.Server's
    /// GameServerStandIn.Player). Every test builds its own TestGame inside a using block, clicks
    /// UI paths, and waits with RunUntil on a condition before asserting. The shared helper
    /// EquipWeaponAndOpenUpgrade takes a freshly entered game to the point where the enhance panel
    /// shows a cost of 100, so the two upgrade tests start from the same state. The other tests
    /// cover taking gear off and putting it back on, backpack advance and sale, and making and
    /// dismantling an exclusive weapon.
    /// </summary>
    public class EquipTests : System.IDisposable
    {
        /// <summary>
        /// Path prefix of the main panel's title bar, which holds the drop-down menu buttons used
        /// to reach the formation and hero screens.
        /// </summary>
        const string Menu = "UITitlePanel/QB/";

        /// <summary>
        /// xUnit builds a new instance for each test, so this static switch is turned on before
        /// every test.
        /// </summary>
        public EquipTests() { UnityEngine.Host.Realtime = true; }

        /// <summary>
        /// Turns the static switch back off after each test so it does not carry over into other
        /// test classes.
        /// </summary>
        public void Dispose() { UnityEngine.Host.Realtime = false; }

        /// <summary> 上阵界面：点武器栏，换装，选列表中的青龙刀；再点强化 </summary>
        static long EquipWeaponAndOpenUpgrade(TestGame g, GameServerStandIn.Player p)
        {
            // Opening the drop-down first makes the btn_ZR entry under Border clickable.
            g.Click<MainUIPanel>(Menu + "btn_XiaLa");
            g.Click<MainUIPanel>(Menu + "Border/btn_ZR");
            // Waiting for the model name as well as the panel makes sure the panel has finished
            // loading the hero in troop slot 1, whose id is read below.
            Assert.True(g.RunUntil(() => g.Shows<ShangZhenPanel>() && g.Host.Find(g.PathIn<ShangZhenPanel>("ModelInfo/Name")).GetComponent<UILabel>().text.Contains("关羽")), "ShangZhenPanel\n" + g.Host.Screen());
            g.Click<ShangZhenPanel>("ZhuangBei/WuQi");
            g.Click<ShangZhenPanel>("EquipActions/ExchangeEquip");
            Assert.True(g.RunUntil(() => g.Shows<UIEquipChange>()), "UIEquipChange\n" + g.Host.Screen());
            // Checks that 青龙刀 is listed before picking grid entry 0, because the pick is made by
            // position, not by name.
            Assert.True(g.Host.Screen().Contains("\"青龙刀\""), g.Host.Screen());
            g.Click<UIEquipChange>("scrollGrid_Equip/Grid/0");
            // The server side is read only after the click, and the equipped item is identified by
            // config id 5001.
            long id = p.Equipments.First(e => e.CfgId == 5001).Id, guanYu = p.TroopAt(1).HeroId;
            // The change panel closing is the sign that the take-on reply has been handled.
            Assert.True(g.RunUntil(() => !g.Shows<UIEquipChange>()), "take on\n" + g.Host.Screen());
            Assert.Equal(id, FormationMgr.Instance.GetEquipmentByWuJiangId(guanYu, EnumItemType.Weapon).Id);
            Assert.Contains(id, p.TroopAt(1).ItemIds);
            Assert.Equal(701, EquipmentMgr.Instance[id].PrivilegeId);   // 关羽的专属武器
            g.Click<ShangZhenPanel>("ZhuangBei/WuQi");
            g.Click<ShangZhenPanel>("EquipActions/QiangHua");
            // 界面分几帧填好（协程），显示出花费后才能强化
            Assert.True(g.RunUntil(() => g.Shows<EquipEnhancePanel>() && g.Host.Screen().Contains("L_Value \"100\"")), "EquipEnhancePanel\n" + g.Host.Screen());
            // The caller gets the equipment id so it can compare levels on the client and on the
            // server.
            return id;
        }

        [Fact]
        public void D7_EquipWeaponThenUpgrade()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                long id = EquipWeaponAndOpenUpgrade(g, p);
                // Confirms the upgrade in the already open enhance panel.
                g.Click<EquipEnhancePanel>("EquipUpgradeWin/btn_Confirm");
                Assert.True(g.RunUntil(() => EquipmentMgr.Instance[id].Level == 2), "upgrade\n" + g.Host.Screen());
                // The server record must agree with the client level that was just awaited.
                Assert.Equal(2, p.Equip(id).Level);
                Assert.Equal(20, p[RolePropertysType.LiangShi]);   // 1→2 级 100 水晶
                // The tip text appears after the level change, so it gets its own wait.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("等级 + 1")), "tips\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void D7_UpgradeRefusedWhenCrystalShort()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                long id = EquipWeaponAndOpenUpgrade(g, p);
                // Drops the crystal on the server to 50, below the cost of 100 shown on the panel.
                g.Server.SetProperty(p, RolePropertysType.LiangShi, 50);
                // Waits until the client has received the property change, so the panel's check
                // sees 50 and not the old amount.
                Assert.True(g.RunUntil(() => Assets.Scripts.Role.RoleMgr.Instance.LiangShi == 50), "crystal 50");
                g.Wait(0.5f);
                // Clicks only after the extra half second, so the panel has had frames to react to
                // the new crystal amount.
                g.Click<EquipEnhancePanel>("EquipUpgradeWin/btn_Confirm");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("水晶不足")), "crystal short\n" + g.Host.Screen());
                // Waits after the refusal so that any upgrade reply would already have arrived;
                // the two level checks then prove that neither side changed.
                g.Wait(0.5f);
                Assert.Equal(1, p.Equip(id).Level);
                Assert.Equal(1, EquipmentMgr.Instance[id].Level);
            }
        }

        /// <summary> 关羽穿着青龙刀进游戏：上阵界面换装里卸下、再穿上，返回主界面；英雄信息里点装备格看装备信息 </summary>
        [Fact]
        public void D7_UnequipThenEquipAndSeeItInHeroInfo()
        {
            using (TestGame g = new TestGame())
            {
                // Stops at the login buttons instead of entering the game, so the server account
                // can be edited before the client loads it.
                g.StartToLoginButtons();
                Assert.True(g.RunUntil(() => LoginMgr.CanLogin), "CanLogin");
                GameServerStandIn.Player p = g.Server.AddAccount("zhaoyun", "pw");
                P.SItem blade = p.Equipments[0];
                P.Troop t = p.TroopAt(1);
                // Marks the player's first equipment as worn by troop 1's hero on the server, so
                // the client logs in with that weapon already equipped.
                t.ItemIds.Add(blade.Id); blade.IsUsing = true; blade.UseHero = t.HeroId;
                LoginMgr.Ins.LoginWithOldAccount("zhaoyun", "pw");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>()), "MainUIPanel\n" + g.Host.Screen());
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_ZR");
                Assert.True(g.RunUntil(() => g.Shows<ShangZhenPanel>() && g.Host.Find(g.PathIn<ShangZhenPanel>("ModelInfo/Name")).GetComponent<UILabel>().text.Contains("关羽")), "ShangZhenPanel\n" + g.Host.Screen());
                g.Click<ShangZhenPanel>("ZhuangBei/WuQi");
                g.Click<ShangZhenPanel>("EquipActions/ExchangeEquip");
                Assert.True(g.RunUntil(() => g.Shows<UIEquipChange>()), "UIEquipChange\n" + g.Host.Screen());
                // XieZai is the unequip entry of the list, not an equipment cell.
                g.Click<UIEquipChange>("scrollGrid_Equip/Grid/XieZai");
                Assert.True(g.RunUntil(() => !g.Shows<UIEquipChange>()), "take off\n" + g.Host.Screen());
                // Taking the weapon off must clear the troop's item list and the in-use flag on
                // the server, and the weapon slot on the client.
                Assert.Empty(t.ItemIds);
                Assert.False(blade.IsUsing);
                Assert.Null(FormationMgr.Instance.GetEquipmentByWuJiangId(t.HeroId, EnumItemType.Weapon));
                g.Click<ShangZhenPanel>("ZhuangBei/WuQi");
                g.Click<ShangZhenPanel>("EquipActions/ExchangeEquip");
                Assert.True(g.RunUntil(() => g.Shows<UIEquipChange>()), "UIEquipChange again");
                // Puts the same weapon back on by picking list position 0.
                g.Click<UIEquipChange>("scrollGrid_Equip/Grid/0");
                Assert.True(g.RunUntil(() => !g.Shows<UIEquipChange>()), "take on\n" + g.Host.Screen());
                // The return button path is given in full because it sits under Up, not under
                // Border.
                g.Click<ShangZhenPanel>("UITitlePanel/QB/Up/btn_Return");
                Assert.True(g.RunUntil(() => !g.Shows<ShangZhenPanel>() && g.Shows<MainUIPanel>()), "back to main\n" + g.Host.Screen());
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_YX");
                Assert.True(g.RunUntil(() => g.Shows<HerosPanel>()), "HerosPanel\n" + g.Host.Screen());
                // Selects the hero cell by its shown name through HeroTests' helper.
                HeroTests.ClickCell<HerosPanel>(g, "关羽");
                Assert.True(g.RunUntil(() => g.Shows<HeroInfoPanel>()), "HeroInfoPanel");
                // Equipment1 is the cell this test expects to lead to the weapon just put back on.
                g.Click<HeroInfoPanel>("Left/Equipments/Equipment1");
                Assert.True(g.RunUntil(() => g.Shows<EquipmentInfoPanel>()), "EquipmentInfoPanel\n" + g.Host.Screen());
                // The info panel must show both the weapon's name and the name of its piece.
                Assert.Equal("青龙刀", g.Host.Find(g.PathIn<EquipmentInfoPanel>("Right/Equipment/Name")).GetComponent<UILabel>().text);
                Assert.Equal("青龙刀碎片", g.Host.Find(g.PathIn<EquipmentInfoPanel>("Left/Piece/PieceName")).GetComponent<UILabel>().text);
            }
        }

        /// <summary> 仓库的装备页签：选铁甲（20 级）进阶；再选玉佩出售 </summary>
        [Fact]
        public void D7_BackpackEquipAdvanceThenSell()
        {
            using (TestGame g = new TestGame())
            {
                ItemTests.OpenBackpack(g);
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                // Picks the armour and the jade by their positions in the starting equipment list.
                long armour = p.Equipments[1].Id, jade = p.Equipments[2].Id;
                g.Click<BackpackMainPanel>("Obj/Marginbutton/2Equip/buttonBk");
                Assert.True(g.RunUntil(() => g.Shows<BackpackEquipPanel>()), "BackpackEquipPanel\n" + g.Host.Screen());
                // Cells in the unequipped grid are named by equipment id, so the path is built
                // from the id.
                g.Click<BackpackEquipPanel>("Obj/Table/UnEquipedWin/Grid/" + armour);
                Assert.True(g.Host.Screen().Contains("txt_EquipName \"[ffffffff]铁甲[-]\""), g.Host.Screen());
                g.Click<BackpackEquipPanel>("Obj/btn_Advance");
                // Waits until the material cost reads 10/10, which means the panel has finished
                // filling in and the advance can be confirmed.
                Assert.True(g.RunUntil(() => g.Shows<EquipEnhancePanel>() && g.Host.Screen().Contains("txt_MaterialCost \"10/10\"")), "EquipEnhancePanel\n" + g.Host.Screen());
                g.Click<EquipEnhancePanel>("EquipAdvanceWin/btn_Confirm");
                // Advancing keeps the same equipment id and changes its config id to 5012, so the
                // item is looked up by the old id.
                Assert.True(g.RunUntil(() => EquipmentMgr.Instance[armour].CfgId == 5012 && g.Host.Screen().Contains("品质  2")), "advance\n" + g.Host.Screen());
                Assert.Equal(5012, p.Equip(armour).CfgId);
                // The asserted 20 is what remains after paying 100 for the advance.
                Assert.Equal(20, p[RolePropertysType.LiangShi]);   // 进阶 100 水晶
                Assert.False(p.Items.ContainsKey(4002));           // 10 块铁甲碎片
                Assert.Equal("100", g.Host.Find(g.PathIn<EquipEnhancePanel>("EquipUpgradeWin/Cost/L_Value")).GetComponent<UILabel>().text);   // 水晶变动后重算 20→21 级花费
                g.Click<EquipEnhancePanel>("btn_Close");
                // Closing the enhance panel leaves the backpack equipment panel underneath, and
                // the jade is selected there.
                g.Click<BackpackEquipPanel>("Obj/Table/UnEquipedWin/Grid/" + jade);
                g.Click<BackpackEquipPanel>("Obj/DetialWin/SellPrice/btn_Sell");
                Assert.True(g.RunUntil(() => g.Shows<BackpackSellPanel>()), "BackpackSellPanel\n" + g.Host.Screen());
                g.Click<BackpackSellPanel>("subd_Right/subd_Low/btn_Confirm");
                // The reward tip shows 40 crystal, which brings the server balance from 20 to 60.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("您获得了40水晶")), "sell\n" + g.Host.Screen());
                // A sold item must be gone from the server list and from the client list.
                Assert.Null(p.Equip(jade));
                Assert.Equal(60, p[RolePropertysType.LiangShi]);
                Assert.Null(EquipmentMgr.Instance.Equipments.Find(e => e.Id == jade));
            }
        }

        /// <summary> 专属武器碎片合成（CPieceMake），再分解一件未穿戴的专属武器（CEquipDismantle） </summary>
        [Fact]
        public void D7_MakeExclusiveWeaponFromPiecesThenDismantle()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                // 代码里没有打开这两个界面的路径：合成只由战役界面打开（ZhanYiPanel.cs:206），分解只由装备包（EquipBagPanel.cs:264），二者都无人打开
                ViewManager.Ins.ShowView<ZhuanShuWuQiHeCheng>(-1, null, false);
                Assert.True(g.RunUntil(() => g.Shows<ZhuanShuWuQiHeCheng>()), "ZhuanShuWuQiHeCheng\n" + g.Host.Screen());
                g.Click<ZhuanShuWuQiHeCheng>("HeChengAnNiu");   // 青龙刀：10 块碎片
                // Making asks for confirmation through a MessageBox before the request is sent.
                Assert.True(g.RunUntil(() => g.Shows<MessageBox>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBox>("m_main_window/btn_ok");
                Assert.True(g.RunUntil(() => g.Shows<HeChengHuoDeKuang>()), "make\n" + g.Host.Screen());
                // The new weapon is expected to be appended at the end of the server's list.
                P.SItem made = p.Equipments.Last();
                Assert.Equal(5001, made.CfgId);
                // Spending 10 pieces leaves 5, and the server and the client must agree on that
                // count.
                Assert.Equal(5, p.EquipPieces[4001]);
                Assert.Equal(5, EquipmentMgr.Instance.EquipPieces[4001]);
                Assert.Equal(5001, EquipmentMgr.Instance[made.Id].CfgId);
                // Opens the dismantle panel directly as well.
                ViewManager.Ins.ShowView<EquipDismantlePanel>();
                Assert.True(g.RunUntil(() => g.Shows<EquipDismantlePanel>()), "EquipDismantlePanel\n" + g.Host.Screen());
                long old = p.Equipments[0].Id;   // 列表只有未穿戴的专属装备：先是原有的青龙刀，后是新合成的
                // Clicks a cell by its clone name; the asserts below expect the original blade,
                // old, to be the one dismantled.
                g.Click<EquipDismantlePanel>("Content/EquipsPanel/Grid/Copy(Clone)");
                g.Click<EquipDismantlePanel>("Content/Confirm");
                // The confirm box has to show the 8 pieces the dismantle will give before it is
                // confirmed.
                Assert.True(g.RunUntil(() => g.Shows<EquipDismantleBox>() && g.Host.Screen().Contains("青龙刀碎片x8")), "EquipDismantleBox\n" + g.Host.Screen());
                g.Click<EquipDismantleBox>("Content/BtnConfirm");
                // 5 pieces left after making plus 8 from dismantling gives 13.
                Assert.True(g.RunUntil(() => EquipmentMgr.Instance.EquipPieces[4001] == 13 && g.Host.Screen().Contains("获得青龙刀碎片x8")), "dismantle\n" + g.Host.Screen());
                Assert.Equal(13, p.EquipPieces[4001]);
                Assert.Null(p.Equip(old));
                Assert.Null(EquipmentMgr.Instance.Equipments.Find(e => e.Id == old));
            }
        }
    }
}
