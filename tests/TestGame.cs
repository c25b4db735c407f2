// Test harness: the stand-in server in-process on a free port, a resources root whose config.txt points at it,
// Main started on the stand-in engine by the start's GameHost; frames, clicks by path, reads of screen and managers.
using System;
using System.IO;
using System.Reflection;
using Assets.Scripts.Login;
using Assets.Scripts.Scenario;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.UI;
using GameServerStandIn;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Tests run one at a time because of the assembly attribute above, since engine host settings,
    /// singletons, PlayerPrefs and LoginMgr.CanLogin are all static and this class rewrites them
    /// for each test.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public readonly GameServerStandIn.GameServer Server;
        public readonly GameHost Host;
        readonly string mDir;
        /// <summary>
        /// This is captured once, when the type is initialised, so that every constructor can
        /// restore ResourcesRoot after UnityEngine.Host.Reset.
        /// </summary>
        static readonly string RealResources = UnityEngine.Host.ResourcesRoot;

        /// <summary> played: 本机玩过 —— PlayerPrefs 里存着服务器上已有玩家的账号（快速进入即进他的角色）；否则是新机器，快速进入建新账号（新手） </summary>
        public TestGame(bool played = true)
        {
            UnityEngine.Host.Reset();
            UnityEngine.Host.ResourcesRoot = RealResources;   // 服务器开服时按资源目录的表建已有的玩家
            // Statics are cleared before the server is built and before GameHost starts, so no
            // handler or instance from the previous test can react to this run.
            ResetSingletons();
            UIToggle.list.Clear();   // NGUI 的静态开关表（占位预制体上的开关不随场景清掉）
            Assets.Scripts.Guide.GuideGroup.ItemUmengFinishedDic.Clear();   // 引导项的静态统计表（一个进程本只登录一次）
            // CanLogin is static; clearing it makes StartToLoginButtons wait for this run's own
            // login setup.
            LoginMgr.CanLogin = false;
            // Port 0 lets the server take a free port, which is read back through Server.Port when
            // config.txt is written.
            Server = new GameServerStandIn.GameServer(0) { Verbose = false };
            mDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            string res = Path.Combine(mDir, "Resources");
            Directory.CreateDirectory(res);
            string src = RealResources ?? throw new InvalidOperationException("001_Assets/Resources not found");
            // Every entry of the real resources folder except config.txt becomes a symbolic link,
            // so tables and assets are shared without copying while config.txt can be rewritten.
            foreach (string e in Directory.GetFileSystemEntries(src))
            {
                string name = Path.GetFileName(e);
                if (name == "config.txt") continue;
                if (Directory.Exists(e)) Directory.CreateSymbolicLink(Path.Combine(res, name), e);
                else File.CreateSymbolicLink(Path.Combine(res, name), e);
            }
            string url = "http://127.0.0.1:" + Server.Port;
            File.WriteAllText(Path.Combine(res, "config.txt"), File.ReadAllText(Path.Combine(src, "config.txt")).Replace("http://127.0.0.1:" + ConfigPort(src), url));
            // Persistent data and PlayerPrefs live under mDir, so Dispose deletes them together
            // with the links.
            UnityEngine.Host.PersistentDataPath = Path.Combine(mDir, "persistent");
            UnityEngine.Host.PlayerPrefsPath = Path.Combine(mDir, "PlayerPrefs.txt");
            UnityEngine.Host.FrameSleepMs = 2;
            UnityEngine.Host.LogToConsole = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
            // The credentials are written after PlayerPrefsPath points into mDir and before
            // Host.Start, so this test's game finds them in its own file when it starts.
            if (played)
            {
                PlayerPrefs.SetString("KxrAccount", GameServerStandIn.GameServer.PlayerAccount);
                PlayerPrefs.SetString("KxrPwd", GameServerStandIn.GameServer.PlayerPwd);
            }
            Host = new GameHost(res);
            Host.Start();
        }

        /// <summary>
        /// The port that the shipped config.txt names becomes the text that the constructor
        /// replaces.
        /// </summary>
        static int ConfigPort(string res) { return GameServerStandIn.Program.ConfigPort(res); }

        /// <summary> 每个测试都是一次新的启动：单例重新创建，静态事件与消息 handler 清空 </summary>
        static void ResetSingletons()
        {
            // DeclaredOnly keeps GetFields to each type's own statics, so an inherited field is
            // visited only through the type that declares it.
            const BindingFlags S = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // For each message type, the base chain is walked up to the closed MsgEx<> type, and
            // its static handler field is set to null.
            foreach (Message m in AllMsgs.All)
                for (Type b = m.GetType(); b != null; b = b.BaseType)
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MsgEx<>)) b.GetField("handler", S).SetValue(null, null);
            foreach (Type t in typeof(Main).Assembly.GetTypes())
            {
                // Open generic types are skipped, because their static fields can be neither read
                // nor written.
                if (!t.ContainsGenericParameters)
                    foreach (FieldInfo f in t.GetFields(S))
                    {
                        // Writable static delegate fields, such as event backing fields, are
                        // cleared; readonly and const fields are skipped because they cannot be
                        // set.
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
                        // 自带的单例（如 ViewManager.Ins = new ViewManager()）也重新创建
                        else if (f.FieldType == t && !f.IsInitOnly && f.GetValue(null) != null && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) f.SetValue(null, Activator.CreateInstance(t, true));
                    }
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
                    // Where a type derives from Singleton of itself, the cached mInstance on that
                    // base is dropped.
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>) && b.GetGenericArguments()[0] == t)
                    {
                        b.GetField("mInstance", S).SetValue(null, null);
                    }
                }
            }
        }

        /// <summary> 跑帧直到 done；游戏时间用完且真实时间也过了 seconds/4 才算超时（网络回复是真实时间） </summary>
        public bool RunUntil(Func<bool> done, float seconds = 30f)
        {
            System.Diagnostics.Stopwatch real = System.Diagnostics.Stopwatch.StartNew();
            // A false return from UnityEngine.Host.RunUntil is retried, and the loop only gives up
            // once real time passes a quarter of seconds: with the default of 30 it stops after
            // about 7.5 real seconds.
            while (!UnityEngine.Host.RunUntil(done, seconds))
            {
                if (real.Elapsed.TotalSeconds > seconds / 4) return false;
            }
            return true;
        }

        public void Wait(float seconds) { Host.Frames(seconds); }

        public T View<T>() where T : View
        {
            // A hidden view yields null, so callers never act on a view that is registered but not
            // shown.
            return ViewManager.Ins.IsShow<T>() ? ViewManager.Ins.GetView<T>() : null;
        }

        /// <summary>
        /// A view that is registered as shown still counts as hidden when it or any parent is
        /// inactive.
        /// </summary>
        public bool Shows<T>() where T : View { return View<T>() != null && View<T>().gameObject.activeInHierarchy; }

        /// <summary> 界面下的路径，相对 UI Root（如 Camera/LoginPanel/Login/ibtn_KuaiSuJinRu） </summary>
        public string PathIn<T>(string sub) where T : View
        {
            string p = sub;
            // Names are prefixed while walking up from the view to UI Root, so LoginPanel under
            // Camera with sub Login/x gives Camera/LoginPanel/Login/x.
            for (Transform t = ViewManager.Ins.GetView<T>().transform; t != Host.UIRootGo.transform; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        public void Click<T>(string sub) where T : View { Assert.True(Host.Click(PathIn<T>(sub)), "click " + sub); }

        /// <summary> 启动到登录按钮出现（A1 的终点） </summary>
        public void StartToLoginButtons()
        {
            // 按钮出现时 LoginInit 做渠道登录并置 CanLogin（本机存有账号时 CanLogin 早已置上）
            Assert.True(RunUntil(() => LoginMgr.CanLogin && BaseSdkHelper.GetInstance().IsLogin() && Shows<LoginPanel>(), 60f), "login buttons\n" + Host.Screen());
        }

        /// <summary> 快速进入，直到主界面 </summary>
        public void QuickEnter()
        {
            StartToLoginButtons();
            // CanLogin is checked again before the click, because the quick-enter button needs it
            // set.
            Assert.True(RunUntil(() => LoginMgr.CanLogin, 30f), "CanLogin");
            Click<LoginPanel>("Login/ibtn_KuaiSuJinRu");
            Assert.True(RunUntil(() => Shows<MainUIPanel>(), 60f), "MainUIPanel\n" + Host.Screen());
        }

        /// <summary> 新机器上快速进入（新账号，没有角色）：开场剧情、7v7 演示战斗、剧情，到起名界面 </summary>
        public void NewPlayerToNaming()
        {
            StartToLoginButtons();
            Click<LoginPanel>("Login/ibtn_KuaiSuJinRu");
            PlayScenario();
            // The limit is 300 seconds because the demo battle plays out frame by frame before the
            // second scenario opens.
            Assert.True(RunUntil(() => Shows<ScenarioPanel>(), 300f), "after the demo battle\n" + Host.Screen());   // 演示战在帧循环上打完
            PlayScenario();
            Assert.True(RunUntil(() => Shows<SetPlayerNamePanel>(), 300f), "SetPlayerNamePanel\n" + Host.Screen());
        }

        /// <summary> 剧情：点到剧情面板关闭 </summary>
        void PlayScenario()
        {
            Assert.True(RunUntil(() => Shows<ScenarioPanel>(), 60f), "ScenarioPanel\n" + Host.Screen());
            // Resolving the Bg child and then removing /Bg yields the panel's own path, which is
            // clicked to advance the scenario.
            string panel = PathIn<ScenarioPanel>("Bg").Replace("/Bg", "");
            // At most 20 clicks are made, so a longer scenario fails the assertion that follows.
            for (int i = 0; i < 20 && Shows<ScenarioPanel>(); i++) Host.Click(panel);
            Assert.False(Shows<ScenarioPanel>());
        }

        /// <summary> 主界面左上的 GM：打开 GM 界面，逐条输入命令发送，等服务器做完 done，关闭回主界面 </summary>
        public void Gm(Func<bool> done, params string[] cmds)
        {
            // The GM button is clicked by its absolute path from UI Root rather than through
            // PathIn.
            Assert.True(Host.Click("GmRoot/GM"), "GmRoot/GM");
            Assert.True(RunUntil(() => Shows<GmRootPanel>()), "GmRootPanel\n" + Host.Screen());
            foreach (string cmd in cmds)
            {
                // Each command is typed and sent in order, but the wait for done comes only after
                // the last one is sent.
                Host.Type(PathIn<GmRootPanel>("Input_Cmd"), cmd);
                Click<GmRootPanel>("Btn_Send");
            }
            Assert.True(RunUntil(done), "GM " + string.Join("; ", cmds) + "\n" + Host.Screen());
            Click<GmRootPanel>("Btn_Close");
            Assert.True(RunUntil(() => Shows<MainUIPanel>()), "MainUIPanel\n" + Host.Screen());
        }

        public void Dispose()
        {
            // Quit is skipped when the test already requested it, as A7 does with Escape.
            if (!UnityEngine.Host.QuitRequested) UnityEngine.Host.Quit();
            UnityEngine.Host.Reset();
            Server.Dispose();
            // An IOException while deleting is ignored, which leaves the temp directory in place.
            try { Directory.Delete(mDir, true); } catch (IOException) { }
        }
    }
}
