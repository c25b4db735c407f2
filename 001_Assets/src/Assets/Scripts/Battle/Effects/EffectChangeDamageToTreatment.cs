/*
 * While attached to an army, listens to that army's final hp-change events from active and normal
 * skills and, with a configured chance, turns incoming damage into healing. Both handlers share
 * the same logic. Only negative changes are touched, and the chance is a whole-number percentage.
 * After the direct hp change, the event's HpChange is overwritten with the army's current hp
 * change, so anything reading the event afterwards sees the new value.
 */
using System;
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using cfg.Common;
using UnityEngine;
using System.Collections.Generic;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle.Effects
{
    /// <summary>
    /// 将部分伤害量伤害改为治疗
    /// </summary>
    public sealed class ChangeDamageToTreatment : IEffect
    {
        private readonly int _mProperty;
        private readonly float _mPercent;

        public ChangeDamageToTreatment(List<float> args)
        {
            // A config value of 0.3 becomes a 30 percent chance, while args[1] stays a fraction
            // used as a multiplier.
            _mProperty = (int) (args[0]*100);
            _mPercent = args[1];
        }

        public static ChangeDamageToTreatment CreateObject(List<float> args)
        {
            return new ChangeDamageToTreatment(args);
        }


        public void OnSkillLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            if (args.HpChange < 0)
            {
                int rnd = Assets.Scripts.Public.Utils.Random(0, 100);
                if (_mProperty <= rnd)
                {
                    return;
                }
                int hpChange = args.HpChange;
                // Example: HpChange -100 with _mPercent 0.5 gives addTreatment -50, so
                // Mathf.Abs(-100 + -50) passes 150 to DamageOrRecoverDirect.
                int addTreatment = (int)(args.HpChange * _mPercent);
                args.Target.DamageOrRecoverDirect(args.Releaser, Mathf.Abs(hpChange + addTreatment), args.Target, args.Skill);
                // Reading GetHpChange back after the direct change replaces the damage value that
                // the event carried.
                args.HpChange = args.Target.GetHpChange();
            }
        }

        public void OnNormalLastChangeHp(object sender, Army.HpChangeLastEventArgs args)
        {
            if (args.HpChange < 0)
            {
                int rnd = Assets.Scripts.Public.Utils.Random(0, 100);
                if (_mProperty <= rnd)
                {
                    return;
                }
                int hpChange = args.HpChange;
                int addTreatment = (int)(args.HpChange * _mPercent);
                args.Target.DamageOrRecoverDirect(args.Releaser, Mathf.Abs(hpChange + addTreatment), args.Target, args.Skill);
                args.HpChange = args.Target.GetHpChange();
            }
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Both events belong to the target army, so the conversion applies to hp changes
            // raised on that army.
            TargetArmy.SkillEventLastChangeHp += OnSkillLastChangeHp;
            TargetArmy.NormalSkillEventLastChangeHp += OnNormalLastChangeHp;
        }

        public override void Detach(Army target)
        {
            if (TargetArmy != null)
            {
                TargetArmy.SkillEventLastChangeHp -= OnSkillLastChangeHp;
                TargetArmy.NormalSkillEventLastChangeHp -= OnNormalLastChangeHp;
            }
            else
            {
                SkillLog.LogError("ChangeDamageToTreatment detach error.");
            }
            base.Detach(target);
        }
    }
}
