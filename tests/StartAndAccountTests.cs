// Jobs A1, A2, A3, A6, A7 (JOBS.md), each from the start through the screens, against the stand-in server.
using System.Linq;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Role;
using Assets.Scripts.Server;
using Assets.Scripts.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test builds a new TestGame inside a using block, so Dispose quits the game, resets the
    /// engine host and disposes the server even when an assertion throws.
    /// </summary>
    public class StartAndAccountTests
    {
        [Fact]
        public void A1_StartShowsLoginWithServerListAndNotice()
        {
            using (TestGame g = new TestGame())
            {
                g.StartToLoginButtons();
                // RunUntil returns false on timeout instead of throwing, so every wait is wrapped
                // in Assert.True with a message that names what was awaited.
                Assert.True(g.RunUntil(() => NoticeMgr.Ins.Notice == g.Server.Notice), "notice");
                Assert.True(g.RunUntil(() => ServerMgr.Instance.GetServerList().Count > 0), "server list");
                // The extra second of frames lets a later download of the list arrive; the Single
                // check that follows then shows that its entries are not appended a second time.
                g.Wait(1f);
                Assert.Single(ServerMgr.Instance.GetServerList());   // 列表下载了两次，不重复
                // The one entry must carry the port that this test's server bound, which TestGame
                // wrote into the copied config.txt.
                Assert.Equal(g.Server.Port, ServerMgr.Instance.GetServerList()[0].Port);
                Assert.Equal("1.0.0", UpdateMgr.Instance.RemoteClientVersion);
                // On timeout the message appends Host.Screen(), so the failure shows what the UI
                // held at that moment.
                Assert.True(g.RunUntil(() => g.Shows<GongGaoPanel>()), "GongGaoPanel\n" + g.Host.Screen());
                // 预加载经程序自己的加载器读完了表：行可读回
                Assert.Equal("关羽", cfg.CfgGenericity<cfg.HeroCfg>.Get(1011).Name);
                Assert.NotEmpty(cfg.CfgGenericity<cfg.StageCfg>.GetAllList());
                Assert.NotEmpty(cfg.CfgGenericity<cfg.Consts>.Get(30012).content);
            }
        }

        [Fact]
        public void A2_PickServerIsRemembered()
        {
            using (TestGame g = new TestGame())
            {
                g.StartToLoginButtons();
                // The path is relative to LoginPanel; PathIn turns it into a path under UI Root
                // before Host.Click uses it.
                g.Click<LoginPanel>("Login/ibtn_FuWuQiAnNiu");
                Assert.True(g.RunUntil(() => g.Shows<ServersPanel>()), "ServersPanel\n" + g.Host.Screen());
                g.Wait(0.1f);   // Start 里建列表
                // Server0 is the first grid entry, and picking it must store id 1 in both
                // PlayerPrefs under server_id and ServerMgr, which the two asserts check
                // separately.
                g.Click<ServersPanel>("AllServers/Grid/Server0");
                Assert.Equal(1, PlayerPrefs.GetInt("server_id"));
                Assert.Equal(1, ServerMgr.Instance.GetCurrentServerId());
            }
        }

        [Fact]
        public void A3_QuickEnterShowsMainUiWithRole()
        {
            using (TestGame g = new TestGame())
            {
                // TestGame defaults to played, so the saved account is used and quick enter
                // reaches MainUIPanel without naming a role.
                g.QuickEnter();
                g.Wait(1f);
                // Single also asserts that quick enter left exactly one player on the server.
                GameServerStandIn.Player p = g.Server.Players.Values.Single();
                Assert.Equal(p.Role.Id, RoleMgr.Instance.RoleId);
                Assert.Equal(p.Role.Name, RoleMgr.Instance.RoleName);
                Assert.Equal(OnlineMgr.EnumOnlineStatus.Online, OnlineMgr.Ins.OnlineStatus);
                // Screen() is a text dump of the UI, and the asserts match a label name followed
                // by its quoted text.
                string screen = g.Host.Screen();
                Assert.Contains("MainUIPanel", screen);
                Assert.Contains("txt_DengJi \"1\"", screen);   // 主界面显示等级与货币（角色名在个人设置界面）
                Assert.Contains("txt_ZuanShiShu \"" + RoleMgr.Instance.Yuanbao + "\"", screen);
            }
        }

        [Fact]
        public void A3_RefusedLoginShowsErrorBox()
        {
            using (TestGame g = new TestGame())
            {
                g.StartToLoginButtons();
                // The manual login below is only issued once LoginMgr reports CanLogin.
                Assert.True(g.RunUntil(() => LoginMgr.CanLogin), "CanLogin");
                // 本机已存的账号在服务器上以另一个密码登记：服务器拒绝
                PlayerPrefs.SetString("KxrAccount", "zhangfei");
                PlayerPrefs.SetString("KxrPwd", "wrong");
                g.Server.AddAccount("zhangfei", "right");
                LoginMgr.Ins.LoginWithOldAccount("zhangfei", "wrong");
                Assert.True(g.RunUntil(() => g.Shows<AlertBox>()), "AlertBox\n" + g.Host.Screen());
                Assert.Contains("密码错误", g.Host.Screen());
                Assert.False(g.Shows<MainUIPanel>());
            }
        }

        [Fact]
        public void A6_ReconnectAfterLostConnection()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                int keepAlives = 0;
                // Counting calls through this handler works because ResetSingletons nulled every
                // MsgEx handler when the TestGame was built, so no handler from an earlier test is
                // still attached.
                MsgEx<GameServer.Proto.Protocol.KeepAlive>.handler += m => keepAlives++;
                // Twelve seconds of frames give the keep-alive exchange time to happen; the assert
                // confirms that at least one reply arrived.
                g.Wait(12f);
                Assert.True(keepAlives > 0, "KeepAlive answered");
                g.Server.DropClients();
                // Either the Reconnecting status or a visible WaittingPanel is accepted as proof
                // that the client noticed the loss.
                Assert.True(g.RunUntil(() => OnlineMgr.Ins.OnlineStatus == OnlineMgr.EnumOnlineStatus.Reconnecting || g.Shows<WaittingPanel>()), "waiting");
                // Recovery needs both the Online status and exactly one connection on the server,
                // so a reconnect that leaves an extra client still attached fails here.
                Assert.True(g.RunUntil(() => OnlineMgr.Ins.OnlineStatus == OnlineMgr.EnumOnlineStatus.Online && g.Server.ClientCount == 1), "relogin\n" + g.Host.Screen());
                Assert.True(g.Shows<MainUIPanel>());
            }
        }

        [Fact]
        public void A7_EscapeQuitsAndReleases()
        {
            using (TestGame g = new TestGame())
            {
                g.QuickEnter();
                // Escape stays in Input.keys until the finally removes it, so a failed wait does
                // not leave the key held for later tests.
                Input.keys.Add(KeyCode.Escape);
                try
                {
                    Assert.True(g.RunUntil(() => UnityEngine.Host.QuitRequested, 5f), "quit");
                }
                finally
                {
                    Input.keys.Remove(KeyCode.Escape);
                }
                // After the quit, the client must hold no session and report Offline, and the
                // server must see its connection count fall to zero within five seconds.
                Assert.Null(OnlineMgr.Ins.GetSession());
                Assert.Equal(OnlineMgr.EnumOnlineStatus.Offline, OnlineMgr.Ins.OnlineStatus);
                Assert.True(g.RunUntil(() => g.Server.ClientCount == 0, 5f), "server sees the client leave");
            }
        }
    }
}
