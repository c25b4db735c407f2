// Stand-in for the Unity engine (not Unity itself): Resources, TextAsset, WWW, AssetBundle, PlayerPrefs, Application,
// Debug, SystemInfo, Screen and Input, over the files of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
        static readonly string[] sText = { ".txt", ".csv", ".xml", ".json", ".bytes", ".html", ".htm", ".yaml", ".fnt" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            Object o;
            if (sCache.TryGetValue(key, out o) && o) return o;
            o = Make(path, type);
            if (o) sCache[key] = o;
            return o;
        }

        // 有文件的文本资源是 TextAsset; 其余 (预制体、图集、贴图、音效) 是空白占位
        static Object Make(string path, Type type)
        {
            string file = null;
            string dir = Path.GetDirectoryName(Path.Combine(Host.ResourcesRoot ?? ".", path));
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                    if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path) && Array.IndexOf(sText, Path.GetExtension(f).ToLowerInvariant()) >= 0) file = f;
            string name = Path.GetFileName(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            // Any path that is not a text file gives a new empty object here, even when nothing
            // exists at that path. Unity's Resources.Load returns null for a missing asset.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = new GameObject(name);
                g.mAsset = g.mPlaceholder = true;
                // 预制体里按序号取的子物体（GetChild(i)/childCount）与预制体上的设置：<path>.layout 每行一个子路径，
                // 后面可跟 "组件.字段=值"（如 UIToggle.group=2；GameObject[] 字段写子路径 a;b；组件字段写子路径；"/" 是预制体的根；"fixed"：此物体只有列出的子物体，查不到的名字得 null；"+类名"：此物体挂的脚本；
                // "Animation=剪辑:秒" / "Animator=状态:秒[:UnscaledTime]"：此物体的动画，激活即播该剪辑（Animator 可不受 timeScale 影响），
                // 其后的 "event=脚本.方法[@秒]"：该剪辑的动画事件，播到那一秒（缺省为片尾）调此物体上该脚本的方法）
                string layout = Path.Combine(Host.ResourcesRoot ?? ".", path + ".layout");
                if (File.Exists(layout)) foreach (string l in File.ReadAllLines(layout)) if (l.Trim().Length > 0) Preset(g.transform.Find(l.Trim().Split(' ')[0]), l.Trim().Split(' '));
                return type == typeof(Object) || type == typeof(GameObject) ? (Object)g : g.GetComponent(type);
            }
            if (type == typeof(TextAsset) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        static void Preset(Transform t, string[] sets)
        {
            AnimationClip clip = null;
            for (int i = 1; i < sets.Length; i++)
            {
                if (sets[i] == "fixed") { t.gameObject.mPlaceholder = false; continue; }
                if (sets[i][0] == '+') { t.gameObject.AddComponent(sets[i].Substring(1)); continue; }   // +类名：预制体上此物体挂的脚本
                if (sets[i].StartsWith("Animation=") || sets[i].StartsWith("Animator="))   // 动画：剪辑名:秒（Animator 可再加 :UnscaledTime）
                {
                    string[] a = sets[i].Substring(sets[i].IndexOf('=') + 1).Split(':');
                    clip = new AnimationClip { name = a[0], length = float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture) };
                    Type at = sets[i].StartsWith("Animator=") ? typeof(Animator) : typeof(Animation);
                    Component anim = t.gameObject.GetComponent(at, false) ?? t.gameObject.AddComponent(at);
                    if (anim is Animator) { ((Animator)anim).mDefault = clip; if (a.Length > 2) ((Animator)anim).updateMode = (AnimatorUpdateMode)Enum.Parse(typeof(AnimatorUpdateMode), a[2]); }
                    else { ((Animation)anim).AddClip(clip, a[0]); ((Animation)anim).clip = ((Animation)anim).clip ?? clip; }
                    continue;
                }
                if (sets[i].StartsWith("event="))   // 动画事件：脚本.方法[@秒]
                {
                    string[] e = sets[i].Substring(6).Split('@');
                    clip.AddEvent(new AnimationEvent { mScript = e[0].Substring(0, e[0].LastIndexOf('.')), functionName = e[0].Substring(e[0].LastIndexOf('.') + 1),
                        time = e.Length > 1 ? float.Parse(e[1], System.Globalization.CultureInfo.InvariantCulture) : clip.length });
                    continue;
                }
                string[] kv = sets[i].Split('=');
                string[] cf = { kv[0].Substring(0, kv[0].LastIndexOf('.')), kv[0].Substring(kv[0].LastIndexOf('.') + 1) };   // 组件全名可带命名空间
                Type ct = null;
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies()) ct = ct ?? a.GetType(cf[0]);
                object c = ct == typeof(GameObject) ? t.gameObject : (object)t.gameObject.GetComponent(ct);   // GameObject.active=false：预制体里存为隐藏的子物体
                System.Reflection.FieldInfo fi = ct.GetField(cf[1]);
                if (fi != null && fi.FieldType == typeof(GameObject[])) fi.SetValue(c, Array.ConvertAll(kv[1].Split(';'), n => t.Find(n).gameObject));   // 子路径;子路径…
                else if (fi != null && fi.FieldType == typeof(GameObject)) fi.SetValue(c, (kv[1][0] == '/' ? t.root : t).Find(kv[1].TrimStart('/')).gameObject);   // GameObject 字段写子路径（/ 起头：从预制体的根）
                else if (fi != null && typeof(Component).IsAssignableFrom(fi.FieldType)) fi.SetValue(c, (kv[1].StartsWith("/") ? t.root : t).Find(kv[1].TrimStart('/')).GetComponent(fi.FieldType));   // 组件字段写子路径（/ 起头：从预制体的根）
                else if (fi != null) fi.SetValue(c, Value(kv[1], fi.FieldType));
                else ct.GetProperty(cf[1]).SetValue(c, Value(kv[1], ct.GetProperty(cf[1]).PropertyType));
            }
        }

        // 值：Vector3 写 x,y,z（如 UnityEngine.Transform.localPosition=8.4,0,-16.8）
        static object Value(string v, Type type)
        {
            System.Globalization.CultureInfo ic = System.Globalization.CultureInfo.InvariantCulture;
            if (type != typeof(Vector3)) return Convert.ChangeType(v, type, ic);
            float[] f = Array.ConvertAll(v.Split(','), x => float.Parse(x, ic));
            return new Vector3(f[0], f[1], f[2]);
        }

        /// <summary>
        /// This does nothing here, whereas Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
        public static Object[] FindObjectsOfTypeAll(Type type) { return Host.FindAll(type, true); }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Array.ConvertAll(FindObjectsOfTypeAll(typeof(T)), o => (T)o); }
    }

    /// <summary>
    /// Every operation is done at once with progress 1 here. Unity's asynchronous operations finish
    /// over later frames.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public int priority;
        public bool allowSceneActivation = true;
    }

    public class TextAsset : Object
    {
        byte[] mBytes = new byte[0];
        public TextAsset() { }
        internal TextAsset(byte[] bytes) { mBytes = bytes; }
        public byte[] bytes { get { return mBytes; } }
        public string text { get { return Utf8(mBytes); } }
        internal static string Utf8(byte[] b)
        {
            int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(b, skip, b.Length - skip);
        }
        public override string ToString() { return text; }
    }

    // http:// 用本机的 HttpClient 异步下载; file:// 直接读文件
    public class WWW : IDisposable
    {
        static readonly HttpClient sHttp = new HttpClient();
        volatile bool mDone;
        byte[] mBytes = new byte[0];
        string mError;
        readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public readonly string url;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                string path = Uri.UnescapeDataString(url.Substring(7));
                if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
                try { mBytes = File.ReadAllBytes(path); } catch (Exception e) { mError = e.Message; }
                mDone = true;
            }
            else if (url.StartsWith("http://") || url.StartsWith("https://")) Task.Run(() => Get(postData, headers));
            else { mError = "Unsupported URL"; mDone = true; }
        }

        async Task Get(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null) foreach (KeyValuePair<string, string> h in headers) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                using (HttpResponseMessage res = await sHttp.SendAsync(req))
                {
                    mBytes = await res.Content.ReadAsByteArrayAsync();
                    foreach (var h in res.Headers) mHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    foreach (var h in res.Content.Headers) mHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    if (!res.IsSuccessStatusCode) mError = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { mError = e.Message; }
            mDone = true;
        }

        public bool isDone { get { return mDone; } }
        /// <summary>
        /// Progress jumps from 0 to 1 here. Unity's WWW reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
        public string text { get { return TextAsset.Utf8(bytes); } }
        public Dictionary<string, string> responseHeaders { get { return mHeaders; } }
        /// <summary>
        /// Both properties give empty objects instead of decoding the downloaded bytes. Unity's WWW
        /// builds the bundle or the texture from those bytes.
        /// </summary>
        public AssetBundle assetBundle { get { return new AssetBundle { name = Path.GetFileNameWithoutExtension(url) }; } }
        public Texture2D texture { get { return new Texture2D(2, 2); } }
        public void Dispose() { }
    }

    // 资源包: 主资源是空白占位预制体
    public class AssetBundle : Object
    {
        Object mMain;
        public Object mainAsset
        {
            get
            {
                if (!mMain) { GameObject g = new GameObject(name); g.mAsset = g.mPlaceholder = true; mMain = g; }
                return mMain;
            }
        }
        public static AssetBundle CreateFromFile(string path) { return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) }; }
        public Object Load(string name) { return Load(name, typeof(Object)); }
        /// <summary>
        /// Any name gives the main asset whenever the type fits. Unity's AssetBundle.Load returns
        /// the asset of that name, or null.
        /// </summary>
        public Object Load(string name, Type type) { return type.IsInstanceOfType(mainAsset) ? mainAsset : null; }
        public void Unload(bool unloadAllLoadedObjects) { }
    }


    // 存档: 一个文本文件, 每行 类型\t键\t值 (Host.PlayerPrefsPath)
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> sData;
        static Dictionary<string, object> Data
        {
            get
            {
                if (sData != null) return sData;
                sData = new Dictionary<string, object>();
                if (File.Exists(Host.PlayerPrefsPath))
                    foreach (string line in File.ReadAllLines(Host.PlayerPrefsPath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                        sData[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return sData;
            }
        }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { Data.Remove(key); }
        public static void SetInt(string key, int value) { Data[key] = value; }
        public static void SetString(string key, string value) { Data[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Data)
                sb.Append(p.Value is int ? "i" : p.Value is float ? "f" : "s").Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t')
                  .Append(Uri.EscapeDataString(p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString())).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(Host.PlayerPrefsPath)));
            File.WriteAllText(Host.PlayerPrefsPath, sb.ToString());
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        static LogCallback sLog;
        [ThreadStatic] static bool sInLog;

        public static string persistentDataPath { get { Directory.CreateDirectory(Host.PersistentDataPath); return Host.PersistentDataPath; } }
        public static string dataPath { get { return Path.GetDirectoryName(Host.ResourcesRoot ?? "."); } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isEditor { get; set; }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; set; } = "";
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.game.sanguo";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit() { Host.Quit(); }
        // 场景是美术资源：载入时换上该场景的空白占位根物体（名为场景名，子物体按查找补上，或见 Resources/Scene/<名>.layout，如战场的地面格子）
        static GameObject sLevel;
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Time.timeSinceLevelLoad = 0f;
            // Only the previous placeholder root is destroyed, and the new root appears at once.
            // Unity destroys every object not marked DontDestroyOnLoad and loads the scene by the
            // next frame.
            if (sLevel) Object.Destroy(sLevel);
            sLevel = (GameObject)Object.Instantiate(Resources.Load("Scene/" + name));
            sLevel.name = name;
        }
        public static void RegisterLogCallback(LogCallback handler) { sLog = handler; }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = sLog;
            if (cb == null || sInLog) return;
            sInLog = true;
            try { cb(condition, stackTrace, type); } finally { sInLog = false; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message, ""); }
        /// <summary>
        /// The context object is ignored here. Unity uses it to highlight that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, ""); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, message, Environment.StackTrace); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        /// <summary>
        /// This draws nothing here, whereas Unity draws the line in the scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }

        static void Write(LogType type, object message, string stack)
        {
            string s = message == null ? "Null" : message.ToString();
            if (Host.LogToConsole)
            {
                if (type == LogType.Log) Console.WriteLine(s);
                else Console.Error.WriteLine(type + ": " + s + (type == LogType.Exception ? "\n" + stack : ""));
            }
            Application.Log(s, stack, type);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // The value is a lowercase hex SHA-1 of the machine and user names. Unity derives
                // its value from the device.
                byte[] h = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both values can be set here and start at fixed defaults. Unity's Screen.width and
        /// Screen.height are read-only and give the actual screen size.
        /// </summary>
        public static int width { get; set; } = 1136;
        public static int height { get; set; } = 640;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    // 无输入设备: 只有测试/启动程序设置的值
    public static class Input
    {
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly HashSet<int> mouseButtons = new HashSet<int>();
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }
        public static bool GetMouseButton(int b) { return mouseButtons.Contains(b); }
        internal static int sDownFrame = -1, sUpFrame = -1;   // Host.Touch: 按下、抬起的帧
        /// <summary>
        /// Only button 0 ever has a down or up frame here, taken from sDownFrame and sUpFrame.
        /// Unity reports these for every mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int b) { return b == 0 && Time.frameCount == sDownFrame; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && Time.frameCount == sUpFrame; }
        public static bool GetKey(KeyCode k) { return keys.Contains(k); }
        /// <summary>
        /// Key presses and releases are never reported here. Unity reports them in the frame they
        /// happen.
        /// </summary>
        public static bool GetKeyDown(KeyCode k) { return false; }
        public static bool GetKeyUp(KeyCode k) { return false; }
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum Space { World, Self }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum KeyCode
    {
        None = 0, Tab = 9, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
