/*
 * Global static hook for reporting that an IMovable's position changed.
 */
using UnityEngine;

namespace Assets.Scripts.BattleView
{
	public class MovaleEvent
	{
		public delegate void MovableDelegate(IMovable m);

		public static MovableDelegate OnPositionChanged;
	}
}
