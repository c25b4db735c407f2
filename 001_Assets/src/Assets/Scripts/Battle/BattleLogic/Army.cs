/*
 * Declares ArmySoldier, an Army subclass whose protected constructor only forwards the army info
 * and the attacker and backup flags to Army.
 */
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using UnityEngine;
using GameServer.Proto;
using GameServer.Proto.Protocol;

namespace Assets.Scripts.Battle
{
    // 自动兵
    public class ArmySoldier : Army
    {
        protected ArmySoldier(BattleArmyInfo info, bool isAttacker, bool isBackup)
            : base(info, isAttacker, isBackup)
        {
        }
    }
}
