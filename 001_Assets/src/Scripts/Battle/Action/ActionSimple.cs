/*
 * An action that wraps one callback: Play invokes Do and finishes at once, so Do must be assigned
 * before Play is called. Id defaults to -1.
 */
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Battle.Action
{
    /// <summary>
    /// 这个是简单行为，也就是单独的一个方法，
    /// 在战斗播放的时候会用到
    /// </summary>
    public class ActionSimple : Action
    {


        public VoidDelegate Do;
        public ActionSimple()
        {
            Id = -1;
        }

        public override void Play()
        {
            base.Play();
            Do();
            CurrentActionState = ActionState.FinishedAction;
        }
    }
}
