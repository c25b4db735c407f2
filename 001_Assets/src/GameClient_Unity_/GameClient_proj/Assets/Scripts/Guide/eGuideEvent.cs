/*
 * Guide trigger events: None is -1 and the building click is -21, while e00 to e05 take the
 * implicit values 0 to 5.
 */
using Umeng;

namespace Assets.Scripts.Guide
{
    /// <summary>
    /// 触发事件
    /// </summary>
    public enum eGuideEvent
    {
        OnClickMainUIBuilding = -21,

        None = -1,

        e00_OnShowUIView = 0,    // 打开界面事件
        e01_GuideItemEndEvent,
        e02_HeroSkillFull,          /* 有了英雄，增加怒气  */
        e03_BattleEnd,              /* 战斗结束             */
        e04_BattleStart,            /* 战斗开始             */
        e05_HelpArmyOn,             /* 援军到来             */      
    }
}
