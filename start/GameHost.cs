// The start: does the host's part of Unity and no more. Builds the scene objects Main and ViewManager.Init look
// up ("UI Root" with Main and UIRoot; its children "Camera" with Camera/UICamera/UIPanel and "NeedDeleteBG";
// "Main Camera"; the main scene's model root "scenes" as a placeholder), runs the frame loop, and runs the typed commands
// (click, drag, type, slide, wait, screen, quit). Paths walk the active objects that screen prints; name#k is the k-th active
// sibling of that name (screen prints it so).
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Start
{
    public class GameHost
    {
        public GameObject UIRootGo;
        public Main Main;
        public TextWriter Out = Console.Out;

        /// <summary> 资源根目录（含 config.txt、Csv/、Other/）；null 保持 Host 的默认值（001_Assets/Resources） </summary>
        public GameHost(string resourcesRoot = null)
        {
            if (resourcesRoot != null) Host.ResourcesRoot = resourcesRoot;
        }

        public void Start()
        {
            // The MainCamera tag is what Unity's Camera.main looks up.
            GameObject mainCam = new GameObject("Main Camera") { tag = "MainCamera" };
            mainCam.AddComponent<Camera>();
            mainCam.transform.parent = new GameObject("CameraRoot").transform;   // 招募界面的特效挂在主相机的父物体下
            UIRootGo = new GameObject("UI Root");
            UIRootGo.AddComponent<UIRoot>();
            GameObject cam = new GameObject("Camera");
            cam.transform.parent = UIRootGo.transform;
            cam.AddComponent<Camera>();
            cam.AddComponent<UICamera>();
            cam.AddComponent<UIPanel>();
            new GameObject("NeedDeleteBG").transform.parent = UIRootGo.transform;
            // 调试入口 GmRoot（场景里 UI Root 下）：子物体 GM、ToolRoot 打开 GM 命令界面与工具界面
            GameObject gmRoot = new GameObject("GmRoot");
            gmRoot.transform.parent = UIRootGo.transform;
            new GameObject("GM").transform.parent = gmRoot.transform;
            new GameObject("ToolRoot").transform.parent = gmRoot.transform;
            gmRoot.AddComponent<GmRoot>();
            // 主城场景的模型根（场景是美术资源：空白占位，子物体按查找补上）
            ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scene/scenes"))).name = "scenes";
            // Main is added last because it looks up UI Root's children, the cameras and "scenes"
            // when it starts, so they must already exist.
            Main = UIRootGo.AddComponent<Main>();
        }

        public void Frames(float seconds) { Host.RunFor(seconds); }

        public bool RunUntil(Func<bool> done, float seconds) { return Host.RunUntil(done, seconds); }

        /// <summary> 路径相对 UI Root，如 Camera/LoginPanel/btn_Start；/ 起头是场景里的物体（/scenes/...）。
        /// 按 screen 打出的激活物体走（名字末尾的空格不计：预制体有 "bnt_close " 这样的名字，打入的一行丢掉末尾空格），"名字#k" 是同名的第 k 个激活的兄弟；没有激活的同名物体时取隐藏的（或占位预制体按查找补上的） </summary>
        public GameObject Find(string path)
        {
            string[] parts = path.TrimStart('/').Split('/');
            // An active root of that name comes first, so a hidden root with the same name does
            // not shadow it. GameObject.Find is only the fallback.
            GameObject root = path.StartsWith("/") ? Array.Find(Host.Roots, r => r.name == parts[0] && r.activeSelf) ?? GameObject.Find(parts[0]) : UIRootGo;
            Transform t = root != null ? root.transform : null;
            for (int i = path.StartsWith("/") ? 1 : 0; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
            return t != null ? t.gameObject : null;
        }

        static Transform Child(Transform t, string name)
        {
            // For example, "btn#2" is the second active sibling named btn. With h > 0, a name that
            // starts with '#' is never split.
            int k = 1, n = 0, h = name.LastIndexOf('#');
            // A failed TryParse sets k to 0, and the else puts it back to 1.
            if (h > 0 && int.TryParse(name.Substring(h + 1), out k)) name = name.Substring(0, h);
            else k = 1;
            for (int i = 0; i < t.childCount; i++)
                if (t.GetChild(i).name.TrimEnd() == name.TrimEnd() && t.GetChild(i).gameObject.activeSelf && ++n == k) return t.GetChild(i);
            // Only k == 1 falls back to a hidden child. A k beyond the number of active siblings,
            // or k <= 0, gives null.
            return k == 1 ? t.Find(name) : null;
        }

        /// <summary> 点一下：界面里的物体；/ 起头是场景里的 3D 物体（如主城建筑 /scenes/scene/ObjColliders/zhucheng_cz）；
        /// "界面路径 /场景路径"：手指在场景物体上方，界面物体接住这一下（如放援军：援军头像的大碰撞体接住点在战场格子上的手指） </summary>
        public bool Click(string path)
        {
            string[] two = Split(path);
            GameObject go = Find(two[0]), over = two[1] != null ? Find(two[1]) : null;
            if (go == null || (two[1] != null && over == null)) { Out.WriteLine("no object " + (go == null ? two[0] : two[1])); return false; }
            if (path.StartsWith("/"))
            {
                Host.Touch(go);
                return true;
            }
            bool ok = false;
            // The finger stays over the scene object while the UI click is sent, so the UI object
            // receives the tap with that object under it.
            if (over != null) Host.TouchWhile(over, () => Host.Tap(() => ok = UICamera.Click(go)));
            else Host.Tap(() => ok = UICamera.Click(go));
            return ok;
        }

        /// <summary> 拖：按住界面物体，手指移到场景物体上（/ 起头）松开（如布阵：把部队图标拖到另一位武将的模型上） </summary>
        public bool Drag(string path)
        {
            string[] two = Split(path);
            GameObject go = Find(two[0]), over = two[1] != null ? Find(two[1]) : null;
            if (go == null || over == null) { Out.WriteLine("no object " + (go == null ? two[0] : two[1])); return false; }
            if (!UICamera.Press(go, true)) return false;
            // At least 0.1 s of frames run with the finger over the target before the release. The
            // extra step after it lets release handlers run before the command returns.
            Host.TouchWhile(over, () => { Host.RunFor(0.1f); UICamera.Press(go, false); });
            Host.RunFor(Host.Step);
            return true;
        }

        // "界面路径 /场景路径" 拆成两段（没有第二段时为 null）
        static string[] Split(string path)
        {
            // For example, "Camera/A/btn /scenes/x" splits into "Camera/A/btn" and "/scenes/x".
            // Substring(k + 1) keeps the leading '/'.
            int k = path.LastIndexOf(" /");
            return k > 0 ? new[] { path.Substring(0, k).Trim(), path.Substring(k + 1).Trim() } : new[] { path, null };
        }

        public bool Type(string path, string text)
        {
            GameObject go = Find(path);
            UIInput input = go != null ? go.GetComponent<UIInput>() : null;
            if (input == null) { Out.WriteLine("no input " + path); return false; }
            // One step follows so anything reacting to the new value runs before the next command.
            input.value = text;
            Host.RunFor(Host.Step);
            return true;
        }

        /// <summary> 拖滑条：按住，拖到 0..1 的位置（值改变，onChange 如拖动时触发），松开 </summary>
        public bool Slide(string path, float value)
        {
            GameObject go = Find(path);
            UISlider slider = go != null ? go.GetComponent<UISlider>() : null;
            // The press comes before the value change so the change is seen as a drag. A failed
            // press is also reported as "no slider".
            if (slider == null || !UICamera.Press(go, true)) { Out.WriteLine("no slider " + path); return false; }
            slider.value = value;
            UICamera.Press(go, false);
            Host.RunFor(Host.Step);
            return true;
        }

        /// <summary> 当前激活的界面树：每个物体一行，带标签文字、精灵名、开关与输入值；同名的第 k 个激活的兄弟写作 名字#k。
        /// path 为 "/"：场景里的物体（UI Root 以外的根）；"/路径"：场景里该物体之下 </summary>
        public string Screen(string path = null)
        {
            StringBuilder sb = new StringBuilder();
            if (path == "/") foreach (GameObject r in Host.Roots) { if (r != UIRootGo) Dump(r.transform, 0, sb, r.name); }
            else if (path != null) { GameObject go = Find(path); if (go != null) Dump(go.transform, 0, sb, path); }
            else Dump(UIRootGo.transform, 0, sb, UIRootGo.name);
            return sb.ToString();
        }

        static void Dump(Transform t, int depth, StringBuilder sb, string name)
        {
            // An inactive object hides its whole subtree.
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(name);
            UILabel label = Peek<UILabel>(t);
            if (label != null) sb.Append(" \"").Append(label.text).Append('"');
            UISprite sprite = Peek<UISprite>(t);
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
            UIToggle toggle = Peek<UIToggle>(t);
            if (toggle != null) sb.Append(toggle.value ? " (on)" : " (off)");
            UIInput input = Peek<UIInput>(t);
            if (input != null) sb.Append(" <").Append(input.value).Append('>');
            sb.Append('\n');
            for (int i = 0, n; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                n = 1;
                // Only earlier active siblings of the same name count, just as in Child. For
                // example, active A, inactive A, active A print as A and A#2.
                for (int j = 0; j < i; j++) if (t.GetChild(j).name == c.name && t.GetChild(j).gameObject.activeSelf) n++;
                Dump(c, depth + 1, sb, n > 1 ? c.name + "#" + n : c.name);
            }
        }

        // 只看不加：占位物体上的 GetComponent 会补上组件
        static T Peek<T>(Transform t) where T : class
        {
            T[] all = t.GetComponents<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public const string Help = "commands: click <path> [/<scene path>], drag <path> /<scene path>, type <path> <text>, slide <path> <0..1>, wait <seconds>, screen [/[<scene path>]], quit";

        /// <summary> 执行一条命令；quit 返回 false </summary>
        public bool Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return true;
            // At most 3 parts, so the text for type keeps its spaces. "type Camera/In hello world"
            // gives "hello world".
            string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                // Substring skips the command word, so a path with " /scene" in it stays whole.
                case "click": if (p.Length > 1) Click(line.Substring(6).Trim()); break;
                case "drag": if (p.Length > 2) Drag(line.Substring(5).Trim()); break;
                case "type": if (p.Length > 2) Type(p[1], p[2]); break;
                // InvariantCulture makes "0.5" parse the same whatever the machine's locale.
                case "slide": if (p.Length > 2) { float v; if (float.TryParse(p[2], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out v)) Slide(p[1], v); else Out.WriteLine(Help); } break;
                // wait with no number waits 1 s. A bad number prints the help and does not wait.
                case "wait": { float s = 1f; if (p.Length > 1 && !float.TryParse(p[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out s)) Out.WriteLine(Help); else Frames(s); } break;
                case "screen": Out.Write(Screen(p.Length > 1 ? line.Substring(7).Trim() : null)); break;
                case "quit": Quit(); return false;
                default: Out.WriteLine(Help); break;
            }
            // This is also false when the game itself asked to quit.
            return !Host.QuitRequested;
        }

        /// <summary> 退出：OnApplicationQuit（Main 释放各管理器），然后清空场景 </summary>
        public void Quit()
        {
            // Quit runs before Reset so OnApplicationQuit still finds the scene it releases.
            Host.Quit();
            Host.Reset();
        }
    }
}
