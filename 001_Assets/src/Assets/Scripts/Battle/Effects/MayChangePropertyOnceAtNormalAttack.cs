/*
 * Applies the inherited chance-based property change at most once per normal-attack target. The
 * handler is attached to the releaser's pre-normal-attack event. It remembers the Id of the last
 * target and skips the effect while the releaser keeps hitting that same target. There is no
 * revert step, so each applied change stays.
 */
using System.Collections.Generic;
using Assets.Scripts.Public;
using Assets.Scripts.Battle.BattleLogic;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertyOnceAtNormalAttack : MayChangePropertyOnceAtAction
    {
        private bool _mIsChanged;
        private long _mNormalAttackTargetId;
        public MayChangePropertyOnceAtNormalAttack(List<float> args) : base(args)
        {
            _mIsChanged = false;
            _mNormalAttackTargetId = 0;
        }

        public static MayChangePropertyOnceAtNormalAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyOnceAtNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target,Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformNormalSkillBefore += OnEventPerformNormalSkillBefore;
        }
        public override void Detach(Army target)
        {
            _mIsChanged = false;
            if (ReleaserArmy != null)
            {
                ReleaserArmy.EventPerformNormalSkillBefore -= OnEventPerformNormalSkillBefore;
            }
            else
            {
                SkillLog.LogError("MayChangePropertyOnceAtNormalAttack detach find releaser is null. ");
            }
            base.Detach(target);
        }
        /// <summary>
        /// Trace: the first attack on target 7 finds Id 0, records 7 and calls Process. Further
        /// attacks on 7 return early. An attack on 9 records 9 and calls Process again. The Id is
        /// recorded and _mIsChanged set even when the roll in Process fails, so no new roll happens
        /// until the target changes.
        /// </summary>
        public void OnEventPerformNormalSkillBefore(object sender, Army.SkillEventArgs args)
        {
            // An Id of 0 means no target has been recorded yet.
            if (_mNormalAttackTargetId == 0)
            {
                _mIsChanged = false;
            }
            else
            {
                _mIsChanged = (_mNormalAttackTargetId == args.Target.Id);
            }
            if (_mIsChanged)
            {
                return;
            }
            _mNormalAttackTargetId = args.Target.Id;
            Process(sender,args);
            _mIsChanged = true;
        }
    }
}
