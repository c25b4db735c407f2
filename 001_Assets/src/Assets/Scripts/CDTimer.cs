/*
 * Runs a named countdown as a component on a GameObject. AddCDTime first removes the first timer
 * with the same name, then adds and starts a new one. The new timer reports the starting count at
 * once, then reports each decremented count every second, starting one second later. When the
 * count reaches zero, the finish callback runs and the component destroys itself.
 * GetCDTimeRemaining separately turns a stored start in ticks and a length into the seconds left.
 */
using UnityEngine;
using System;


public class CDTimer : MonoBehaviour
{
    private string mName;
    private int mRemainingSeconds;
    private Action<int> mActionUpdate;
    private Action mActionFinish;

    public void StartCD(string name, int seconds, Action<int> actionUpdate, Action actionFinish)
    {
        this.mName = name;
        this.mActionFinish = actionFinish;
        this.mActionUpdate = actionUpdate;
        this.mRemainingSeconds = seconds;
        InvokeRepeating("OnTimer", 1, 1);
        actionUpdate(mRemainingSeconds);
    }

    private void OnTimer()
    {
        mRemainingSeconds--;
        if (mRemainingSeconds > 0)
        {
            mActionUpdate(mRemainingSeconds);
        }
        else
        {
            mRemainingSeconds = 0;
            mActionFinish();
            Destroy(this);
        }
    }

    public static void AddCDTime(GameObject go, string name, int seconds, Action<int> actionUpdate, Action actionFinish)
    {
        RemoveCDTime(go, name);
        CDTimer cdTimer = go.AddComponent<CDTimer>();
        cdTimer.StartCD(name, seconds, actionUpdate, actionFinish);
    }

    public static void RemoveCDTime(GameObject go, string name)
    {
        var components = go.GetComponents<CDTimer>();
        if (null == components) return;
        foreach (var c in components)
        {
            if (c.mName == name)
            {
                DestroyImmediate(c);
                break;
            }
        }
    }

    public static int GetCDTimeRemaining(long cdStart, int cdLength)
    {
        if (0 == cdStart) return 0;

        DateTime oldTime = new DateTime(cdStart);
        // Example: a start taken now with length 10 gives 11 at once. A zero start returns 0, and
        // the result goes negative once the end has passed.
        DateTime newTime = oldTime + new TimeSpan(0, 0, cdLength + 1);
        return (int)((newTime - DateTime.Now).TotalSeconds);
    }
}
