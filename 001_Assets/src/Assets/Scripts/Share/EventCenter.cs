/*
 * Routes global events, keyed by enum or by string, to multicast delegates so that senders and
 * listeners need not reference each other. AddListener merges a handler into the delegate stored
 * for its key, RemoveListener takes it out, and DispatchEvent invokes the whole chain with the key
 * and an optional payload. GetEventCode builds string keys from a pattern chosen by eCodeType plus
 * arguments, and EventStr holds fixed string keys. Both sides of an event must produce exactly the
 * same text for the key.
 */
using cfg;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each member selects one name pattern in GetEventCode; a member without a case there falls to the
/// default underscore-joined form.
/// </summary>
public enum eCodeType
{ 
    /// <summary>
    /// 服务器返回
    /// </summary>
    NetRepond,
    /// <summary>
    /// 新手引导的进入
    /// </summary>
    GuideBehaTrigerOn,
    /// <summary>
    /// 新手引导的退出
    /// </summary>
    GuideBehaTrigerOff,
    /// <summary>
    /// 界面打开
    /// </summary>
    OnViewShow,
    /// <summary>
    /// 界面关闭
    /// </summary>
    OnViewClose,
    /// <summary>
    /// 新手引导的进入:组中某项
    /// </summary>
    GuideItemTrigerOn,
    /// <summary>
    /// 新手引导的退出
    /// </summary>
    GuideItemTrigerOff,
    /// <summary>
    /// 新手引导的强制执行
    /// </summary>
    GuideGroupForceTrigger,
    /// <summary>
    /// 战斗开始
    /// </summary>
    BattleStart,
    /// <summary>
    /// 战斗结束
    /// </summary>
    BattleEnd,
    /// <summary>
    /// 点击主建筑
    /// </summary>
    ClickMainBuilding,
}

/// <summary>
/// 事件中心
/// </summary>
public class EventCenter : Singleton<EventCenter>
{


    public delegate void OnEvent(eEvent name, object data);
    public delegate void OnStrEvent(string name, object data);

    //事件绑定：注册在dEvents中的方法在本框架级别是全局调用的
    //eEvent建议定义数值，用代码生成工具生成枚举类型，防止在重构过程中，原有部分引用错误
    private Dictionary<eEvent, OnEvent> mEvents = new Dictionary<eEvent, OnEvent>();

    /// <summary>
    /// 字符传参数：某些动态事件如新手引导的每某个操作，数量不确定
    /// </summary>
    private Dictionary<string, OnStrEvent> mStrEvents = new Dictionary<string, OnStrEvent>();

    public EventCenter()
    {

    }

    public void Init()
    {
        GameDebug.Log("EventCenter.Init");
    }

    /// <summary>
    /// 增加事件监听器
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handle"></param>
    public void AddListener(eEvent name, OnEvent handle)
    {
        // Removing the handle before adding it keeps at most one copy per key, so registering the
        // same method twice still calls it once per dispatch. A key whose chain became null after
        // removals is reused rather than re-created.
        OnEvent temp = null;
        if (mEvents.TryGetValue(name, out temp))
        {
            temp = mEvents[name];
            if (temp != null)
                temp -= handle;
            temp += handle;
            mEvents[name] = temp;
        }
        else
        {
            temp += handle;
            mEvents[name] = temp;
        }
    }

    /// <summary>
    /// 字符串参数：增加事件监听器
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handle"></param>
    public void AddListener(string name, OnStrEvent handle)
    {
        // The string-key overload keeps the same no-duplicate rule.
        OnStrEvent temp = null;
        if (mStrEvents.TryGetValue(name, out temp))
        {
            temp = mStrEvents[name];
            if (temp != null)
                temp -= handle;
            temp += handle;
            mStrEvents[name] = temp;
        }
        else
        {
            temp += handle;
            mStrEvents[name] = temp;
        }
    }

    /// <summary>
    /// 移除事件监听器
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handle"></param>
    public void RemoveListener(eEvent name, OnEvent handle)
    {
        OnEvent tempEvent;
        // Removing the last handler stores null under the key, which dispatch checks for. The map
        // null check covers the state after Destroy.
        if (mEvents!=null && mEvents.TryGetValue(name, out tempEvent) && tempEvent != null)
        {
            tempEvent -= handle;
            mEvents[name] = tempEvent;
        }
    }
    /// <summary>
    /// 字符传参数：
    /// </summary>
    /// <param name="name"></param>
    /// <param name="handle"></param>
    public void RemoveListener(string name, OnStrEvent handle)
    {
        OnStrEvent tempEvent;
        if (mStrEvents != null && mStrEvents.TryGetValue(name, out tempEvent) && tempEvent != null)
        {
            tempEvent -= handle;
            mStrEvents[name] = tempEvent;
        }
    }

    /// <summary>
    /// 触发事件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="data"></param>
    public void DispatchEvent(eEvent name, object data = null)
    {
        OnEvent tempEvent;
        // Missing keys and emptied chains are ignored. Handlers run synchronously in subscription
        // order, and an exception in one stops those after it.
        if (mEvents.TryGetValue(name, out tempEvent) && tempEvent != null)
        {
            tempEvent(name, data);
        }
    }

    /// <summary>
    /// 触发字符串参数事件
    /// </summary>
    /// <param name="name"></param>
    /// <param name="data"></param>
    public void DispatchEvent(string name, object data = null)
    {
        // A null name is logged and dropped here, because looking up a null key in a Dictionary
        // throws.
        if (name == null)
        {
            Debug.LogError("DispatchEvent null!");
            return;
        }
        OnStrEvent tempEvent;
        if (mStrEvents.TryGetValue(name, out tempEvent) && tempEvent != null)
        {
            tempEvent(name, data);
        }
    }

    void OnDestroy()
    {
        Destroy();
    }

    protected void Destroy()
    {
        // After this, RemoveListener still returns quietly, while AddListener and DispatchEvent
        // would dereference the null maps.
        mEvents = null;
        mStrEvents = null;
    }

    public static string GetEventCode(eCodeType type, params object [] args )
    {
        // The args array is spread into string.Format. For example, NetRepond with 1001 gives
        // "NetMsgP_1001", and GuideBehaTrigerOn with (3, 2) gives "GD_3_B2_On". Fewer arguments
        // than the pattern's placeholders throws FormatException.
        switch(type)
        {
            case eCodeType.NetRepond:
                return string.Format("NetMsgP_{0}",args);
            case eCodeType.GuideBehaTrigerOn:
                return string.Format("GD_{0}_B{1}_On", args);
            case eCodeType.GuideBehaTrigerOff:
                return string.Format("GD_{0}_B{1}_Off", args);
            case eCodeType.OnViewShow:
                return string.Format("OnShow_{0}_On", args);
            case eCodeType.OnViewClose:
                return string.Format("OnShow_{0}_Off", args);
            case eCodeType.GuideItemTrigerOn:
                return string.Format("GD_Item{0}_On", args);
            case eCodeType.GuideItemTrigerOff:
                return string.Format("GD_Item{0}_Off", args);
            case eCodeType.GuideGroupForceTrigger:
                return string.Format("GD_FGroup_{0}On", args);
            case eCodeType.BattleStart:
                var event_name = string.Format("Bat_Battle_{0}Start", args);
                return event_name;
            case eCodeType.BattleEnd:
                return string.Format("Bat_Battle_{0}End", args);
            case eCodeType.ClickMainBuilding:
                 return string.Format("MainBuild_{0}", args);
            default:{
                    // Unlisted types join every argument with a leading underscore, so (7, "a")
                    // gives "_7_a" and no arguments give an empty string.
                    string log = string.Empty;
                    for (int i = 0; i < args.Length; i++)
                    {
                        log += string.Format("_{0}",args[i]);
                    }
                    return log;
            }
        }
       
    }
    
}

public class EventStr
{
    /// <summary>
    /// The keys are static, so they are read through the type. The private constructor leaves Ins
    /// as the only instance.
    /// </summary>
    public static EventStr Ins = new EventStr();
    private EventStr() { }
    /// <summary>
    /// 英雄技能栏已满
    /// </summary>
    public static readonly string HeroSkillFull = "Bat_HeroSkillFull";
    /// <summary>
    /// 设置援军出现在场景
    /// </summary>
    public static readonly string DeployHelpArmyOn = "Bat_DeployHelpArmy_On";
    public static readonly string DeployHelpArmyOff = "Bat_DeployHelpArmy_Of";

}
