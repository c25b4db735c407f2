/*
 * An action that, when played, sets the move speed of the army found by the stored id to the
 * stored value and finishes at once. Init must supply both values before Play.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;

namespace Assets.Scripts.Battle.Action
{
    /// <summary>
    /// 移速变化的行为
    /// </summary>
    public class ActionSpeedChanged : Action
    {
        private long mId;
        private float mSpeed;
        public ActionSpeedChanged()
        {
        }

        public void Init(long id, float speed)
        {
            mId = id;
            mSpeed = speed;
        }

        public override void Play()
        {
            base.Play();
            Singleton<Battle>.Instance.GetArmy(mId).MoveSpeed = mSpeed;

            //调用自己播放结束
            CurrentActionState = ActionState.FinishedAction;
        }
    }
}
