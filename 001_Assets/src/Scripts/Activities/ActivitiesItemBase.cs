namespace Assets.Scripts.Activities
{
    using UnityEngine;

    //活动奖励格子的基类
    public class ActivitiesItemBase : MonoBehaviour
    {
    }
}
