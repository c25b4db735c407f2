// Jobs G2, G3, G4 (JOBS.md): clan and league war from the main UI's 联盟 building, against the stand-in server.
using System.Linq;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ClanTests
    {
        /// <summary> 主界面点 联盟 建筑（建筑的点击由射线触发，这里调它登记的处理） </summary>
        static void ClickLeagueBuilding(TestGame g)
        {
            MainUIPanel main = g.View<MainUIPanel>();
            main.BuildingBaseInfos["zhucheng_xjlm"](new GameObject("zhucheng_xjlm"));
            g.Wait(0.5f);
        }

        [Fact]
        public void G2_BrowseJoinAndQuitClan()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                ClickLeagueBuilding(g);
                Assert.True(g.RunUntil(() => g.Shows<UILeagueListPanel>() && ClanMgr.Instance.ItemsClanList.Count == 4), "list\n" + g.Host.Screen());
                Assert.Contains("群雄欢迎你", g.Host.Screen());
                // 允许加入的联盟：直接加入，进入我的联盟
                g.Click<UILeagueListPanel>("scrollGrid_LeagueList/Grid/104/btn_Join");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                Assert.Equal(104, RoleMgr.Instance.ClanID);
                Assert.Contains("联盟成员：6/30", g.Host.Screen());
                Assert.Equal(6, g.Server.Clans[104].Items.Count);
                // 退出：确认后回到没有联盟
                g.Click<UILeagueMyPanel>("btn_LeagueQuit");
                Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                g.Click<MessageBoxShort>("btn_Confirm");
                Assert.True(g.RunUntil(() => ClanMgr.Instance.ClanData.ClanID == 0), "quit\n" + g.Host.Screen());
                Assert.Contains("退出成功", g.Host.Screen());
                Assert.Equal(5, g.Server.Clans[104].Items.Count);
            }
        }

        [Fact]
        public void G2_CreateClanRefusesTakenNameThenCreatesAndPays()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                ClickLeagueBuilding(g);
                Assert.True(g.RunUntil(() => g.Shows<UILeagueListPanel>()), "list\n" + g.Host.Screen());
                g.Click<UILeagueMainPanel>("Obj/Taps/Tap_1");
                Assert.True(g.RunUntil(() => g.Shows<UILeagueCreatePanel>()), "create\n" + g.Host.Screen());
                int yuanbao = RoleMgr.Instance.Yuanbao;
                foreach (string name in new[] { "曹魏", "桃园" })
                {
                    Assert.True(g.Host.Type(g.PathIn<UILeagueCreatePanel>("txt_Input"), name));
                    g.Click<UILeagueCreatePanel>("btn_Create");
                    Assert.True(g.RunUntil(() => g.Shows<MessageBoxShort>()), "confirm\n" + g.Host.Screen());
                    g.Click<MessageBoxShort>("btn_Confirm");
                    g.Wait(1f);
                    // 第一次：名字已被占用，服务器拒绝，界面给出代码里的提示，不扣钱
                    if (name == "曹魏") Assert.True(g.Host.Screen().Contains("该联盟名字已经存在") && RoleMgr.Instance.Yuanbao == yuanbao, g.Host.Screen());
                }
                Assert.Equal(1, g.Server.Clans.Values.Count(c => c.Name == "曹魏"));
                Assert.True(g.RunUntil(() => g.Shows<UILeagueMyPanel>()), "my clan\n" + g.Host.Screen());
                Assert.Equal("桃园", ClanMgr.Instance.ClanData.Name);
                Assert.Contains("联盟成员：1/30", g.Host.Screen());
                Assert.Equal(yuanbao - 500, RoleMgr.Instance.Yuanbao);
            }
        }
    }
}
