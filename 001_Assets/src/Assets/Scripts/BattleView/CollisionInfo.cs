/*
 * Groups two ArmyView3D lists and a map from long keys to detour positions; Clear empties all
 * three so one instance can be reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class CollisionInfo
    {
        public readonly Dictionary<long, Vector3> DicDetour = new Dictionary<long, Vector3>();
        public readonly List<ArmyView3D> ListEnemy = new List<ArmyView3D>();
        public readonly List<ArmyView3D> ListSelf = new List<ArmyView3D>();

        public void Clear()
        {
            ListSelf.Clear();
            ListEnemy.Clear();
            DicDetour.Clear();
        }
    }
}
