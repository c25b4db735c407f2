/*
 * Plain data for one arrow: start point, velocity, target and a time value.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public sealed class ArrowInfo
    {
        public Vector3 SrcPosition;
        public Vector3 Velocity;
        public Vector3 TargetPosition;
        public float Time;
    }
}
