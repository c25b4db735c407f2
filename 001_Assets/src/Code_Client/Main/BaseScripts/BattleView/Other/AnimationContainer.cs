/*
 * Plain data for one animation: its name, length, wrap mode and a list of vertex arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class AnimationContainer
    {
        public string AnimationName;
        public float Duration;
        public WrapMode WrapMode;
        public List<Vector3[]> ListVertices = new List<Vector3[]>();
    }
}
