// The start: does the host's part of Unity and no more. Builds the scene objects Main and ViewManager.Init look
// up ("UI Root" with Main and UIRoot; its children "Camera" with Camera/UICamera/UIPanel and "NeedDeleteBG";
// "Main Camera"; the main scene's model root "scenes" as a placeholder), runs the frame loop, and runs the typed commands (click, type, wait, screen, quit).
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
            Main = UIRootGo.AddComponent<Main>();
        }

        public void Frames(float seconds) { Host.RunFor(seconds); }

        public bool RunUntil(Func<bool> done, float seconds) { return Host.RunUntil(done, seconds); }

        /// <summary> 路径相对 UI Root，如 Camera/LoginPanel/btn_Start </summary>
        public GameObject Find(string path)
        {
            if (path.StartsWith("/")) return GameObject.Find(path.Substring(1));
            Transform t = UIRootGo.transform.Find(path);
            return t != null ? t.gameObject : null;
        }

        public bool Click(string path)
        {
            GameObject go = Find(path);
            if (go == null) { Out.WriteLine("no object " + path); return false; }
            if (path.StartsWith("/"))
            {
                Host.Touch(go);   // 场景里的 3D 物体（如主城建筑 /scenes/scene/ObjColliders/zhucheng_cz）
                return true;
            }
            bool ok = UICamera.Click(go);
            Host.RunFor(Host.Step);
            return ok;
        }

        public bool Type(string path, string text)
        {
            GameObject go = Find(path);
            UIInput input = go != null ? go.GetComponent<UIInput>() : null;
            if (input == null) { Out.WriteLine("no input " + path); return false; }
            input.value = text;
            Host.RunFor(Host.Step);
            return true;
        }

        /// <summary> 当前激活的界面树：每个物体一行，带标签文字、精灵名、开关与输入值 </summary>
        public string Screen()
        {
            StringBuilder sb = new StringBuilder();
            Dump(UIRootGo.transform, 0, sb);
            return sb.ToString();
        }

        static void Dump(Transform t, int depth, StringBuilder sb)
        {
            if (!t.gameObject.activeSelf) return;
            sb.Append(' ', depth * 2).Append(t.name);
            UILabel label = Peek<UILabel>(t);
            if (label != null) sb.Append(" \"").Append(label.text).Append('"');
            UISprite sprite = Peek<UISprite>(t);
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [").Append(sprite.spriteName).Append(']');
            UIToggle toggle = Peek<UIToggle>(t);
            if (toggle != null) sb.Append(toggle.value ? " (on)" : " (off)");
            UIInput input = Peek<UIInput>(t);
            if (input != null) sb.Append(" <").Append(input.value).Append('>');
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1, sb);
        }

        // 只看不加：占位物体上的 GetComponent 会补上组件
        static T Peek<T>(Transform t) where T : class
        {
            T[] all = t.GetComponents<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary> 执行一条命令；quit 返回 false </summary>
        public bool Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0) return true;
            string[] p = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            switch (p[0])
            {
                case "click": if (p.Length > 1) Click(line.Substring(6).Trim()); break;
                case "type": if (p.Length > 2) Type(p[1], p[2]); break;
                case "wait": Frames(p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f); break;
                case "screen": Out.Write(Screen()); break;
                case "quit": Quit(); return false;
                default: Out.WriteLine("commands: click <path>, type <path> <text>, wait <seconds>, screen, quit"); break;
            }
            return !Host.QuitRequested;
        }

        /// <summary> 退出：OnApplicationQuit（Main 释放各管理器），然后清空场景 </summary>
        public void Quit()
        {
            Host.Quit();
            Host.Reset();
        }
    }
}
