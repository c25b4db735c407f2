// Stand-in for the Unity engine (not Unity itself): the player loop Unity runs (lifecycle messages, coroutines, animations,
// Invoke, deferred Destroy, Instantiate), as a static class that the start program and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        // 资源根目录 (001_Assets/Resources), 默认从当前目录向上找
        public static string ResourcesRoot = Up(Directory.GetCurrentDirectory()) ?? Up(AppContext.BaseDirectory);
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");
        static string sPrefsPath;
        public static string PlayerPrefsPath
        {
            get { return sPrefsPath ?? Path.Combine(PersistentDataPath, "PlayerPrefs.txt"); }
            set { sPrefsPath = value; PlayerPrefs.sData = null; }
        }
        public static float Step = 1f / 30f;   // RunFor/RunUntil 的帧长
        public static bool Realtime;           // true: 每帧按 dt 真实等待 (交互运行)
        public static int FrameSleepMs;        // 非 Realtime 时每帧让出的毫秒数 (测试: 让网络线程跟上游戏时间)
        public static bool QuitRequested;
        public static bool LogToConsole = true;   // Debug.* 输出到控制台

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> sRoutines = new List<Coroutine>();
        static readonly List<Animated> sAnimated = new List<Animated>();
        static readonly List<Inv> sInvokes = new List<Inv>();
        static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> sMethods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();
        class Inv { public MonoBehaviour b; public string name; public float at, rate; }

        static string Up(string dir)
        {
            for (; dir != null; dir = Path.GetDirectoryName(dir))
                if (Directory.Exists(Path.Combine(dir, "001_Assets"))) return Path.Combine(dir, "001_Assets", "Resources");
            return null;
        }

        // 所有存活的脚本 (NGUI 等用)
        public static IEnumerable<MonoBehaviour> Behaviours { get { return sBehaviours.FindAll(b => !b.mDead); } }
        public static GameObject[] Roots { get { return Objects.FindAll(g => !g.mDead && !g.mAsset && g.transform.mParent == null).ToArray(); } }

        // 一帧: Start, FixedUpdate, Update, Invoke, 协程, 动画（及其事件）, LateUpdate, 帧末协程, 延迟销毁
        public static void Frame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            sBehaviours.RemoveAll(b => b.mDead);
            Objects.RemoveAll(g => g.mDead);
            MonoBehaviour[] all = sBehaviours.ToArray();
            foreach (MonoBehaviour b in all)
                if (Live(b) && !b.mStarted)
                {
                    b.mStarted = true;
                    object r;
                    Call(b, "Start", null, out r);
                    if (r is IEnumerator) StartRoutine(b, (IEnumerator)r);
                }
            while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Each(all, "FixedUpdate");
            }
            Each(all, "Update");
            foreach (Inv i in sInvokes.ToArray())
            {
                if (i.b.mDead) { sInvokes.Remove(i); continue; }
                if (Time.time < i.at) continue;
                if (i.rate < 0f) sInvokes.Remove(i); else i.at += i.rate;
                Call(i.b, i.name);
            }
            RunRoutines(false);
            sAnimated.RemoveAll(a => a.mDead);
            foreach (Animated a in sAnimated.ToArray()) if (!a.mDead) a.Tick();
            Each(all, "LateUpdate");
            RunRoutines(true);
            foreach (KeyValuePair<Object, float> d in sDestroys.ToArray())
                if (d.Value <= Time.time) { sDestroys.Remove(d); DestroyNow(d.Key); }
        }

        public static void RunFor(float seconds)
        {
            for (float t = Step; t <= seconds + Step * 0.5f; t += Step) OneFrame();
        }

        public static bool RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0f; !done(); t += Step)
            {
                if (t >= seconds) return false;
                OneFrame();
            }
            return true;
        }

        static void OneFrame()
        {
            Frame(Step);
            if (Realtime) Thread.Sleep((int)(Step * 1000f));
            else if (FrameSleepMs > 0) Thread.Sleep(FrameSleepMs);
        }

        /// <summary> 手指点场景里的 3D 物体：下一帧按下、再下一帧抬起，其间射线射中它的碰撞体 </summary>
        public static void Touch(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            Physics.sTouched = c != null ? c : go.AddComponent<BoxCollider>();
            Input.sDownFrame = Time.frameCount + 1;
            Input.sUpFrame = Time.frameCount + 2;
            OneFrame();
            OneFrame();
            Physics.sTouched = null;
        }

        /// <summary> 手指点界面：按下的一帧（Input 的鼠标按下，如点屏幕任意处继续的界面读它），抬起时 release（NGUI 在抬起时发 OnClick），抬起的一帧 </summary>
        public static void Tap(Action release)
        {
            Input.sDownFrame = Time.frameCount + 1;
            OneFrame();
            release();
            Input.sUpFrame = Time.frameCount + 1;
            OneFrame();
        }

        /// <summary> 手指停在场景里的 3D 物体上做 action（如在它上面松开拖着的图标）：其间射线射中它的碰撞体 </summary>
        public static void TouchWhile(GameObject go, Action action)
        {
            Collider c = go.GetComponent<Collider>();
            Physics.sTouched = c != null ? c : go.AddComponent<BoxCollider>();
            try { action(); } finally { Physics.sTouched = null; }
        }

        public static void Quit()
        {
            if (QuitRequested) return;   // OnApplicationQuit 里再调 Application.Quit 时不重入
            QuitRequested = true;
            foreach (MonoBehaviour b in Behaviours) Call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours) Call(b, "OnApplicationFocus", focus, out _);
        }

        // 清空场景和时钟 (测试之间用)
        public static void Reset()
        {
            foreach (GameObject g in Roots) DestroyNow(g);
            Objects.Clear(); Resources.sCache.Clear(); sBehaviours.Clear(); sAnimated.Clear(); sRoutines.Clear(); sInvokes.Clear(); sDestroys.Clear();
            Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = Time.fixedTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            QuitRequested = false;
            PlayerPrefs.sData = null;
        }

        static bool Live(MonoBehaviour b) { return !b.mDead && b.mAwoken && b.enabled && b.mGo.activeInHierarchy; }

        static void Each(MonoBehaviour[] all, string message)
        {
            foreach (MonoBehaviour b in all) if (b.mStarted && Live(b)) Call(b, message);
        }

        // 反射调用消息方法 (私有或公有, 沿继承链找最派生的声明)
        public static bool Call(MonoBehaviour b, string name) { object r; return Call(b, name, null, out r); }
        public static bool Call(MonoBehaviour b, string name, object arg, out object result)
        {
            result = null;
            // 有参数时优先取一个参数的重载, 否则取无参的
            int want = arg == null ? 0 : 1;
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(b.GetType(), name + "/" + want);
            MethodInfo m;
            if (!sMethods.TryGetValue(key, out m))
            {
                for (Type t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        ParameterInfo[] p = mi.GetParameters();
                        if (mi.Name != name || p.Length > 1 || mi.ContainsGenericParameters || (p.Length == 1 && arg != null && !p[0].ParameterType.IsInstanceOfType(arg))) continue;
                        if (m == null || p.Length == want) m = mi;
                    }
                sMethods[key] = m;
            }
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { result = m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        internal static bool Send(GameObject g, string name, object value)
        {
            bool any = false;
            object r;
            if (!g.activeInHierarchy) return false;
            foreach (Component c in g.mComps.ToArray())
                if (c is MonoBehaviour && !c.mDead) any |= Call((MonoBehaviour)c, name, value, out r);
            return any;
        }

        internal static void Register(GameObject g) { Objects.Add(g); }

        internal static void Added(Component c)
        {
            if (c is Animated) sAnimated.Add((Animated)c);
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null) return;
            sBehaviours.Add(b);
            if (c.mGo.activeInHierarchy) Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (b.mDead) return;
            if (!b.mAwoken) { b.mAwoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.mOn && !b.mDead && b.mGo.activeInHierarchy) { b.mOn = true; Call(b, "OnEnable"); }
        }

        static void Sleep(MonoBehaviour b)
        {
            if (b.mOn) { b.mOn = false; Call(b, "OnDisable"); }
        }

        internal static void Activate(GameObject g, bool on)
        {
            foreach (Transform t in Tree(g))
                if (t.mGo.activeInHierarchy == on)
                    foreach (Component c in t.mGo.mComps.ToArray())
                        if (c is MonoBehaviour)
                        {
                            if (on) Wake((MonoBehaviour)c);
                            else { Sleep((MonoBehaviour)c); StopRoutines((MonoBehaviour)c, r => true); }
                        }
        }

        internal static void EnabledChanged(Behaviour c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b == null || !b.mAwoken || b.mDead || !b.mGo.activeInHierarchy) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        internal static List<Transform> Tree(GameObject g)
        {
            List<Transform> l = new List<Transform> { g.transform };
            for (int i = 0; i < l.Count; i++) l.InsertRange(i + 1, l[i].mKids);
            return l;
        }

        // 协程
        internal static Coroutine StartRoutine(MonoBehaviour b, IEnumerator e)
        {
            if (e == null) return null;
            if (!b.mGo.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            string n = e.GetType().Name;
            int k = n.IndexOf('>');
            Coroutine c = new Coroutine { mOwner = b, mRoutine = e, mName = n.StartsWith("<") && k > 0 ? n.Substring(1, k - 1) : n };
            sRoutines.Add(c);
            Step1(c);
            return c;
        }

        static void Step1(Coroutine c)
        {
            object y;
            try
            {
                if (!c.mRoutine.MoveNext()) { Finish(c); return; }
                y = c.mRoutine.Current;
            }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            if (c.mDone) return;
            c.mFrame = Time.frameCount;
            if (y is IEnumerator) y = StartRoutine(c.mOwner, (IEnumerator)y);
            if (y is WaitForSeconds) c.mUntil = Time.time + ((WaitForSeconds)y).mSeconds;
            Coroutine n = y as Coroutine;
            if (n != null) { if (n.mDone) y = null; else n.mWaiter = c; }
            c.mWait = y;
        }

        static void Finish(Coroutine c)
        {
            c.mDone = true;
            sRoutines.Remove(c);
            Coroutine w = c.mWaiter;
            c.mWaiter = null;
            if (w != null && !w.mDone && w.mWait == c) Step1(w);
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in sRoutines.ToArray())
            {
                if (c.mDone) continue;
                // Any yielded value of a type not tested below takes the last branch and resumes
                // on the next frame's pass after Update. A yielded WaitForFixedUpdate is therefore
                // not tied to the physics step here, whereas Unity resumes it right after the next
                // FixedUpdate.
                object w = c.mWait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame || w is Coroutine || c.mFrame >= Time.frameCount) ready = false;
                else if (w is WaitForSeconds) ready = Time.time >= c.mUntil;
                else if (w is WWW) ready = ((WWW)w).isDone;
                else ready = true;
                if (ready) Step1(c);
            }
        }

        internal static void StopRoutines(MonoBehaviour b, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in sRoutines.ToArray())
                if (c.mOwner == (object)b && which(c)) { c.mDone = true; sRoutines.Remove(c); }
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
        {
            sInvokes.Add(new Inv { b = b, name = name, at = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour b, string name) { sInvokes.RemoveAll(i => i.b == (object)b && (name == null || i.name == name)); }

        // 销毁
        internal static void DestroyLater(Object o, float t) { sDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                List<Transform> tree = Tree(g);
                foreach (Transform t in tree)
                    foreach (Component c in t.mGo.mComps.ToArray()) if (c is MonoBehaviour) Kill((MonoBehaviour)c);
                foreach (Transform t in tree)
                {
                    t.mGo.mDead = true;
                    foreach (Component c in t.mGo.mComps) c.mDead = true;
                }
                Transform p = g.transform.mParent;
                if (p != null) { p.mKids.Remove(g.transform); g.transform.mParent = null; }
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
            else if (o is Component)
            {
                Component c = (Component)o;
                if (c is MonoBehaviour) Kill((MonoBehaviour)c);
                c.mGo.mComps.Remove(c);
                c.mDead = true;
            }
            else o.mDead = true;
        }

        static void Kill(MonoBehaviour b)
        {
            Sleep(b);
            StopRoutines(b, r => true);
            CancelInvoke(b, null);
            if (b.mAwoken && !b.mDead) Call(b, "OnDestroy");
            b.mDead = true;
        }

        // Instantiate: 深拷贝层级、组件和字段 (层级内的引用指向拷贝)
        internal static Object Clone(Object o)
        {
            if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (o is Component)
            {
                Component c = (Component)o;
                GameObject g = (GameObject)Clone(c.mGo);
                return g.mComps[c.mGo.mComps.IndexOf(c)];
            }
            GameObject src = o as GameObject;
            if (src == null) return o.Copy();
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            if (src.transform.mParent != null)
            {
                // 克隆体在根上, 保持原物体的世界位置、旋转和缩放
                copy.transform.localPosition = src.transform.position;
                copy.transform.localRotation = src.transform.rotation;
                copy.transform.localScale = src.transform.lossyScale;
            }
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map);
            if (copy.activeInHierarchy) Activate(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(s.name) { layer = s.layer, tag = s.tag, hideFlags = s.hideFlags };
            g.mActive = s.mActive;
            g.mPlaceholder = s.mPlaceholder;
            Transform t = g.transform, st = s.transform;
            map[s] = g;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null) { t.mParent = parent; parent.mKids.Add(t); }
            foreach (Component c in s.mComps)
                if (!(c is Transform))
                {
                    Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                    k.mGo = g;
                    g.mComps.Add(k);
                    map[c] = k;
                    if (c is Behaviour) ((Behaviour)k).mEnabled = ((Behaviour)c).mEnabled;
                    if (k is MonoBehaviour) sBehaviours.Add((MonoBehaviour)k);
                    if (k is Animated) sAnimated.Add((Animated)k);
                }
            foreach (Transform kid in st.mKids) CopyTree(kid.mGo, t, map);
            return g;
        }

        // 只拷贝 Unity 会序列化的字段类型; 其他引用类型保留构造时的值
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Type ft = f.FieldType;
                    // Private fields are copied here whether or not they carry SerializeField.
                    // Delegate fields and public fields marked NonSerialized are copied too.
                    // Unity's Instantiate leaves all of these at the values the clone's
                    // constructor gives them, so a clone here can carry state that a Unity clone
                    // would not.
                    if (f.IsInitOnly || !(ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft)
                        || ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                        || (ft.Assembly != typeof(object).Assembly && ft.IsDefined(typeof(SerializableAttribute), false)))) continue;
                    f.SetValue(dst, Map(f.GetValue(src), map));
                }
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            Object u = v as Object;
            if (!ReferenceEquals(u, null)) { Object r; return map.TryGetValue(u, out r) ? r : u; }
            Array a = v as Array;
            if (a != null && a.Rank == 1)
            {
                Array b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Map(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) n.Add(Map(e, map));
                return n;
            }
            // A value of a class marked Serializable falls through to here and comes back as the
            // same instance, including when it sits inside a copied array or List. The original
            // and the clone then share that object, whereas Unity's Instantiate gives the clone
            // its own copy of it.
            return v;
        }

        // 查找
        internal static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in Objects.ToArray())
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.mParent != null && t.mParent.name == parts[i - 1]) { t = t.mParent; i--; }
                if (i == 0 && (!path.StartsWith("/") || t.mParent == null)) return g;
            }
            // 占位根物体下的路径：按查找补上子物体
            foreach (GameObject g in Objects.ToArray())
            {
                if (parts.Length > 1 && g.mPlaceholder && !g.mDead && g.activeInHierarchy && g.transform.mParent == null && g.name == parts[0])
                {
                    Transform c = g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    if (c != null) return c.gameObject;
                }
            }
            return null;
        }

        internal static Object[] FindAll(Type type, bool all)
        {
            List<Object> l = new List<Object>();
            foreach (GameObject g in Objects.ToArray())
            {
                if (g.mDead || (!all && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) l.Add(g);
                foreach (Component c in g.mComps) if (type.IsInstanceOfType(c)) l.Add(c);
            }
            return l.ToArray();
        }

        internal static Type TypeByName(string name)
        {
            Type t;
            if (sTypes.TryGetValue(name, out t)) return t;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type x in types)
                    if (x != null && (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)) t = x;
            }
            return sTypes[name] = t;
        }
    }
}
