/*
 * Holds the configuration for condition-triggered property changes and leaves the triggering to
 * subclasses. The list constructor unpacks eight floats by position into typed fields through
 * Init, turning the first from a fraction into a whole-number percent. Subclasses override Attach
 * and Detach to subscribe to army events and forward each event to Process.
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
    public class MayChangePropertyAtCondition : IEffect
    {
        /// <summary>
        /// Trigger chance as an integer percent, set by Init from the first argument.
        /// </summary>
        private int _arg0;
        private IEffect.EffectTargetType _arg1;
        private float _arg2;
        private ArmyPropertyType _arg3;
        private IEffect.EffectTargetType _arg4;
        private ArmyPropertyType _arg5;
        private IEffect.Condition _arg6;
        private int _arg7;
        private List<Army> _targets;

        protected MayChangePropertyAtCondition(float arg0, IEffect.EffectTargetType arg1, float arg2, ArmyPropertyType arg3, IEffect.EffectTargetType arg4, ArmyPropertyType arg5, IEffect.Condition arg6, int arg7)
        {
            Init(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7);
        }

        /// <summary>
        /// Casts each list entry to its enum or integer type by position; the list needs at least
        /// eight entries or indexing throws ArgumentOutOfRangeException.
        /// </summary>
        protected MayChangePropertyAtCondition(List<float> args) : this(args[0], (IEffect.EffectTargetType)args[1], args[2], (ArmyPropertyType)args[3], (IEffect.EffectTargetType)args[4], (ArmyPropertyType)args[5], (IEffect.Condition)args[6], (int)args[7])
        {

        }

        protected void Init(float arg0, IEffect.EffectTargetType arg1, float arg2, ArmyPropertyType arg3, IEffect.EffectTargetType arg4, ArmyPropertyType arg5, IEffect.Condition arg6, int arg7)
        {
            // The cast truncates toward zero, so 0.5 becomes 50 and 0.259 becomes 25.
            _arg0 = (int)(arg0 * 100);
            _arg1 = arg1;
            _arg2 = arg2;
            _arg3 = arg3;
            _arg4 = arg4;
            _arg5 = arg5;
            _arg6 = arg6;
            _arg7 = arg7;

            _targets = new List<Army>();
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {

        }

        protected virtual void Process(object sender, Army.SkillEventArgs args)
        {
        }

        public override void Detach(Army target)
        {

        }
    }
}
