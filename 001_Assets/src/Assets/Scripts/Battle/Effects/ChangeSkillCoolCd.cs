/*
 * Shifts the current cooldown of the target's active skill by a fixed amount once, when the effect
 * attaches.
 */
namespace Assets.Scripts.Battle.Effects
{
    public class ChangeSkillCoolCd : IEffect
    {
        /// <summary>
        /// Casting args[0] to int truncates toward zero, so 2.7 gives 2 and -1.5 gives -1.
        /// </summary>
        public int _arg0;

        public ChangeSkillCoolCd(System.Collections.Generic.List<float> args)
        {
            _arg0 = (int) args[0];
        }

        public static ChangeSkillCoolCd CreateObject(System.Collections.Generic.List<float> args)
        {
            return new ChangeSkillCoolCd(args);
        }

        public override void Attach(BattleLogic.Army releaser, BattleLogic.Army target, Skill skill)
        {
            // Without a target or an active skill, the effect neither attaches at base level nor
            // changes anything; Detach makes the same check, so the base calls stay paired.
            if(null!=target && null != target.GetActiveSkill())
            {
                base.Attach(releaser, target, skill);
                target.GetActiveSkill().ChangeCurrentCoolCd(_arg0);
            }
        }

        public override void Detach(BattleLogic.Army target)
        {
            // Detach does not restore the cooldown; the change made in Attach remains.
            if (null != target && null != target.GetActiveSkill())
            {
                base.Detach(target);
            }
        }
    }
}
