/*
 * A composite action that plays its children one at a time, in the order they were added. Add sets
 * a child's Parent and puts a finished serial back into the playing state, and Play starts the
 * first child. Each Update drops finished children and stops at a child that is still playing.
 * Otherwise it starts the next child and stops if that child does not finish at once.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Action
{
    /// <summary>
    /// 串行动作
    /// </summary>
    public class ActionSerial : Action
    {
        /// <summary>
        /// Holds the pending children in play order; Update removes the finished ones.
        /// </summary>
        protected LinkedList<Action> MListAction = new LinkedList<Action>();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ActionSerial()
        {
            CurrentActionState = ActionState.IdleAction;
        }

        public override void Add(Action action)
        {
            // Adding to a finished serial puts it back into the playing state, so that Update
            // resumes.
            if (IsFinished())
            {
                CurrentActionState = ActionState.PlayingAction;
            }
            action.Parent = this;
            MListAction.AddLast(action);
        }

        public override void Clear()
        {
            foreach (Action action in MListAction)
            {
                action.Clear();
            }
            MListAction.Clear();
        }

        public override void Play()
        {
            base.Play();
            if (MListAction.Count > 0)
            {
                MListAction.First.Value.Play();
            }
        }

        public override void RemoveAction(Action action)
        {
            LinkedListNode<Action> node = MListAction.Find(action);
            if (node != null)
            {
                MListAction.Remove(node);
                action.Clear();
            }
        }

        public override void Update()
        {
            if (CurrentActionState == ActionState.PlayingAction)
            {
                bool bBreak = false;
                // The loop iterates a copy because finished children are removed from MListAction
                // inside it.
                var listTemp = new List<Action>(MListAction);
                foreach (Action action in listTemp)
                {
                    if (action.IsFinished())
                    {
                        MListAction.Remove(action);
                        continue;
                    }

                    if (action.IsPlaying())
                    {
                        bBreak = true;
                        break;
                    }

                    // A child that finishes inside Play is removed and the loop moves on, so
                    // several instant children can run in one Update.
                    action.Play();
                    if (!action.IsFinished())
                    {
                        bBreak = true;
                    }
                    else
                    {
                        MListAction.Remove(action);
                    }

                    if (bBreak)
                    {
                        break;
                    }
                }

                // An empty list alone does not finish the serial; IsFinishFillData must also be
                // set.
                if (MListAction.Count == 0 && IsFinishFillData)
                {
                    CurrentActionState = ActionState.FinishedAction;
                }
            }
        }

    }
}
