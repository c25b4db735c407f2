/*
 * Orders ArmyView3D instances by distance from the point given at construction, so sorting puts
 * the nearest first.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Assets.Scripts.BattleView
{
    //  跟距离有关的比较器.
    public sealed class ArmyDistanceCmp : IComparer<ArmyView3D>
    {
        private readonly Vector3 _mPos;

        public ArmyDistanceCmp(Vector3 pos)
        {
            _mPos = pos;
        }

        #region IComparer 成员

        public int Compare(ArmyView3D x, ArmyView3D y)
        {
            Vector3 disX = x.Position - _mPos;
            Vector3 disY = y.Position - _mPos;
            // Squared lengths keep the same order without a square root: offsets (3,0,0) and
            // (0,0,2) compare 9 with 4.
            return disX.sqrMagnitude.CompareTo(disY.sqrMagnitude);
        }

        #endregion
    }
}
