/*
 * Anything moved in the battle view exposes a readable and writable Vector3 Position.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public interface IMovable
    {
        /// <summary>
        /// 被移动中的物体需要实现的接口！！！
        /// </summary>
        Vector3 Position { get; set; }
    }
}
