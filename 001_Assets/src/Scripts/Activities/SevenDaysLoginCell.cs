namespace Assets.Scripts.Activities
{
    using Module.Log;
    using NetMsg;
    using NetMsg.Online;
    using Public;
    using UnityEngine;

    public class SevenDaysLoginCell : ActivitiesItemBase
    {
    }

}
