// Stand-in for the Unity engine (not Unity itself): MonoBehaviour, coroutines and their yield instructions, Time.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mOn, mStarted;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartRoutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r;
            Host.Call(this, methodName, value, out r);
            return r is IEnumerator ? Host.StartRoutine(this, (IEnumerator)r) : null;
        }
        public void StopCoroutine(string methodName) { Host.StopRoutines(this, c => c.mName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Host.StopRoutines(this, c => c.mRoutine == routine); }
        public void StopCoroutine(Coroutine routine) { Host.StopRoutines(this, c => c == routine); }
        public void StopAllCoroutines() { Host.StopRoutines(this, c => true); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Host.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction { }

    // 协程: 记录所属脚本、迭代器、当前等待的对象
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoutine;
        internal string mName;
        internal object mWait;
        internal float mUntil;
        internal int mFrame;
        internal bool mDone;
        internal Coroutine mWaiter;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // 时间由 Host.Frame 推进 (固定步长, 测试可重复)
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}
