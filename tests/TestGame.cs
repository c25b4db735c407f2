// Test harness: the stand-in server in-process on a free port, a resources root whose config.txt points at it,
// Main started on the stand-in engine by the start's GameHost; frames, clicks by path, reads of screen and managers.
using System;
using System.IO;
using System.Reflection;
using Assets.Scripts.Login;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.UI;
using GameServerStandIn;
using Start;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public sealed class TestGame : IDisposable
    {
        public readonly GameServerStandIn.GameServer Server;
        public readonly GameHost Host;
        readonly string mDir;
        static readonly string RealResources = UnityEngine.Host.ResourcesRoot;

        public TestGame()
        {
            UnityEngine.Host.Reset();
            ResetSingletons();
            UIToggle.list.Clear();   // NGUI 的静态开关表（占位预制体上的开关不随场景清掉）
            LoginMgr.CanLogin = false;
            Server = new GameServerStandIn.GameServer(0) { Verbose = false };
            mDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            string res = Path.Combine(mDir, "Resources");
            Directory.CreateDirectory(res);
            string src = RealResources ?? throw new InvalidOperationException("001_Assets/Resources not found");
            foreach (string e in Directory.GetFileSystemEntries(src))
            {
                string name = Path.GetFileName(e);
                if (name == "config.txt") continue;
                if (Directory.Exists(e)) Directory.CreateSymbolicLink(Path.Combine(res, name), e);
                else File.CreateSymbolicLink(Path.Combine(res, name), e);
            }
            string url = "http://127.0.0.1:" + Server.Port;
            File.WriteAllText(Path.Combine(res, "config.txt"), File.ReadAllText(Path.Combine(src, "config.txt")).Replace("http://127.0.0.1:" + ConfigPort(src), url));
            UnityEngine.Host.PersistentDataPath = Path.Combine(mDir, "persistent");
            UnityEngine.Host.PlayerPrefsPath = Path.Combine(mDir, "PlayerPrefs.txt");
            UnityEngine.Host.FrameSleepMs = 2;
            UnityEngine.Host.LogToConsole = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
            Host = new GameHost(res);
            Host.Start();
        }

        static int ConfigPort(string res) { return GameServerStandIn.Program.ConfigPort(res); }

        /// <summary> 每个测试都是一次新的启动：单例重新创建，静态事件与消息 handler 清空 </summary>
        static void ResetSingletons()
        {
            const BindingFlags S = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Message m in AllMsgs.All)
                for (Type b = m.GetType(); b != null; b = b.BaseType)
                    if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(MsgEx<>)) b.GetField("handler", S).SetValue(null, null);
            foreach (Type t in typeof(Main).Assembly.GetTypes())
            {
                if (!t.ContainsGenericParameters)
                    foreach (FieldInfo f in t.GetFields(S))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly && !f.IsLiteral) f.SetValue(null, null);
                        // 自带的单例（如 ViewManager.Ins = new ViewManager()）也重新创建
                        else if (f.FieldType == t && !f.IsInitOnly && f.GetValue(null) != null && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) f.SetValue(null, Activator.CreateInstance(t, true));
                    }
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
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
            while (!UnityEngine.Host.RunUntil(done, seconds))
            {
                if (real.Elapsed.TotalSeconds > seconds / 4) return false;
            }
            return true;
        }

        public void Wait(float seconds) { Host.Frames(seconds); }

        public T View<T>() where T : View
        {
            return ViewManager.Ins.IsShow<T>() ? ViewManager.Ins.GetView<T>() : null;
        }

        public bool Shows<T>() where T : View { return View<T>() != null && View<T>().gameObject.activeInHierarchy; }

        /// <summary> 界面下的路径，相对 UI Root（如 Camera/LoginPanel/Login/ibtn_KuaiSuJinRu） </summary>
        public string PathIn<T>(string sub) where T : View
        {
            string p = sub;
            for (Transform t = ViewManager.Ins.GetView<T>().transform; t != Host.UIRootGo.transform; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        public void Click<T>(string sub) where T : View { Assert.True(Host.Click(PathIn<T>(sub)), "click " + sub); }

        /// <summary> 启动到登录按钮出现（A1 的终点） </summary>
        public void StartToLoginButtons()
        {
            Assert.True(RunUntil(() => LoginMgr.CanLogin && Shows<LoginPanel>(), 60f), "login buttons\n" + Host.Screen());   // 按钮出现时 LoginInit 置 CanLogin
        }

        /// <summary> 快速进入，直到主界面 </summary>
        public void QuickEnter()
        {
            StartToLoginButtons();
            Assert.True(RunUntil(() => LoginMgr.CanLogin, 30f), "CanLogin");
            Click<LoginPanel>("Login/ibtn_KuaiSuJinRu");
            Assert.True(RunUntil(() => Shows<MainUIPanel>(), 60f), "MainUIPanel\n" + Host.Screen());
        }

        public void Dispose()
        {
            if (!UnityEngine.Host.QuitRequested) UnityEngine.Host.Quit();
            UnityEngine.Host.Reset();
            Server.Dispose();
            try { Directory.Delete(mDir, true); } catch (IOException) { }
        }
    }
}
