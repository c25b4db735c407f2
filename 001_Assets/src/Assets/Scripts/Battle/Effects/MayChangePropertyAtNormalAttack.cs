/*
 * Runs the inherited property-change logic each time the target army is about to make a normal
 * attack. It calls RollBack first whenever the attacked army differs from the previous one, and
 * _mLastArmyId carries that army's id between events.
 */
using System.Collections.Generic;
using cfg;
using UnityEngine;
using Assets.Scripts.Battle;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertyAtNormalAttack : MayChangePropertyAtAction
    {
        long _mLastArmyId;

        public MayChangePropertyAtNormalAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyAtNormalAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            // Reset before base.Attach so the first event after attaching sees a different id and
            // triggers RollBack, unless an army has id -1.
            _mLastArmyId = -1;
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
        }

        public void OnEventPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // With attacks on army 5, then 5, then 7, RollBack runs on the first and third events
            // only.
            if (this._mLastArmyId != args.Target.Id)
            {
                this._mLastArmyId = args.Target.Id;
                this.RollBack();
            }
            _createTime = Time.time + _arg5;
            this.Process(sender, args);
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
            base.Detach(target);
        }
    }
}
