/*
 * Shared static helpers for string-table lookup, time strings, random numbers, clamping and
 * coroutines. All coroutines run on one EmptyComponent that GetHost creates lazily on a
 * DontDestroyOnLoad object, so they outlive scene loads; Init only creates it early. The scale and
 * shake methods return IEnumerators meant to be started through StartConroutine or yielded from
 * another coroutine, and ShowPopupWindow and HidePopupWindow are built on ScaleTo. One shared
 * System.Random serves both Random and Vibration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// 公共工具：字符串表、随机数、协程宿主、暂停、常用委托
    /// </summary>
    public static partial class Utils
    {
        public delegate void VoidDelegate();
        public delegate void IntDelegate(int i);
        public delegate void Int2Delegate(int i, int j);
        public delegate void Int3Delegate(int i, int j, int k);
        public delegate void LongDelegate(long l);
        public delegate void FloatDelegate(float f);
        public delegate void ObjectDelegate(object obj);
        public delegate void TypeDelegate(Type type);
        public delegate void ObjectArrayDelegate(params object[] args);
        public delegate void LongBooleanDelegate(long l, bool b);
        public delegate void LongInt(long l, int i);
        public delegate void LongIntInt(long l, int i, int j);
        public delegate void LongVectorDelegate(long l, Vector3 v);

        private static readonly System.Random mRandom = new System.Random();
        /// <summary>
        /// Compared with Unity's overloaded null test, so a destroyed host counts as missing and
        /// GetHost builds a fresh one.
        /// </summary>
        private static EmptyComponent mHost;   // 协程宿主

        public static void Init()
        {
            GetHost();
        }

        private static EmptyComponent GetHost()
        {
            if (mHost == null)
            {
                var go = new GameObject("UtilsHost");
                Object.DontDestroyOnLoad(go);
                mHost = go.AddComponent<EmptyComponent>();
            }
            return mHost;
        }

        #region 字符串表

        public static string GetString(int id, params object[] args)
        {
            // A missing row logs an error and returns an empty string, never null.
            cfg.Strings item = cfg.CfgGenericity<cfg.Strings>.Get(id);
            if (item == null)
            {
                GameDebug.LogError("Strings表中没有: " + id);
                return string.Empty;
            }
            // The table stores line breaks as the two characters backslash and n; they become real
            // newlines here, before formatting.
            string content = item.content.Replace("\\n", "\n");
            // Without args the text comes back as stored, so braces are harmless; with args,
            // string.Format runs, e.g. "{0} gold" with 5 gives "5 gold".
            return args == null || args.Length == 0 ? content : string.Format(content, args);
        }

        public static string GetString(string str)
        {
            return str;
        }

        public static int GetInt(int id)
        {
            int value;
            // A missing row (empty string) or non-numeric text leaves value at 0.
            int.TryParse(GetString(id), out value);
            return value;
        }

        public static string GetColorLog(this string str, Color color)
        {
            return ColorToStringColor(color, str);
        }

        /// <summary> NGUI颜色标签 [rrggbb]str[-] </summary>
        public static string ColorToStringColor(Color color, string str)
        {
            // Color32 converts the 0–1 channels to bytes and alpha is dropped; Color.red gives
            // "[ff0000]text[-]".
            Color32 c = color;
            return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", c.r, c.g, c.b, str);
        }

        public static string GetTimeString(long seconds)
        {
            if (seconds < 0) seconds = 0;
            // Negative input becomes 0; 3725 gives 3725/3600=1, 3725/60%60=2, 3725%60=5, so
            // "01:02:05", and hours do not wrap, so 90000 gives "25:00:00".
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        public static string GetTimeStringHHMM(long seconds)
        {
            if (seconds < 0) seconds = 0;
            // Seconds are truncated, so 3725 gives "01:02".
            return string.Format("{0:D2}:{1:D2}", seconds / 3600, seconds / 60 % 60);
        }

        #endregion

        #region 随机数、数值

        /// <summary> [min, max) </summary>
        public static int Random(int min, int max)
        {
            // max is exclusive; when max <= min the result is min, so Random(5, 5) and Random(0)
            // return 5 and 0 instead of calling Next.
            return max <= min ? min : mRandom.Next(min, max);
        }

        public static int Random(int max)
        {
            return Random(0, max);
        }

        public static void Clamp<T>(ref T value, T min, T max) where T : IComparable<T>
        {
            // min is tested first, so when min > max a value below min ends as min.
            if (value.CompareTo(min) < 0) value = min;
            else if (value.CompareTo(max) > 0) value = max;
        }

        #endregion

        #region 协程

        public static Coroutine StartConroutine(IEnumerator routine)
        {
            // Runs on the DontDestroyOnLoad host, so the coroutine keeps going across scene loads
            // until it finishes or is stopped.
            return GetHost().StartCoroutine(routine);
        }

        public static void StopConroutine(string methodName)
        {
            // Unity's string overload matches only coroutines started by that method name on this
            // same host.
            GetHost().StopCoroutine(methodName);
        }

        #endregion

        #region GameObject、特效

        /// <summary> 按名字取场景根节点，没有则创建 </summary>
        public static GameObject GetGameObject(string name)
        {
            // GameObject.Find sees only active objects, so when the named object is inactive, a
            // new object with the same name is created.
            GameObject go = GameObject.Find(name);
            return go ?? new GameObject(name);
        }

        public static T AddComponentIfNotExist<T>(GameObject go) where T : Component
        {
            return View.AddComponentIfNotExist<T>(go);
        }

        public static void SetSprite(UISprite sprite, string atlasName, string spriteName)
        {
            View.SetUiSpriteName(sprite, atlasName, spriteName);
        }

        public static void ResetEffect(GameObject effect)
        {
            if (effect == null) return;
            // Turning the object off and on runs OnDisable and OnEnable, so components that start
            // playing on enable begin again.
            effect.SetActive(false);
            effect.SetActive(true);
        }

        /// <summary> 特效时长：取其中动画的最长长度；循环特效为-1 </summary>
        public static float GetEffectDuration(GameObject effect, bool once)
        {
            // Looping effects return -1 without scanning; a one-shot effect returns its longest
            // AnimationState length, or 0 if it has no Animation component.
            if (!once) return -1;
            float duration = 0;
            foreach (Animation anim in effect.GetComponentsInChildren<Animation>())
            {
                foreach (AnimationState state in anim)
                {
                    duration = Mathf.Max(duration, state.length);
                }
            }
            return duration;
        }

        public static void SetGameWorldGridSize(int width, int height)
        {
            // Values are only stored here and read back through the two properties below.
            GameWorldGridWidth = width;
            GameWorldGridHeight = height;
        }

        public static int GameWorldGridWidth { get; private set; }
        public static int GameWorldGridHeight { get; private set; }

        /// <summary> 震屏 </summary>
        public static IEnumerator Vibration(GameObject go, float time, float x, float y, float z)
        {
            Vector3 origin = go.transform.localPosition;
            // End time is measured with Time.time, which follows timeScale.
            float end = Time.time + time;
            while (Time.time < end)
            {
                // Each axis moves uniformly within plus or minus its amplitude times 0.1, so x =
                // 10 shakes up to one unit either way; the start position is restored afterwards.
                go.transform.localPosition = origin + new Vector3(
                    (float)(mRandom.NextDouble() * 2 - 1) * x,
                    (float)(mRandom.NextDouble() * 2 - 1) * y,
                    (float)(mRandom.NextDouble() * 2 - 1) * z) * 0.1f;
                yield return null;
            }
            go.transform.localPosition = origin;
        }

        /// <summary> 缩放 from→to→back，times 次 </summary>
        public static IEnumerator ScalePingpong(GameObject go, int times, float duration, float from, float to, float back)
        {
            // Each repetition runs three ScaleTo legs of duration seconds each, so one cycle lasts
            // 3 * duration; a destroyed go ends the loop early.
            for (int i = 0; i < times && go != null; i++)
            {
                yield return ScaleTo(go, from, to, duration);
                yield return ScaleTo(go, to, back, duration);
                yield return ScaleTo(go, back, from, duration);
            }
        }

        private static IEnumerator ScaleTo(GameObject go, float from, float to, float duration)
        {
            // t grows by Time.deltaTime per frame; duration 0 or less skips the loop and jumps
            // straight to the final scale.
            for (float t = 0; t < duration && go != null; t += Time.deltaTime)
            {
                go.transform.localScale = Vector3.one * Mathf.Lerp(from, to, t / duration);
                yield return null;
            }
            // Snaps to the exact target because the last frame's t usually stops short of
            // duration.
            if (go != null) go.transform.localScale = Vector3.one * to;
        }

        public static IEnumerator ShowPopupWindow(GameObject window)
        {
            // Activated first so the 0.5→1 growth over 0.15 s is visible.
            window.SetActive(true);
            yield return ScaleTo(window, 0.5f, 1f, 0.15f);
        }

        public static IEnumerator HidePopupWindow(GameObject window)
        {
            yield return ScaleTo(window, 1f, 0.5f, 0.1f);
            // Scale is reset to 1 after hiding, so the window does not stay at half size.
            window.SetActive(false);
            window.transform.localScale = Vector3.one;
        }

        /// <summary> 点击 names 之外的地方时回调 </summary>
        public static void ClickBgClose(MonoBehaviour view, IEnumerable<string> names, Action<string> onClose)
        {
            // Acts only on the frame the left mouse button is released and only when NGUI reports
            // a hovered object.
            if (!Input.GetMouseButtonUp(0)) return;
            GameObject hovered = UICamera.hoveredObject;
            if (hovered == null) return;
            foreach (string name in names)
            {
                // Walks from the hovered object up through its parents; any ancestor named in
                // names counts as clicking inside and cancels the close.
                for (Transform t = hovered.transform; t != null; t = t.parent)
                {
                    if (t.name == name) return;
                }
            }
            // onClose gets the name of the object actually hovered, not the matched root.
            onClose(hovered.name);
        }

        public static string GetDataLocalFilePath(string fileName)
        {
            // Same root as AndroidSDKInterface.GetExternalSdPath.
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        public static void DumpGameInfo()
        {
            GameDebug.Log("Time:" + Time.time + " timeScale:" + Time.timeScale + " frame:" + Time.frameCount);
        }

        #endregion
    }
}
