/*
 * Subclass of ArmyView3D with an empty constructor; all behavior is inherited.
 */
using GameServer.Proto.Public;
using UnityEngine;
using cfg;
using Apex.Units;
using Apex.WorldGeometry;

namespace Assets.Scripts.BattleView
{
	public class ArmyView3DSoldier : ArmyView3D
	{
	    public ArmyView3DSoldier()
		{
			
		}


	}
}
