/*
 * Empty subclass; all behaviour comes from ActivitiesItemBase.
 */
namespace Assets.Scripts.Activities
{
    using NetMsg;
    using NetMsg.Online;
    using Public;
    using UnityEngine;

    public class DailyLoginCell : ActivitiesItemBase
    {
    }

}
