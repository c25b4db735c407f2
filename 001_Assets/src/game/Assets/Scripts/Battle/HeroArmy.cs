/*
 * Declares the hero army type, which only forwards its battle info and its attacker and backup
 * flags to Army.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.NetMsg.Battle.Msg;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Battle
{
    public class HeroArmy : Army
    {
        public HeroArmy(BattleArmyInfo info, bool isAttacker, bool isBackup) : base(info, isAttacker, isBackup)
        {
        }
    }
}
