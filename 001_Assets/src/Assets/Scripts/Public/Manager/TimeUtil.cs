/*
 * Schedules delegates to run after a delay, repeatedly, or at a wall-clock time of day, driven by
 * Unity's game clock. DelayCall and RepeatCall store a Timer under a new id in timers and file
 * that id in updater, a sorted map from due time to ids. Update, called from outside, fires the
 * entries whose due time has passed and reschedules repeating ones. CancelCall only removes the
 * Timer, so a stale id left in updater is skipped when it comes due. DayAlarmCall requests made
 * before login are queued and later replayed by ExecutePreAlarmAfterLogin.
 */
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using System;
using System.Collections.Generic;
/// <summary>
/// 提供各种时间相关接口。
/// </summary>
public class TimeUtil
{
    private class AlarmContext
    {
        public int hour;
        public int min;
        public int sec;
        public ObjectArrayDelegate func;
        public object[] args;
    }
    private static int nextId = 1;
    /// <summary>
    /// Reused buffer of due keys, gathered first so that updater is not modified while it is being
    /// enumerated.
    /// </summary>
    private static readonly BetterList<float> passedTimeStamps = new BetterList<float>();
    private static readonly Dictionary<int, Timer> timers = new Dictionary<int, Timer>();
    private static readonly SortedDictionary<float, List<int>> updater = new SortedDictionary<float, List<int>>();

    private static BetterList<AlarmContext> AlarmBeforeLoginList = new BetterList<AlarmContext>();

    /// <summary>
    /// Ids whose due times are exactly equal as floats share one list and fire in the order they
    /// were added.
    /// </summary>
    private static void AddToUpdater(float time, int id)
    {
        List<int> list = null;
        if(!updater.TryGetValue(time,out list))
        {
            list = new List<int>();
            updater.Add(time, list);
        }

        list.Add(id);
    }

    /// <summary>
    /// 取消一个委托的调用。
    /// </summary>
    /// <param name="id"></param>
    public static void CancelCall(int id)
    {
        // The id stays in updater; when it comes due, Update finds no Timer and drops it. This
        // works for repeating timers too.
        timers.Remove(id);
    }

    /// <summary>
    /// 延迟一段时间后调用委托
    /// </summary>
    /// <param name="delay">延迟时间</param>
    /// <param name="func">延迟之后的委托</param>
    /// <param name="args">委托的参数</param>
    /// <returns>表示此定时器的id，用于CancelCall</returns>
    public static int DelayCall(float delay, ObjectArrayDelegate func, params object[] args)
    {
        Timer timer = new Timer(func, args);
        // Ids start at 1 and only increase, so 0 is never issued here.
        int id = nextId++;
        timers.Add(id,timer);
        // Due time is measured on UnityEngine.Time.time, the scaled game clock, not wall-clock
        // time.
        float timeStamp = UnityEngine.Time.time + delay;
        AddToUpdater(timeStamp, id);
        return id;
    }

    /// <summary>
    /// 固定一段时间反复调用委托。
    /// </summary>
    /// <param name="delay">初次调用需要延迟的时间</param>
    /// <param name="period">每次调用的间隔时间</param>
    /// <param name="func">调用的委托</param>
    /// <param name="args">委托调用的参数</param>
    /// <returns>表示此定时器的id，用于CancelCall</returns>
    public static int RepeatCall(float delay, float period, ObjectArrayDelegate func, params object[] args)
    {
        Timer timer = new Timer(func, args, period);
        int id = nextId++;
        timers.Add(id, timer);
        float timeStamp = UnityEngine.Time.time + delay;
        AddToUpdater(timeStamp, id);
        return id;
    }

    /// <summary>
    /// 在指定的时间点调用委托
    /// </summary>
    /// <param name="hour">调用时间点的小时值</param>
    /// <param name="min">调用时间点的分钟值</param>
    /// <param name="sec">调用时间点的秒值</param>
    /// <param name="func">调用的委托</param>
    /// <param name="args">委托调用的参数</param>
    /// <returns>表示此定时器的id，用于CancelCall</returns>
    public static int DayAlarmCall(int hour, int min , int sec, ObjectArrayDelegate func, params object[] args)
    {
        // A LoginTime of DateTime.MinValue counts as not logged in. The request is queued and 0 is
        // returned, so the caller never receives the id created later.
        if(Singleton<RoleMgr>.Instance.LoginTime == DateTime.MinValue)
        {
            AlarmBeforeLoginList.Add(new AlarmContext() { hour = hour, min = min, sec = sec, func = func, args = args });
            GameDebug.Log("## AlarmBeforeLoginList Added. Coz Regist Alarm Before Login!");
            return 0;
        }
        DateTime now = RoleMgr.SystemTimeNow;
        DateTime stamp = new DateTime(now.Year, now.Month, now.Day, hour, min, sec);
        // Example: at 23:00 with hour 8, today's 08:00 has passed, so it moves to tomorrow's
        // 08:00, which gives a delay of 32400 seconds.
        if (stamp < now)
        {
            stamp += new TimeSpan(24, 0, 0);
        }
        float delay = (float)(stamp - now).TotalSeconds;
        return DelayCall(delay, func, args);
    }

    /// <summary>
    /// 登录后调用
    /// </summary>
    public static void ExecutePreAlarmAfterLogin()
    {
        // The length is read once, before the loop starts.
        for (int i = 0,len = AlarmBeforeLoginList.size; i < len; i++)
        {
            AlarmContext context = AlarmBeforeLoginList[i];
            DayAlarmCall(context.hour, context.min, context.sec, context.func, context.args);
        }

        GameDebug.Log("## AlarmBeforeLoginList Execute Finished. Count:" + AlarmBeforeLoginList.size);
        AlarmBeforeLoginList.Clear();
        AlarmBeforeLoginList.Release();
    }

    public static void Update()
    {
        passedTimeStamps.Clear();
        float now = UnityEngine.Time.time;

        foreach(var kv in updater)
        {
            // Keys are sorted ascending, so the first future key ends the scan.
            if (kv.Key > now) break;

            passedTimeStamps.Add(kv.Key);
        }

        for (int i = 0,len = passedTimeStamps.size; i < len; i++)
        {
            var ts = passedTimeStamps[i];
            var ids = updater[ts];
            // The entry is consumed before its callbacks run. A timer that a callback schedules at
            // an already-passed time goes into a fresh list and fires on the next Update.
            updater.Remove(ts);

            for (int j = 0, jlen = ids.Count; j < jlen; j++)
            {
                int id = ids[j];
                Timer timer = null;
                if(timers.TryGetValue(id,out timer))
                {
                    timer.Call();
                    if(timer.mLoopTime > 0)
                    {
                        // Counting from ts rather than now keeps the cadence. For example, a timer
                        // due at 10.0 with period 2 that runs at 10.3 is next due at 12.0. A new
                        // time that has already passed fires on the next Update, because
                        // passedTimeStamps is fixed for this call.
                        var newTimestamp = ts + timer.mLoopTime;
                        AddToUpdater(newTimestamp, id);
                    }
                    else
                    {
                        timers.Remove(id);
                    }
                }
            }
        }
    }

    #region test

    public static void TestTimerFunc(params object[] args)
    {
        GameDebug.Log(StringUtil.GetColorLog("##TestTimerFunc!", UnityEngine.Color.yellow));
        foreach (var obj in args)
        {
            GameDebug.Log("##TestTime:" + obj);
        }
    }

    #endregion

    sealed class Timer
    {
        private ObjectArrayDelegate mFunc;
        private object[] mArgs;
        /// <summary>
        /// A value above 0 marks a repeating timer; 0 means a one-shot timer.
        /// </summary>
        public float mLoopTime = 0f;

        public Timer(ObjectArrayDelegate func, object[] args, float loopTime = 0)
        {
            mFunc = func;
            mArgs = args;
            mLoopTime = loopTime;
        }

        public void Call()
        {
            mFunc(mArgs);
        }
    }
}
