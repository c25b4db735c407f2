/*
 * Runs the one-shot fixed change at most once for each new army that performs a normal attack on
 * the releaser army. The attacker's id is stored, and repeated normal attacks from the same
 * attacker are skipped. An attack from a different army triggers Process again.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using GameServer.Proto.Commom;
using Army = Assets.Scripts.Battle.BattleLogic.Army;

namespace Assets.Scripts.Battle.Effects {
    public sealed class MayChangePropertyFixedOnceBeNormalAttack : MayChangePropertyFixedOnceAtAction {
        private bool _mIsChanged;
        /// <summary>
        /// Holds the last attacker's id, taken from args.Releaser, despite the field name; 0 means
        /// no attacker has been processed yet.
        /// </summary>
        private long _mNormalAttackTargetId;

        public MayChangePropertyFixedOnceBeNormalAttack(List<float> args)
            : base(args) {
            _mIsChanged = false;
            _mNormalAttackTargetId = 0;
        }

        public static MayChangePropertyFixedOnceBeNormalAttack CreateObject(List<float> args) {
            return new MayChangePropertyFixedOnceBeNormalAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill) {
            base.Attach(releaser, target, skill);
            // Listens for normal skills performed on ReleaserArmy, so the army that takes the hits
            // is the one this effect was released by.
            ReleaserArmy.EventBePerformNormalSkillBefore += OnEventBePerformNormalSkillBefore;
        }

        public override void Detach(Army target) {
            // Resets only the flag; the stored attacker id is kept across Detach.
            _mIsChanged = false;
            if (ReleaserArmy != null)
                ReleaserArmy.EventBePerformNormalSkillBefore -= OnEventBePerformNormalSkillBefore;
            else
                SkillLog.LogError("MayChangePropertyOnceAtNormalAttack detach find releaser is null. ");
            base.Detach(target);
        }

        public void OnEventBePerformNormalSkillBefore(object sender, Army.SkillEventArgs args) {
            if (_mNormalAttackTargetId == 0) {
                _mIsChanged = false;
            }
            else {
                // Compares against args.Releaser, the attacker. Example: hits from X, X, Y run
                // Process for the first X and for Y, and skip the second X.
                _mIsChanged = _mNormalAttackTargetId == args.Releaser.Id;
            }
            if (_mIsChanged) {
                return;
            }

            // Stored before Process, so a failed chance roll still blocks further rolls until a
            // different attacker appears.
            _mNormalAttackTargetId = args.Releaser.Id;
            Process(sender, args);
            _mIsChanged = true;
        }
    }
}
