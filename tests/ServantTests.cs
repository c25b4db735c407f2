// Jobs D4-D5 (JOBS.md): servants and troop level-up, from the start through the formation screen, against the stand-in server.
using System.Linq;
using Assets.Scripts.Card;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using Assets.Scripts.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test drives servant slots or troop level-up through the formation screen, checking
    /// HeroMgr on the client and the server troop after every reply.
    /// </summary>
    public class ServantTests : System.IDisposable
    {
        const string Menu = "UITitlePanel/QB/";

        /// <summary>
        /// Frames run in real time for each test, since server replies arrive on another thread;
        /// Dispose turns this off again.
        /// </summary>
        public ServantTests() { UnityEngine.Host.Realtime = true; }

        public void Dispose() { UnityEngine.Host.Realtime = false; }

        /// <summary>
        /// Finds the server player by the client's role id, then opens the formation screen and
        /// waits until 关羽 is selected; returns that player for the later checks.
        /// </summary>
        static GameServerStandIn.Player OpenFormation(TestGame g)
        {
            GameServerStandIn.Player p = g.Server.Find(Assets.Scripts.Role.RoleMgr.Instance.RoleId);
            g.Click<MainUIPanel>(Menu + "btn_XiaLa");
            g.Click<MainUIPanel>(Menu + "Border/btn_ZR");
            Assert.True(g.RunUntil(() => g.Shows<ShangZhenPanel>()), "ShangZhenPanel\n" + g.Host.Screen());
            Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<ShangZhenPanel>("ModelInfo/Name")).GetComponent<UILabel>().text.Contains("关羽")), "first hero selected");
            return p;
        }

        [Fact]
        public void D4_ServantAssignReplaceLevelUpRemove()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                GameServerStandIn.Player p = OpenFormation(g);
                long guanYu = p.Heroes[0].HeroId, zhaoYun = p.Heroes.First(h => h.TypeId == 1031).HeroId, huangZhong = p.Heroes.First(h => h.TypeId == 1041).HeroId;
                // Servant type 0 is the key used for cell FuJiang0 throughout the test.
                EnumServantType type = (EnumServantType)0;
                // The FuJiang button opens HeroQiangHuaPanel on the servant cells of the selected
                // hero.
                g.Click<ShangZhenPanel>("HeroRightPanel/FuJiang");
                Assert.True(g.RunUntil(() => g.Shows<HeroQiangHuaPanel>()), "HeroQiangHuaPanel\n" + g.Host.Screen());
                const string Cell = "FuJiang/FuJiang0/";
                // 上副将：赵云
                g.Click<HeroQiangHuaPanel>(Cell + "DiKuang");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2\n" + g.Host.Screen());
                HeroTests.ClickCell<HeroExchangePanel2>(g, "赵云");
                // GetServant, looked up by master hero and type, becomes non-null once the server
                // confirms.
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetServant(guanYu, type) != null), "get on\n" + g.Host.Screen());
                // The server troop in slot 1 stores the servant's hero id under the same type key.
                Assert.Equal(zhaoYun, p.TroopAt(1).Servants[type]);
                // A hero made a servant gets status Fujiang.
                Assert.Equal(EnumHeroStatus.Fujiang, HeroMgr.Instance.GetHero(zhaoYun).Status);
                Assert.True(g.RunUntil(() => !g.Shows<HeroExchangePanel2>()), "exchange closes");
                Assert.Equal("赵云", g.Host.Find(g.PathIn<HeroQiangHuaPanel>(Cell + "Show/HeroName")).GetComponent<UILabel>().text);
                // 副将升级（1→2 级 100 水晶），返回副将页
                g.Click<HeroQiangHuaPanel>(Cell + "Show/ShengJi");
                Assert.True(g.RunUntil(() => g.Shows<FuJiangQiangHuaPanel>()), "FuJiangQiangHuaPanel\n" + g.Host.Screen());
                g.Click<FuJiangQiangHuaPanel>("ShengJi/ShengJiBtn");
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetHero(zhaoYun).Level == 2), "servant level up\n" + g.Host.Screen());
                // Same 120 start and 100 cost as a hero level-up: 20 left.
                Assert.Equal(20, p[RolePropertysType.LiangShi]);
                g.Click<FuJiangQiangHuaPanel>("UITitlePanel/QB/Up/btn_Return");
                // Return goes back to HeroQiangHuaPanel, checked as active in the hierarchy, while
                // the servant panel closes.
                Assert.True(g.RunUntil(() => ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.activeInHierarchy && !g.Shows<FuJiangQiangHuaPanel>()), "back to servants\n" + g.Host.Screen());
                // 换成黄忠
                g.Click<HeroQiangHuaPanel>(Cell + "DiKuang");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2 again");
                HeroTests.ClickCell<HeroExchangePanel2>(g, "黄忠");
                // Picking another hero for the filled cell replaces the servant in one step.
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetServant(guanYu, type).Id == huangZhong), "replace\n" + g.Host.Screen());
                Assert.Equal(huangZhong, p.TroopAt(1).Servants[type]);
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<HeroQiangHuaPanel>(Cell + "Show/HeroName")).GetComponent<UILabel>().text == "黄忠"), "shows 黄忠\n" + g.Host.Screen());
                // 下副将
                g.Click<HeroQiangHuaPanel>(Cell + "DiKuang");
                Assert.True(g.RunUntil(() => g.Shows<HeroExchangePanel2>()), "HeroExchangePanel2 third");
                // XiaZheng in the exchange list removes the servant.
                Assert.True(UICamera.Click(g.Host.Find(g.PathIn<HeroExchangePanel2>("ScrollView/subd_HeroList/XiaZheng"))), "XiaZheng");
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetServant(guanYu, type) == null), "get off\n" + g.Host.Screen());
                // With no servant left, the server troop's servant map is empty and the hero
                // returns to Xiazhen.
                Assert.Empty(p.TroopAt(1).Servants);
                Assert.Equal(EnumHeroStatus.Xiazhen, HeroMgr.Instance.GetHero(huangZhong).Status);
            }
        }
            [Fact]
        public void D5_TroopLevelUpTakesTheShownCostThenRefusesWhenShort()
        {
            using (TestGame g = new TestGame())
            {
                // The account is set up before login, so the server hero can be raised to level 3
                // first.
                g.StartToLoginButtons();
                Assert.True(g.RunUntil(() => Assets.Scripts.Login.LoginMgr.CanLogin), "CanLogin");
                g.Server.AddAccount("zhaoyun", "pw").Heroes[0].Level = 3;   // 部队等级上限随武将等级
                Assets.Scripts.Login.LoginMgr.Ins.LoginWithOldAccount("zhaoyun", "pw");
                Assert.True(g.RunUntil(() => g.Shows<MainUIPanel>()), "MainUIPanel\n" + g.Host.Screen());
                GameServerStandIn.Player p = OpenFormation(g);
                long guanYu = p.Heroes[0].HeroId;
                g.Click<ShangZhenPanel>("HeroRightPanel/ArmyUp");
                Assert.True(g.RunUntil(() => g.Shows<ArmyLevelUpPanel>()), "ArmyLevelUpPanel\n" + g.Host.Screen());
                // Shows troop level 1 against a cap of 3 taken from the hero level.
                Assert.Equal("1/3", g.Host.Find(g.PathIn<ArmyLevelUpPanel>("txt_ArmyUpgradeValue")).GetComponent<UILabel>().text);
                Assert.Equal("100", g.Host.Find(g.PathIn<ArmyLevelUpPanel>("txt_CostNeedValue")).GetComponent<UILabel>().text);   // 部队 1→2 级
                g.Click<ArmyLevelUpPanel>("ibtn_Upgrade");
                Assert.True(g.RunUntil(() => HeroMgr.Instance.GetHero(guanYu).ArmyLevel == 2), "army level up\n" + g.Host.Screen());
                Assert.Equal(2, p.Hero(guanYu).ArmyLevel);
                // 120 − 100 leaves 20 crystal.
                Assert.Equal(20, p[RolePropertysType.LiangShi]);
                Assert.True(g.RunUntil(() => g.Host.Find(g.PathIn<ArmyLevelUpPanel>("txt_ArmyUpgradeValue")).GetComponent<UILabel>().text == "2/3"), "panel refreshed\n" + g.Host.Screen());
                // 2→3 级又要 100，只剩 20 粮食：提示不足，不发请求
                g.Click<ArmyLevelUpPanel>("ibtn_Upgrade");
                Assert.True(g.RunUntil(() => g.Host.Screen().Contains("\"[ffffff]粮食不足，是否购买[-]\"")), "short\n" + g.Host.Screen());   // 默认颜色（字符串表 50001）是 NGUI 颜色标签
                // The half-second wait would let any request be answered, so the unchanged level
                // on both sides shows that none was applied.
                g.Wait(0.5f);
                Assert.Equal(2, p.Hero(guanYu).ArmyLevel);
                Assert.Equal(2, HeroMgr.Instance.GetHero(guanYu).ArmyLevel);
            }
        }
    }
}
