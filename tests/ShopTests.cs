// Jobs E1-E5 and G1 (JOBS.md): shops, mine (with the rob and revenge fights), tech and arena, each from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.JiYiSuo;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Equipment;
using Assets.Scripts.Factory;
using Assets.Scripts.JJC;
using Assets.Scripts.KuangChang;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.ShopMunitions;
using GameServer.Proto.Commom;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each fact builds its own TestGame inside a using block, so every test starts from a fresh
    /// entry and fresh server state. The starting balances the assertions subtract from are 1000
    /// Yuanbao and 120 LiangShi. They are whatever the entered player holds, because no test here
    /// sets them, apart from the two refusal tests that lower Yuanbao on the server first.
    /// </summary>
    public class ShopTests
    {
        /// <summary> 点主城建筑（场景里的碰撞体），直到 T 显示 </summary>
        static void TapBuilding<T>(TestGame g, string building) where T : Assets.Scripts.UI.View
        {
            // Lets the game run for 1 before the tap, so the main city's collider is clicked only
            // after the scene has had time to come up. The click result is asserted with the
            // building name as the failure message.
            g.Wait(1f);
            Assert.True(g.Host.Click("/scenes/scene/ObjColliders/" + building), building);
            // Allows a 20 limit for the panel and appends the full screen dump on failure, so a
            // missing view shows what was on screen instead.
            Assert.True(g.RunUntil(() => g.Shows<T>(), 20f), typeof(T).Name + "\n" + g.Host.Screen());
        }

        [Fact]
        public void E1_StoreBuy()
        {
            // Buys a consumable and then a piece of equipment from the main store. For each, it
            // checks both the Yuanbao balance and where the purchase lands: the backpack for
            // goods, the equipment list for armour.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Click<MainUIPanel>("QB/UpButton/btn_ShangCheng");
                Assert.True(g.RunUntil(() => g.Shows<UIShop>()), "UIShop\n" + g.Host.Screen());
                g.Click<UIShop>("Obj/scrollGrid_ShopList/grid_ShopGrid/1");   // ShopCommonCfg 2：扫荡符，5 钻石打 8 折
                Assert.True(g.RunUntil(() => g.Shows<UIShopBuyGoods>()), "UIShopBuyGoods\n" + g.Host.Screen());
                g.Click<UIShopBuyGoods>("QB/Low/bnt_GouMai");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("购买成功")), "bought\n" + g.Host.Screen());
                // The discounted price is 5 × 8/10 = 4, so the balance goes from 1000 to 996. It
                // is read at once after the success text, while the backpack count below is
                // polled.
                Assert.Equal(1000 - 4, RoleMgr.Instance.Yuanbao);
                // Item 9001 held 5 before the purchase, so one more makes 6.
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[9001].Count == 5 + 1), "backpack");
                // 装备（ShopCommonCfg 4：铁甲，80 钻石）：买到的是一件装备
                g.Click<UIShop>("Obj/scrollGrid_ShopList/grid_ShopGrid/3");
                // The fourth grid cell (index 3) opens UIShopBuyEquip rather than UIShopBuyGoods,
                // and its buy button sits under a different path.
                Assert.True(g.RunUntil(() => g.Shows<UIShopBuyEquip>()), "UIShopBuyEquip\n" + g.Host.Screen());
                g.Click<UIShopBuyEquip>("QB/Right/Low/bnt_GouMai");
                // Counts equipment by CfgId 5011 and expects two in total after the purchase, so
                // the bought armour must be one of those two.
                Assert.True(g.RunUntil(() => EquipmentMgr.Instance.Equipments.Count(e => e.EquipmentCfg.CfgId == 5011) == 2), "equipment\n" + g.Host.Screen());
                // The two purchases add up: 1000 − 4 − 80 = 916.
                Assert.Equal(1000 - 4 - 80, RoleMgr.Instance.Yuanbao);
            }
        }

        /// <summary> 联盟商店：加入联盟，我的联盟里点联盟商店，买一瓶经验药水（ShopCommonCfg 7：10 水晶） </summary>
        [Fact]
        public void E1_ClanShopBuy()
        {
            // The clan shop is reached only through a clan. The test joins one from the list and
            // then opens the shop from the my-clan panel, so the whole join flow has to succeed
            // first.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_xjlm"));
                // The list must be shown and also hold entries, because the join button is
                // addressed inside the row named 104.
                Assert.True(g.RunUntil(() => g.Shows<UILeagueListPanel>() && ClanMgr.Instance.ItemsClanList.Count > 0), "clans\n" + g.Host.Screen());
                g.Click<UILeagueListPanel>("scrollGrid_LeagueList/Grid/104/btn_Join");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                g.Click<UILeagueMyPanel>("btn_LMShop");
                Assert.True(g.RunUntil(() => g.Shows<UIShop>()), "UIShop\n" + g.Host.Screen());
                // Cell index 6 is the seventh cell of the grid.
                g.Click<UIShop>("Obj/scrollGrid_ShopList/grid_ShopGrid/6");
                Assert.True(g.RunUntil(() => g.Shows<UIShopBuyGoods>()), "UIShopBuyGoods\n" + g.Host.Screen());
                g.Click<UIShopBuyGoods>("QB/Low/bnt_GouMai");
                // Item 9003 goes from 3 to 4, and the price is taken from LiangShi: 120 − 10 =
                // 110.
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[9003].Count == 3 + 1), "bought\n" + g.Host.Screen());
                Assert.Equal(120 - 10, RoleMgr.Instance.LiangShi);
            }
        }

        [Fact]
        public void E1_StoreBuyShortOfDiamondsIsRefused()
        {
            // Lowers the server-side Yuanbao to 5 and waits until the client also reports 5 before
            // opening the store. This way the buy attempt is judged against the lowered balance.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Server.SetProperty(g.Server.Players.Values.Single(), RolePropertysType.YuanBao, 5);   // 道具 9000 要 10 钻石
                Assert.True(g.RunUntil(() => RoleMgr.Instance.Yuanbao == 5), "yuanbao");
                g.Click<MainUIPanel>("QB/UpButton/btn_ShangCheng");
                Assert.True(g.RunUntil(() => g.Shows<UIShop>()), "UIShop\n" + g.Host.Screen());
                // Cell 0 holds item 9000 at 10 diamonds. Since 5 < 10, this purchase has to be
                // refused.
                g.Click<UIShop>("Obj/scrollGrid_ShopList/grid_ShopGrid/0");
                Assert.True(g.RunUntil(() => g.Shows<UIShopBuyGoods>()), "UIShopBuyGoods\n" + g.Host.Screen());
                g.Click<UIShopBuyGoods>("QB/Low/bnt_GouMai");
                // The expected refusal text is the localized currency name followed by " < 10", so
                // it follows whatever that string resource holds.
                string refusal = Assets.Scripts.Public.Utils.GetString(Assets.Scripts.Resource.StringsConst.HUO_BI_WEN_ZI_ZUAN_SHI) + " < 10";
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains(refusal)), "refused\n" + g.Host.Screen());
                // Waits 0.5 after the refusal, then checks that nothing moved: the buy panel is
                // still open, the client still has 5, and the server still counts 20 of item 9000.
                g.Wait(0.5f);
                Assert.True(g.Shows<UIShopBuyGoods>());
                Assert.Equal(5, RoleMgr.Instance.Yuanbao);
                Assert.Equal(20, g.Server.Players.Values.Single().Items[9000]);
            }
        }

        [Fact]
        public void E2_MunitionsListBuyRefresh()
        {
            // Walks the munitions shop. It lists four goods, buys one with LiangShi, then pays
            // Yuanbao for a refresh and reads the price of the next refresh from the screen.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                TapBuilding<UIShopMilitary>(g, "zhucheng_sd");
                // The shop list must hold exactly four goods before any price is read.
                Assert.True(g.RunUntil(() => ShopMunitions.Instance.ShopListGoods.Count() == 4), "list");
                // The short wait lets the price labels fill before the screen text is checked.
                g.Wait(0.2f);
                Assert.Contains("txt_Price \"[ffffff]100[-]\"", g.Host.Screen());   // 不打折（千分比 1000）：原价
                g.Click<UIShopMilitary>("Obj/scrollGrid_ShopList/grid_ShopGrid/0");   // 道具 9000，100 水晶
                Assert.True(g.RunUntil(() => g.Shows<UIShopMilitaryBuyGoods>()), "buy panel\n" + g.Host.Screen());
                g.Click<UIShopMilitaryBuyGoods>("QB/Low/bnt_GouMai");
                // A bought slot is marked as no longer existing rather than removed from the list,
                // so slot 0 is polled until IsExist turns false.
                Assert.True(g.RunUntil(() => !ShopMunitions.Instance.GetSelItem(0).IsExist), "bought");
                // LiangShi falls from 120 to 20 for the 100-crystal item. Below, item 9000 rises
                // from 20 to 21.
                Assert.Equal(20, RoleMgr.Instance.LiangShi);
                Assert.True(g.RunUntil(() => BackpackMgr.Instance.Items[9000].Count == 21), "backpack");
                g.Click<UIShopMilitary>("Obj/below/bnt_ShuaXin");   // 第 1 次刷新 10 钻石
                // costRefreeshCount counts paid refreshes. The first one costs 10, so Yuanbao goes
                // from 1000 to 990.
                Assert.True(g.RunUntil(() => ShopMunitions.Instance.costRefreeshCount == 1), "refresh");
                Assert.Equal(990, RoleMgr.Instance.Yuanbao);
                // After the refresh every slot exists again, including the one just bought.
                Assert.True(ShopMunitions.Instance.ShopListGoods.All(x => x.IsExist));
                Assert.Contains("txt_ShuL \"20\"", g.Host.Screen());   // 下次刷新的价格
            }
        }

        [Fact]
        public void E3_BuyCrystalAndTopUpNotOpen()
        {
            // Buys crystal through the plus button in the title bar. It then checks that the
            // diamond plus button only reports that top-up is not available.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Click<MainUIPanel>("UITitlePanel/QB/Up/ZiYuanTuBiao/ShuiTelvarel/btn_AddShuiTelvarel");
                Assert.True(g.RunUntil(() => g.Shows<UIShopBuyCurrency>()), "UIShopBuyCurrency\n" + g.Host.Screen());
                g.Click<UIShopBuyCurrency>("QB/btn/btn_sure");
                // One purchase trades 1 Yuanbao for 100 LiangShi (120 → 220, 1000 → 999), and the
                // daily purchase counter reaches 1.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("购买水晶成功！")), "bought\n" + g.Host.Screen());
                Assert.Equal(120 + 100, RoleMgr.Instance.LiangShi);
                Assert.Equal(999, RoleMgr.Instance.Yuanbao);
                Assert.Equal(1, RoleMgr.Instance.BuyCrystalDayCount);
                g.Click<MainUIPanel>("UITitlePanel/QB/Up/ZiYuanTuBiao/ZuanShi/btn_AddZuanShi");
                // Checked without waiting, so the notice has to be on screen as soon as the click
                // returns.
                Assert.Contains("暂不开放充值", g.Host.Screen());
            }
        }

        [Fact]
        public void E4_MineOpenAndRob()
        {
            // Runs the whole mine flow in one session: harvest, a refused crystal upgrade, a
            // diamond upgrade, developing the second mine, a look at the revenge target, and two
            // robs fought to the end. The robs use the balances left by the earlier steps.
            using (TestGame g = new TestGame())
            {
                // BattleTests.EnterWith lets the test edit the player before entry. Here every
                // hero is raised to level 20.
                BattleTests.EnterWith(g, p => { foreach (GameServer.Proto.Protocol.Hero h in p.Heroes) h.Level = 20; });   // 武将练到 20 级：抢矿必胜
                TapBuilding<KuangChangPanel>(g, "zhucheng_kc");
                Assert.Contains("L_Name \"Lv.1\"", g.Host.Screen());   // 1 号矿
                g.Click<KuangChangPanel>("Mines/Mine1/HarvestLight");   // 收获一小时的产出（FactoryCfg 11001：每小时 100）
                // The harvested crystal is added to LiangShi: 120 + 100 = 220, the base for every
                // later crystal sum in this test.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("收获水晶[00ff00]100[-]")), "harvest\n" + g.Host.Screen());
                Assert.Equal(120 + 100, RoleMgr.Instance.LiangShi);
                g.Click<KuangChangPanel>("Mines/Mine1/BtnAdd");
                Assert.True(g.RunUntil(() => g.Shows<KC_MineManagerPanel>()), "manager\n" + g.Host.Screen());
                // 水晶与钻石是一组开关，默认钻石；选水晶升级要 500 水晶（6*500），只有 220：提示水晶不足（Strings 11900），取消
                g.Click<KC_MineManagerPanel>("IsOpenState/State_Low/Crystal/CrystalSelect");
                g.Click<KC_MineManagerPanel>("IsOpenState/BtnUpgrade");
                // The crystal upgrade needs 500 but only 220 is held, so a purchase offer appears.
                // Cancelling it leaves LiangShi at 220.
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>() && g.Host.Screen().Contains("水晶不足，需要[ff3030]500[-]水晶，是否购买？")), "crystal short\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Cancel");
                // Switches back to the diamond toggle before trying the upgrade a second time.
                g.Click<KC_MineManagerPanel>("IsOpenState/State_Low/Diamond/DiamondSelect");
                g.Click<KC_MineManagerPanel>("IsOpenState/BtnUpgrade");   // 用钻石：FactoryCfg 11001 的 1*50
                // Mine 1 reaches level 2, and the 50-diamond price takes Yuanbao from 1000 to 950.
                Assert.True(g.RunUntil(() => FactoryMgr.Instance.FactoryInfo.FactoryItems[1].FactoryLevel == 2), "upgrade\n" + g.Host.Screen());
                Assert.Equal(950, RoleMgr.Instance.Yuanbao);
                g.Click<KC_MineManagerPanel>("BtnClose");
                g.Click<KuangChangPanel>("Mines/Mine2/BtnAdd");   // 下一座矿，未开发（FactoryCfg 12000）：开发
                Assert.True(g.RunUntil(() => g.Shows<KC_MineManagerPanel>()), "mine 2\n" + g.Host.Screen());
                g.Click<KC_MineManagerPanel>("UnOpenState/BtnDevelop");
                Assert.True(g.RunUntil(() => FactoryMgr.Instance.FactoryInfo.FactoryItems[2].FactoryLevel == 1), "develop\n" + g.Host.Screen());
                g.Click<KC_MineManagerPanel>("BtnClose");
                // This only checks that the revenge entry opens the heist screen on the revenger's
                // name. Closing it must return to the mine panel before the rob begins.
                g.Click<KuangChangPanel>("BtnRevenge");
                Assert.True(g.RunUntil(() => g.Shows<KC_RevengePanel>()), "revenge list\n" + g.Host.Screen());
                g.Click<KC_RevengePanel>("RevengeTargetList/0(Clone)/btn_GoRevenge");   // 仇人：竞技对手2
                Assert.True(g.RunUntil(() => g.Shows<KuangChangHeist>() && g.Host.Screen().Contains(g.Server.ArenaPlayers[1].NickName)), "revenge\n" + g.Host.Screen());
                g.Click<KuangChangHeist>("btn_Close");
                Assert.True(g.RunUntil(() => g.Shows<KuangChangPanel>()), "mine\n" + g.Host.Screen());
                g.Click<KuangChangPanel>("BtnHeist");
                Assert.True(g.RunUntil(() => g.Shows<KuangChangHeist>()), "KuangChangHeist\n" + g.Host.Screen());
                // The rob target is the first arena player. Its name is polled because the target
                // may appear after the panel itself.
                string robee = g.Server.ArenaPlayers[0].NickName;
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains(robee)), "robee\n" + g.Host.Screen());
                g.Click<KuangChangHeist>("btn_Heist");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "formation\n" + g.Host.Screen());
                // Two free robs are reported by the time the formation screen opens.
                Assert.Equal(2, FactoryMgr.Instance.FactoryInfo.DailyFreeRobTimes);
                // 开战：守方是掠夺对象的阵容；胜了得他信息里的水晶（6 级对手 60），结算上屏，回矿场
                FightToResultAndBack(g, g.Server.ArenaPlayers[0].Id);
                // The won rob adds 60: 220 + 60 = 280.
                Assert.Equal(220 + 60, RoleMgr.Instance.LiangShi);
                // 再抢一次（同一对象），胜：掠夺胜利 2/5
                g.Click<KuangChangPanel>("BtnHeist");
                Assert.True(g.RunUntil(() => g.Shows<KuangChangHeist>() && g.Host.Screen().Contains(robee)), "robee again\n" + g.Host.Screen());
                g.Click<KuangChangHeist>("btn_Heist");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "formation again\n" + g.Host.Screen());
                FightToResultAndBack(g, g.Server.ArenaPlayers[0].Id);
                // After two wins, the on-screen counter and the server's SuccessRobTimes both read
                // 2.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("掠夺胜利[d8ce1a]2[-]/5次可获得")), "won robs\n" + g.Host.Screen());
                Assert.Equal(2, g.Server.Players.Values.Single().Mine.SuccessRobTimes);
            }
        }

        /// <summary> 布阵开战打到结算（必胜），结算里有所得水晶；“下一步”回矿场 </summary>
        static void FightToResultAndBack(TestGame g, long robee)
        {
            // Starts the fight from the formation panel and follows it to a won result. It ends by
            // waiting for KuangChangPanel, so it fits only fights launched from the mine. The
            // limits are 60 for the battle to start, 300 for the result and 30 for the buttons and
            // the return.
            g.Click<BuZhenJieMianPanel>("Low/btn_KaiZhan");
            Assert.True(g.RunUntil(() => Singleton<Assets.Scripts.Battle.Battle>.Instance.GetAttackerMainArmies().Count > 0, 60f), "battle\n" + g.Host.Screen());
            // The defender side must hold the first army of the target's arena team, which is
            // looked up by the id passed in.
            Assert.NotNull(Singleton<Assets.Scripts.Battle.Battle>.Instance.GetArmy(g.Server.ArenaTeams[robee][0].Id));
            Assert.True(g.RunUntil(() => g.Shows<Assets.Scripts.GameBattleResult.BattleResultPanel>(), 300f), "BattleResultPanel\n" + g.Host.Screen());
            Assert.True(Assets.Scripts.BattleView.BattleMgr.Instance.Result.IsWin);
            // A WinDropItem clone on screen is the row showing the loot.
            Assert.Contains("WinDropItem(Clone)", g.Host.Screen());
            string next = g.PathIn<Assets.Scripts.GameBattleResult.BattleResultPanel>("JieSuan/Right/btn_XiaYiBu");
            // The next button is resolved to a full path and polled until it is active in the
            // hierarchy, separately from the panel itself. It is then clicked through Host with
            // that same path.
            Assert.True(g.RunUntil(() => g.Host.Find(next).activeInHierarchy, 30f), "buttons\n" + g.Host.Screen());
            g.Host.Click(next);
            Assert.True(g.RunUntil(() => g.Shows<KuangChangPanel>(), 30f), "mine\n" + g.Host.Screen());
        }

        [Fact]
        public void E4_RevengeFoughtAndPaid()
        {
            // Same level-20 setup as the rob test, but here the revenge target is fought.
            using (TestGame g = new TestGame())
            {
                BattleTests.EnterWith(g, p => { foreach (GameServer.Proto.Protocol.Hero h in p.Heroes) h.Level = 20; });
                TapBuilding<KuangChangPanel>(g, "zhucheng_kc");
                g.Click<KuangChangPanel>("BtnRevenge");
                Assert.True(g.RunUntil(() => g.Shows<KC_RevengePanel>()), "revenge list\n" + g.Host.Screen());
                g.Click<KC_RevengePanel>("RevengeTargetList/0(Clone)/btn_GoRevenge");   // 仇人：竞技对手2（7 级）
                Assert.True(g.RunUntil(() => g.Shows<KuangChangHeist>() && g.Host.Screen().Contains(g.Server.ArenaPlayers[1].NickName)), "revenge\n" + g.Host.Screen());
                g.Click<KuangChangHeist>("btn_Heist");
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>()), "formation\n" + g.Host.Screen());
                // Passes the second arena player's id, so the defender check looks at that
                // player's team.
                FightToResultAndBack(g, g.Server.ArenaPlayers[1].Id);
                // 得 70 水晶，报了仇的仇人离开名单
                Assert.Equal(120 + 70, RoleMgr.Instance.LiangShi);
                // After the win, both the client's revenger list and the server's must be empty.
                Assert.Empty(FactoryMgr.Instance.FactoryInfo.RevengerInfos);
                Assert.Empty(g.Server.Players.Values.Single().Mine.RevengerInfos);
            }
        }

        [Fact]
        public void G1_ArenaOpenAndBuyChance()
        {
            // Opens the arena, buys one extra challenge chance, then starts a challenge as far as
            // the formation screen.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                TapBuilding<TelvarelJiChangPanel>(g, "zhucheng_jjc");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("竞技对手1")), "opponents\n" + g.Host.Screen());
                // The base count must read 10 before buying, so the single added chance can be
                // measured.
                Assert.True(g.RunUntil(() => JjcMgr.Instance.InfoBase.Chances == 10), "chances");
                g.Click<TelvarelJiChangPanel>("Obj/ZengJiaTiaoZhanFuHao");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");   // 第 1 次：50 钻石
                // Chances go from 10 to 11, Yuanbao from 1000 to 950, and the purchase counter
                // reaches 1.
                Assert.True(g.RunUntil(() => JjcMgr.Instance.InfoBase.Chances == 11), "bought\n" + g.Host.Screen());
                Assert.Equal(950, RoleMgr.Instance.Yuanbao);
                Assert.Equal(1, RoleMgr.Instance.JjcChancesPurchaseTimes);
                g.Click<TelvarelJiChangPanel>("Obj/WuJiangXuanZe1/Head");   // 挑战第一名对手：对手卡片，倒计时后布阵
                Assert.True(g.RunUntil(() => g.Shows<TelvarelJiChangTiaoZhan>()), "opponent card\n" + g.Host.Screen());
                // The formation screen follows the opponent card with no further click, so it is
                // given a limit of 20.
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>(), 20f), "formation\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void G1_BadgeShopAndPagedRanking()
        {
            // Checks the badge reward on first entry, a badge-shop purchase, and the paged ranking
            // list.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                TapBuilding<TelvarelJiChangPanel>(g, "zhucheng_jjc");
                // 今天第一次进竞技场：按名次（第 10 名）得排行榜所列的徽章 100 + 50
                Assert.True(g.RunUntil(() => RoleMgr.Instance.HuiZhang == 150), "badges\n" + g.Host.Screen());
                g.Click<TelvarelJiChangPanel>("Obj/HuiZhangShangDian");
                Assert.True(g.RunUntil(() => g.Shows<UIShop>()), "badge shop\n" + g.Host.Screen());
                // The same UIShop serves several shops, so the test checks its CurShopType instead
                // of reading a title.
                Assert.Equal(GameServer.Proto.Public.EnumShopType.eHuiZhang, g.View<UIShop>().CurShopType);
                g.Click<UIShop>("Obj/scrollGrid_ShopList/grid_ShopGrid/4");   // ShopCommonCfg 5：强化石，20 徽章
                Assert.True(g.RunUntil(() => g.Shows<UIShopBuyGoods>()), "UIShopBuyGoods\n" + g.Host.Screen());
                g.Click<UIShopBuyGoods>("QB/Low/bnt_GouMai");
                // A cost of 20 takes the badges from 150 to 130, and the bought item is checked by
                // the presence of key 9002.
                Assert.True(g.RunUntil(() => RoleMgr.Instance.HuiZhang == 130 && BackpackMgr.Instance.Items.ContainsKey(9002)), "bought\n" + g.Host.Screen());
                // The next click assumes the arena panel is shown again after this return.
                g.Click<UIShop>("UITitlePanel/QB/Up/btn_Return");   // 回竞技场
                g.Click<TelvarelJiChangPanel>("Obj/PaiHangBang");
                Assert.True(g.RunUntil(() => g.Shows<PaiHangBang>()), "ranking\n" + g.Host.Screen());
                // 第 1 页 10 名，滚动加载第 2 页（共 12 名对手和自己）
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("竞技对手12")), "page 2\n" + g.Host.Screen());
                // The pattern needs the rank text "10" followed, after any whitespace, by the
                // player's own name in the screen dump. It checks that the two sit in the same
                // row, not only that each appears somewhere.
                Assert.Matches("txt_PaiMing \"10\"\\s*txt_XingMing \"" + RoleMgr.Instance.RoleName + "\"", g.Host.Screen());   // 与竞技场的“我的排名”同名次（同分时自己在前）
            }
        }

        [Fact]
        public void G1_BuyChanceShortOfDiamondsIsRefused()
        {
            // Lowers Yuanbao to 30 against a first-buy price of 50. The refusal leads to a
            // recharge MessageBox instead of a purchase.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Server.SetProperty(g.Server.Players.Values.Single(), RolePropertysType.YuanBao, 30);   // 第 1 次要 50
                Assert.True(g.RunUntil(() => RoleMgr.Instance.Yuanbao == 30), "yuanbao");
                TapBuilding<TelvarelJiChangPanel>(g, "zhucheng_jjc");
                Assert.True(g.RunUntil(() => JjcMgr.Instance.InfoBase.Chances == 10), "chances");
                g.Click<TelvarelJiChangPanel>("Obj/ZengJiaTiaoZhanFuHao");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                Assert.True(g.RunUntil(() => g.Shows<MessageBox>()), "recharge box\n" + g.Host.Screen());
                g.Click<MessageBox>("m_main_window/btn_ok");   // 去充值：未开放
                Assert.Contains("暂不开放充值", g.Host.Screen());
                // Nothing changes: Yuanbao stays 30 and chances stay 10.
                Assert.Equal(30, RoleMgr.Instance.Yuanbao);
                Assert.Equal(10, JjcMgr.Instance.InfoBase.Chances);
            }
        }

        [Fact]
        public void E5_TechUpgrade()
        {
            // Upgrades one tech and checks that only that tech moved and that its cost was paid in
            // Hammers.
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                TapBuilding<JiYiSuoPanel>(g, "zhucheng_kj");
                // Starts with 100 tech points shown.
                Assert.Contains("txt_KeJiDianShuLiang \"x100\"", g.Host.Screen());
                g.Click<JiYiSuoPanel>("Bg/QB/scrollGrid_KeJi/grid_Keji/item(Clone)#2/bnt_ShengJi");   // 第二格：防御
                // Only FANG_YU reaches level 1 while GONG_JI stays 0, which shows the click hit
                // the second row and not the first.
                Assert.True(g.RunUntil(() => JiYiSuoMgr.Instance.GetJiYiLevel(EnumJiYiType.FANG_YU) == 1), "level\n" + g.Host.Screen());
                Assert.Equal(0, JiYiSuoMgr.Instance.GetJiYiLevel(EnumJiYiType.GONG_JI));
                Assert.Equal(100 - 20, RoleMgr.Instance.Hammers);   // JiYiCfg 10201 的 costAmount
                // The data changes before the label does; after the wait the label shows 100 − 20
                // = 80.
                g.Wait(1f);
                Assert.Contains("txt_KeJiDianShuLiang \"x80\"", g.Host.Screen());
            }
        }
    }
}
