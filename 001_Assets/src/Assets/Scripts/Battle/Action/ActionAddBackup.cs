/*
 * Asks the 3D army view to create a backup army for one side and raises the backup-created event
 * if it has listeners. It then finishes within the same Play call.
 */
using System;
using Assets.Scripts.BattleView;
using Assets.Scripts.Battle.Action;

namespace Assets.Scripts.Battle.Action
{
    public class ActionAddBackup : Action
    {
        private long HeroId;
        private bool mIsAttacker;

        public void Init(bool isAttacker, long id)
        {
            mIsAttacker = isAttacker;
            HeroId = (int)id;
            CurrentActionState = ActionState.IdleAction;
        }

        /// <summary>
        /// Finishes only when the given id matches this action's hero; Play passes its own id, so
        /// the match holds on that path.
        /// </summary>
        private void OnCreateBackupArmyEnd(long id)
        {
            if (id != HeroId)
            {
                return;
            }

            CurrentActionState = ActionState.FinishedAction;
        }

        public override void Play()
        {
            base.Play();
            Singleton<ArmyView3DMgr>.Instance.CreateBackupArmy(mIsAttacker, HeroId);

            if (BattleEvent.OnCreateBackupArmy != null)
            {
                BattleEvent.OnCreateBackupArmy(HeroId);
            }

            OnCreateBackupArmyEnd(HeroId);
        }
    }
}
