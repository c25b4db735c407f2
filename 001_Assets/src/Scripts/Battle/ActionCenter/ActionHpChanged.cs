/*
 * Applies one health change to an army as a one-shot action. Init stores the army id, the
 * displayed change and the real change. Play passes them to any subscribers of the skill-result
 * and army-HP events, then marks the action finished in the same call.
 */
using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.BattleView;
using System;

namespace Assets.Scripts.Battle.Action
{
    /// <summary>
    /// 伤害/治疗
    /// </summary>
    public class ActionHpChanged : Action
    {
        private int _mHpChanged;
        private long _mId;
        private int _mRealHpChanged;

        public ActionHpChanged()
        {

        }

        public void Init(long id, int hpChanged, int realHpChanged)
        {
            _mId = id;
            _mHpChanged = hpChanged;
            _mRealHpChanged = realHpChanged;
        }

        public override void Play()
        {
            base.Play();
            if (BattleEvent.OnPerformSkillResult != null)
            {
                BattleEvent.OnPerformSkillResult(_mId, PerformSkillBaseResult.DamageType.DamageTypeHit, _mHpChanged, null, false);
            }

            if (BattleEvent.OnArmyHpChanged != null)
            {
                // The army id is narrowed to int for this event.
                BattleEvent.OnArmyHpChanged((int)_mId, _mHpChanged, _mRealHpChanged);
            }
            CurrentActionState = ActionState.FinishedAction;
        }
    }
}
