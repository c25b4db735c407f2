/*
 * Init stores an army id and a status id. Play removes that status from that army through
 * StatusEffectMgr and finishes in the same call.
 */
using Assets.Scripts.BattleView;

namespace Assets.Scripts.Battle.Action
{
    public class ActionRemoveEffectStatus : Action
    {
        private long mId;
        private int mStatusId;

        public ActionRemoveEffectStatus()
        {

        }

        public void Init(long id, int statusId)
        {
            mId = id;
            mStatusId = statusId;
        }

        public override void Play()
        {
            base.Play();
            StatusEffectMgr.Instance.Remove(mId, mStatusId);
            CurrentActionState = ActionState.FinishedAction;
        }
    }
}
