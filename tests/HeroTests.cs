// Jobs D1-D8 (JOBS.md): heroes, formation, items, each from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.Chapter;
using Assets.Scripts.Login;
using GameServer.Proto.Commom;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds its own TestGame in a using block and drives the client mostly by clicking
    /// named UI paths. It then checks the result twice: on the client managers (HeroMgr,
    /// FormationMgr, BackpackMgr) and on the server's player record.
    /// </summary>
    public class HeroTests : System.IDisposable
    {
        /// <summary>
        /// Path prefix of the title bar menu; in every test here, the drop-down btn_XiaLa is
        /// clicked before any Border button under it.
        /// </summary>
        const string Menu = "UITitlePanel/QB/";

        // 服务器在另一线程作答：帧按真实时间跑，等回复的时限才不会在回复到达前用完
        public HeroTests() { UnityEngine.Host.Realtime = true; }

        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so the constructor
        /// and Dispose bracket every single test with realtime frames.
        /// </summary>
        public void Dispose() { UnityEngine.Host.Realtime = false; }

        /// <summary> 点在界面里名字标签为 name 的格子上（格子是复制出的同名物体，按显示的名字找） </summary>
        internal static void ClickCell<TView>(TestGame g, string name) where TView : View
        {
            // Takes the first active label whose text equals name, so when cells are duplicated
            // the first one in hierarchy order wins; First throws if no such label is shown.
            Transform t = g.View<TView>().GetComponentsInChildren<UILabel>().First(x => x.text == name && x.gameObject.activeInHierarchy).transform;
            while (!t.gameObject.GetComponents<UIEventListener>().Any(e => e.onClick != null)) t = t.parent;
            Assert.True(UICamera.Click(t.gameObject), "click " + name);
            // Gives the UI a tenth of a second to react before the caller asserts on it.
            g.Wait(0.1f);
        }

        [Fact]
        public void D1_D2_BrowseHeroesOpenInfoAndLevelUp()
        {
            using (TestGame g = new TestGame())
            {
                // QuickEnter leaves one player on the server, which Single requires; p is the
                // server-side record used to confirm each change apart from the client.
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_YX");
                // RunUntil yields a bool that Assert.True checks, with the screen dump attached as
                // the failure message.
                Assert.True(g.RunUntil(() => g.Shows<HerosPanel>()), "HerosPanel\n" + g.Host.Screen());
                string screen = g.Host.Screen();
                // Both group headers and the four starting hero names must appear as quoted label
                // texts in the dump.
                foreach (string s in new[] { "上阵", "待机", "关羽", "诸葛亮", "赵云", "黄忠" }) Assert.Contains("\"" + s + "\"", screen);

                // 上阵组的第二格（screen 打出的 ToShowHeros(Clone)/Grid/Hero(Clone)#2）：关羽
                g.Click<HerosPanel>("ScrollBg/HerosScrollView/ToShowHeros(Clone)/Grid/Hero(Clone)#2");
                Assert.True(g.RunUntil(() => g.Shows<HeroInfoPanel>()), "HeroInfoPanel\n" + g.Host.Screen());
                // The info panel's name label identifies which hero was opened.
                Assert.Equal("关羽", g.Host.Find(g.PathIn<HeroInfoPanel>("Left/Model/Name")).GetComponent<UILabel>().text);
                g.Click<HeroInfoPanel>("UITitlePanel/QB/Up/btn_Return");
                // Return must close the info panel while the list stays shown, so both conditions
                // are checked in one wait.
                Assert.True(g.RunUntil(() => g.Shows<HerosPanel>() && !g.Shows<HeroInfoPanel>()), "back to HerosPanel\n" + g.Host.Screen());
                // Reopens the same hero by its shown name rather than by path, exercising
                // ClickCell.
                ClickCell<HerosPanel>(g, "关羽");
                Assert.True(g.RunUntil(() => g.Shows<HeroInfoPanel>()), "HeroInfoPanel again");
                // 左右按钮按列表的顺序翻看：关羽之后是待机组的黄忠
                g.Click<HeroInfoPanel>("RightBtn");
                // No RunUntil here: the name is asserted straight after the click.
                Assert.Equal("黄忠", g.Host.Find(g.PathIn<HeroInfoPanel>("Left/Model/Name")).GetComponent<UILabel>().text);
                // LeftBtn steps back to the hero opened before.
                g.Click<HeroInfoPanel>("LeftBtn");
                Assert.Equal("关羽", g.Host.Find(g.PathIn<HeroInfoPanel>("Left/Model/Name")).GetComponent<UILabel>().text);

                g.Click<HeroInfoPanel>("Right/HasGot/UpgradeBtn");
                Assert.True(g.RunUntil(() => g.Shows<HeroQiangHuaPanel>()), "HeroQiangHuaPanel\n" + g.Host.Screen());
                g.Click<HeroQiangHuaPanel>("ShengJi/ShengJiBtn");
                // Heroes[0] on the server is the hero being upgraded, the one labelled 关羽.
                long id = p.Heroes[0].HeroId;
                // The client copy is polled because it changes only when the reply arrives; by
                // then the server record, checked next, already holds level 2.
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetHero(id).Level == 2), "level up\n" + g.Host.Screen());
                Assert.Equal(2, p.Hero(id).Level);
                // LiangShi is the crystal here; 20 left after the 100 cost means the quick-entered
                // player starts with 120.
                Assert.Equal(20, p[RolePropertysType.LiangShi]);   // 1→2 级 100 水晶
                // The new level shows in the screen dump as the text Lv:2.
                Assert.Contains("Lv:2", g.Host.Screen());
            }
        }

        [Fact]
        public void D3_FormationPutInSwapAndTakeOut()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                Assert.Equal(3, FormationMgr.Instance.MaxHeroNum);   // 1 级：3 个位置（指挥官等级表）
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_ZR");
                Assert.True(g.RunUntil(() => g.Shows<ShangZhenPanel>()), "ShangZhenPanel\n" + g.Host.Screen());
                // Opening the formation screen selects the first troop; its name label must
                // mention 关羽 before any slot is clicked.
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<ShangZhenPanel>("ModelInfo/Name")).GetComponent<UILabel>().text.Contains("关羽")), "first hero selected");
                // 空着的 3 号位放上黄忠
                long huangZhong = p.Heroes.First(h => h.TypeId == 1041).HeroId;
                // Slot 3 is empty at start, so clicking it opens the exchange list.
                g.Click<ShangZhenPanel>("WuJiang3");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2 for slot 3\n" + g.Host.Screen());
                ClickCell<HeroExchangePanel2>(g, "黄忠");
                // FormationTroopDic maps slot number to hero id; the client map is polled, then
                // the server's TroopAt is compared.
                Assert.True(g.RunUntil(() => FormationMgr.Instance.FormationTroopDic[3] == huangZhong), "put in\n" + g.Host.Screen());
                Assert.Equal(huangZhong, p.TroopAt(3).HeroId);
                // After a put-in, the exchange panel closes and the formation screen stays.
                Assert.True(g.RunUntil(() => g.Shows<ShangZhenPanel>() && !g.Shows<HeroExchangePanel2>()), "back\n" + g.Host.Screen());
                // 1 号位的关羽换成赵云
                g.Click<ShangZhenPanel>("WuJiang1");
                // Selects slot 1's hero; the swap itself goes through the HuanRen button of the
                // selected hero.
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<ShangZhenPanel>("ModelInfo/Name")).GetComponent<UILabel>().text.Contains("关羽")), "slot 1 selected");
                g.Click<ShangZhenPanel>("HeroRightPanel/HuanRen");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2\n" + g.Host.Screen());
                ClickCell<HeroExchangePanel2>(g, "赵云");
                long zhaoYun = p.Heroes.First(h => h.TypeId == 1031).HeroId;
                // On failure, the message lists the client slot map and the server's position:hero
                // pairs, showing which side disagrees.
                Assert.True(g.RunUntil(() => FormationMgr.Instance.FormationTroopDic[1] == zhaoYun), "swap " + string.Join(",", FormationMgr.Instance.FormationTroopDic) + " server " + string.Join(",", p.Formation.Troops.Select(t => t.PositionId + ":" + t.HeroId)));
                Assert.Equal(zhaoYun, p.TroopAt(1).HeroId);
                // The hero put in takes status Dapeizhan, and the replaced one, Heroes[0], goes to
                // Xiazhen.
                Assert.Equal(EnumHeroStatus.Dapeizhan, HeroMgr.Instance.GetHero(zhaoYun).Status);
                Assert.Equal(EnumHeroStatus.Xiazhen, HeroMgr.Instance.GetHero(p.Heroes[0].HeroId).Status);
                // 再下阵
                g.Click<ShangZhenPanel>("HeroRightPanel/HuanRen");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2 again");
                // Clicks the XiaZheng entry of the exchange list, which takes the selected hero
                // out instead of swapping.
                Assert.True(UICamera.Click(g.Host.Find(g.PathIn<HeroExchangePanel2>("ScrollView/subd_HeroList/XiaZheng"))), "XiaZheng");
                // An emptied slot reads 0 in the client map, while the server has no troop there.
                Assert.True(g.RunUntil(() => FormationMgr.Instance.FormationTroopDic[1] == 0), "take out\n" + g.Host.Screen());
                Assert.Null(p.TroopAt(1));
                // Two troops at start, plus the one put into slot 3, minus the one taken from slot
                // 1, leaves 2.
                Assert.Equal(2, FormationMgr.Instance.Formation.Troops.Count);
                // 指挥官 7 级开第 6 格（HeroHeadItem 的提示）
                g.Click<ShangZhenPanel>("UITitlePanel/QB/Up/btn_Return");
                // Gm takes the awaited condition first and the command text after it; the comment
                // above ties 6 slots to commander level 7.
                g.Gm(() => FormationMgr.Instance.MaxHeroNum == 6, "PropertyCmd Level 7");
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_ZR");
                Assert.True(g.RunUntil(() => g.Shows<ShangZhenPanel>()), "ShangZhenPanel\n" + g.Host.Screen());
                // After reopening, only a non-empty selected name is required, not a particular
                // hero.
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<ShangZhenPanel>("ModelInfo/Name")).GetComponent<UILabel>().text != ""), "hero selected");
                g.Click<ShangZhenPanel>("WuJiang6");
                // Slot 6 opening the exchange list shows that the new slot can be used.
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2 for slot 6\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void D2_LevelUpRefusedWhenCrystalShort()
        {
            using (TestGame g = new TestGame())
            {
                // Stops at the login buttons instead of QuickEnter, so the account can be created
                // and edited on the server before logging in.
                g.StartToLoginButtons();
                Assert.True(g.RunUntil(() => LoginMgr.CanLogin), "CanLogin");
                // AddAccount returns the server-side player, whose properties are set before the
                // client first reads them.
                GameServerStandIn.Player p = g.Server.AddAccount("zhaoyun", "pw");
                p[RolePropertysType.LiangShi] = 50;   // 1→2 级要 100 水晶
                LoginMgr.Ins.LoginWithOldAccount("zhaoyun", "pw");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>()), "MainUIPanel\n" + g.Host.Screen());
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_YX");
                Assert.True(g.RunUntil(() => g.Shows<HerosPanel>()), "HerosPanel");
                ClickCell<HerosPanel>(g, "关羽");
                Assert.True(g.RunUntil(() => g.Shows<HeroInfoPanel>()), "HeroInfoPanel");
                g.Click<HeroInfoPanel>("Right/HasGot/UpgradeBtn");
                Assert.True(g.RunUntil(() => g.Shows<HeroQiangHuaPanel>()), "HeroQiangHuaPanel");
                g.Click<HeroQiangHuaPanel>("ShengJi/ShengJiBtn");
                // The refusal is found by the text 水晶不足 anywhere in the dump.
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("水晶不足")), "crystal short\n" + g.Host.Screen());
                // Waits half a second so that a level-up request, had one been sent, would be
                // answered before both levels are checked.
                g.Wait(0.5f);
                Assert.Equal(1, p.Heroes[0].Level);
                // Level stays 1 on the server and on the client.
                Assert.Equal(1, HeroMgr.Instance.GetHero(p.Heroes[0].HeroId).Level);
            }
        }

        [Fact]
        public void D6_TavernSingleRecruitTurnsOwnedHeroIntoDna()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                // The tavern opens from a collider in the city scene, clicked by its scene path,
                // not from the menu.
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_xkzy"), "zhucheng_xkzy");
                Assert.True(g.RunUntil(() => g.Shows<DrunkeryPanel>()), "DrunkeryPanel\n" + g.Host.Screen());
                // A fresh player has three free single draws a day.
                Assert.Contains("今日免费次数: 3/3", g.Host.Screen());
                g.Click<DrunkeryPanel>("Left/SinglePick/BtnPick");
                Assert.True(g.RunUntil(() => g.Shows<RecruitPanel>()), "RecruitPanel\n" + g.Host.Screen());
                g.Click<RecruitPanel>("PlatformPos/UI/Pick/PickHeroBtn/PickHeroBtn");
                // 掉落表 101 第一项是赵云，已拥有：转为 10 个赵云 DNA，结果界面显示赵云
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<RecruitPanel>("Model3D/UI/Name")).GetComponent<UILabel>().text.Contains("赵云"), 10), "result\n" + g.Host.Screen());
                // Item 3003 is 赵云 DNA; ending at 22 after a gain of 10 means the player starts
                // with 12, on the server and in BackpackMgr.
                Assert.Equal(22, p.Items[3003]);
                Assert.Equal(22, Assets.Scripts.Equipment.BackpackMgr.Instance.Items[3003].Count);
                // 点一下屏幕：英雄上台，招募按钮回来
                g.Click<RecruitPanel>("BackgroundPic");
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<RecruitPanel>("PlatformPos/UI/Pick/PickHeroBtn")).activeInHierarchy), "platform\n" + g.Host.Screen());
                // The free single-draw count drops from 3 to 2 on the server (ChuJiFreeTimes) and
                // on the client.
                Assert.Equal(2, p.ChuJiFreeTimes);
                Assert.Equal(2, DrunkeryMgr.Instance.SingleDailyPickTimes);
            }
        }

        [Fact]
        public void D6_TavernAdvancedTenRecruitShowsEveryDraw()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                g.Server.SetProperty(g.Server.Players.Values.Single(), RolePropertysType.YuanBao, 3000);   // 高级十连 2500 元宝（GM 命令可给）
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_xkzy"), "zhucheng_xkzy");
                Assert.True(g.RunUntil(() => g.Shows<DrunkeryPanel>()), "DrunkeryPanel\n" + g.Host.Screen());
                // Right/SinglePick opens the advanced pool used for the ten-draw.
                g.Click<DrunkeryPanel>("Right/SinglePick/BtnPick");
                Assert.True(g.RunUntil(() => g.Shows<RecruitPanel>()), "RecruitPanel\n" + g.Host.Screen());
                g.Click<RecruitPanel>("PlatformPos/UI/Pick/PickHeroBtn/PickHeroBtn");   // 今日免费的一次，之后出现十连
                // Waits with a limit of 30 until the free draw's result is done and PickTenHeroBtn
                // becomes active.
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<RecruitPanel>("PlatformPos/UI/Pick/PickTenHeroBtn")).activeInHierarchy, 30f), "ten\n" + g.Host.Screen());
                g.Click<RecruitPanel>("PlatformPos/UI/Pick/PickTenHeroBtn");
                // 掉落表 102：赵云、黄忠的 DNA 轮流，十个都上台；背包与元宝即刻更新
                Assert.True(g.RunUntil(() => System.Text.RegularExpressions.Regex.Matches(g.Host.Screen(), @"Name ""(赵云|黄忠)\(DNA\)""").Count == 10, 60f), "platform\n" + g.Host.Screen());
                // 3003 starts at 12, so 12 + 6 means 6 more 赵云 DNA over the free draw and the
                // ten-draw combined.
                Assert.Equal(12 + 6, Assets.Scripts.Equipment.BackpackMgr.Instance.Items[3003].Count);
                // 3004 is expected at 25 after both draws.
                Assert.Equal(5 * 5, Assets.Scripts.Equipment.BackpackMgr.Instance.Items[3004].Count);
                // 3000 − 2500 leaves 500: only the ten-draw costs yuanbao, and the free draw costs
                // none.
                Assert.Equal(3000 - 2500, Assets.Scripts.Role.RoleMgr.Instance.Yuanbao);
            }
        }

        [Fact]
        public void D2_SummonHeroFromDna()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                g.Gm(() => Assets.Scripts.Equipment.BackpackMgr.Instance.Items.ContainsKey(3005), "GoodCmd 3005 12");   // 未拥有的张飞：12 个张飞将魂（需 10）
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_YX");
                Assert.True(g.RunUntil(() => g.Shows<HerosPanel>()), "HerosPanel");
                // 张飞 is listed though not owned, so the info panel shows its NotGot side with the
                // summon button.
                ClickCell<HerosPanel>(g, "张飞");
                Assert.True(g.RunUntil(() => g.Shows<HeroInfoPanel>()), "HeroInfoPanel");
                g.Click<HeroInfoPanel>("Right/NotGot/ZhaoHuanBtn");
                // The client hero list is polled until a hero with config id 1051 appears.
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetAllList().Any(h => h.CfgId == 1051)), "summon\n" + g.Host.Screen());
                // 12 DNA minus the 10 needed leaves 2 on the server.
                Assert.Equal(2, p.Items[3005]);
                Assert.True(g.RunUntil(() => Assets.Scripts.Equipment.BackpackMgr.Instance.Items[3005].Count == 2), "DNA count");   // SUpdateGoodCount 在 SAddHero 之后到
                Assert.True(g.RunUntil(() => g.Shows<RecruitModelPanel>()), "RecruitModelPanel");
                // The summon ends on RecruitModelPanel showing the new hero's name.
                Assert.Equal("张飞", g.Host.Find(g.PathIn<RecruitModelPanel>("Name")).GetComponent<UILabel>().text);
            }
        }

        [Fact]
        public void D2_AdvanceHero()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                // 关羽 1→2 品：1000 水晶、20 DNA、10 级
                g.Gm(() => HeroMgr.Instance.GetHero(p.Heroes[0].HeroId).Level == 10 && Assets.Scripts.Role.RoleMgr.Instance.LiangShi == 1100 && Assets.Scripts.Equipment.BackpackMgr.Instance.Items[3001].Count == 20,
                    "CardCmd 1011 10", "PropertyCmd LiangShi 1100", "GoodCmd 3001 15");
                g.Click<MainUIPanel>(Menu + "btn_XiaLa");
                g.Click<MainUIPanel>(Menu + "Border/btn_YX");
                Assert.True(g.RunUntil(() => g.Shows<HerosPanel>()), "HerosPanel");
                ClickCell<HerosPanel>(g, "关羽");
                Assert.True(g.RunUntil(() => g.Shows<HeroInfoPanel>()), "HeroInfoPanel");
                long id = p.Heroes[0].HeroId;
                g.Click<HeroInfoPanel>("Right/HasGot/UpgradeBtn");
                Assert.True(g.RunUntil(() => g.Shows<HeroQiangHuaPanel>()), "HeroQiangHuaPanel");
                // The JinJie button lives under the JinJie tab, which is selected first.
                g.Click<HeroQiangHuaPanel>("Tab/JinJieItem");
                g.Click<HeroQiangHuaPanel>("JinJie/JinJieBtn");
                // Advancing replaces the hero's config id, 1011 becoming 1012, on both sides.
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetHero(id).CfgId == 1012), "advance\n" + g.Host.Screen());
                Assert.Equal(1012, p.Hero(id).TypeId);
                // 1100 − 1000 leaves 100 crystal.
                Assert.Equal(100, p[RolePropertysType.LiangShi]);
                // The Gm wait needed 20 after granting 15, so the player had 5; all 20 are spent
                // and the server drops key 3001 rather than keeping a zero.
                Assert.False(p.Items.ContainsKey(3001));
                // The tip label then states the level required for the next advance.
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<HeroQiangHuaPanel>("JinJie/LevelLimitTips")).GetComponent<UILabel>().text == "英雄15级后可继续进阶"), "next quality\n" + g.Host.Screen());
            }
        }

        [Fact]
        public void D2_DecomposeHeroNotInFormation()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                long zhaoYun = p.Heroes.First(h => h.TypeId == 1031).HeroId;   // 未上阵，1 级：分解得基础价 100 水晶
                ViewManager.Ins.ShowView<BagPanel>();   // 代码里没有打开分解界面的地方
                // Waits for the bag and for 赵云 to be listed as a quoted label.
                Assert.True(g.RunUntil(() => g.Shows<BagPanel>() && g.Host.Screen().Contains("\"赵云\"")), "BagPanel\n" + g.Host.Screen());
                // Order matters: enter decompose mode, pick the hero cell, confirm, then confirm
                // the IsSureDecompose dialog.
                g.Click<BagPanel>("BottomPanel/Decompose");
                ClickCell<BagPanel>(g, "赵云");
                g.Click<BagPanel>("BottomPanel/Confirm");
                g.Click<BagPanel>("IsSureDecompose/Confirm");
                // 120 starting crystal plus the 100 base value gives 220; the client hero must
                // also be gone.
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetHero(zhaoYun) == null && Assets.Scripts.Role.RoleMgr.Instance.LiangShi == 220), "decompose\n" + g.Host.Screen());
                // The server no longer has the hero either.
                Assert.Null(p.Hero(zhaoYun));
                Assert.Equal(220, p[RolePropertysType.LiangShi]);
            }
        }

        [Fact]
        public void D3_DragTroopOntoAnotherHeroSwapsThem()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                Assert.True(g.Host.Click("/scenes/scene/ObjColliders/zhucheng_cz"));   // 出征 → 关卡 → 布阵
                Assert.True(g.RunUntil(() => g.Shows<GuanQiaJieMianPanel>()), "GuanQiaJieMianPanel\n" + g.Host.Screen());
                g.Click<GuanQiaJieMianPanel>("Right/LowRight/btn_KaiZhan");
                UIBuZhenWarriorItem[] items = null;
                // Waits until two attacker items have ResInfo with a model object; items is
                // assigned inside the lambda, so the last matching array is kept.
                Assert.True(g.RunUntil(() => g.Shows<BuZhenJieMianPanel>() && (items = g.View<BuZhenJieMianPanel>().GetComponentsInChildren<UIBuZhenWarriorItem>().Where(i => i.GetResInfo() != null && i.GetResInfo().IsAttacker).ToArray()).Length == 2 && items.All(i => i.GetResInfo().Go != null)), "models\n" + g.Host.Screen());
                // The slot-1 troop on the server identifies 关羽's item; the other item gives b.
                UIBuZhenWarriorItem guanYu = items.Single(i => i.GetResInfo().HeroId == p.TroopAt(1).HeroId);
                BuZhenModelCam.ResInfo a = guanYu.GetResInfo(), b = items.Single(i => i != guanYu).GetResInfo();
                // Cell indices are saved before the drag, to check that they are exchanged.
                int cellA = a.BuzhenIndex, cellB = b.BuzhenIndex;
                // 按住关羽的图标（第一格），手指移到诸葛亮的模型上松开：两人换格；关闭布阵时存位置
                string icon = g.PathIn<BuZhenJieMianPanel>("Bk/BuZhenItem(Clone)/DragSprite"), model = "/BuZhenModelCam(Clone)/Models/hero2(Clone)";
                // Confirms that the icon path is 关羽's DragSprite and the model path is b's model
                // before the drag command uses them.
                Assert.Same(guanYu.transform.Find("DragSprite").gameObject, g.Host.Find(icon));
                Assert.Same(b.Go, g.Host.Find(model));
                // The host drag command takes a source path and a target path, pressing on the
                // first and releasing on the second.
                Assert.True(g.Host.Command("drag " + icon + " " + model));
                // BuzhenIndex swaps on the client right after the drag, before the panel is
                // closed.
                Assert.Equal(cellB, a.BuzhenIndex);
                Assert.Equal(cellA, b.BuzhenIndex);
                g.Click<BuZhenJieMianPanel>("btn_Close");
                // The client formation is polled until the saved positions come back, then the
                // server record is checked for both heroes.
                Assert.True(g.RunUntil(() => FormationMgr.Instance.Formation.Troops.Single(t => t.HeroId == a.HeroId).PositionBuZhen == cellB), "SFormation\n" + g.Host.Screen());
                Assert.Equal(cellA, FormationMgr.Instance.Formation.Troops.Single(t => t.HeroId == b.HeroId).PositionBuZhen);
                Assert.Equal(cellB, p.Formation.Troops.Single(t => t.HeroId == a.HeroId).PositionBuZhen);
                Assert.Equal(cellA, p.Formation.Troops.Single(t => t.HeroId == b.HeroId).PositionBuZhen);
            }
        }
    }
}
