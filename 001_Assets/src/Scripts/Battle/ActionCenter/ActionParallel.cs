/*
 * Group action that plays all its children at once. Each Update starts any child that is not yet
 * playing and counts finished children. The group finishes when at least one child is done, or
 * every child if WaitAll is set, and only after IsFinishFillData is true.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Battle.Action
{
    public class ActionParallel : Action
    {
        protected bool m_bWaitAll;
        protected HashSet<Action> m_setAction = new HashSet<Action>();

        /// <summary>
        /// Adding to a group that has already finished sets it back to playing, so a late child
        /// still runs.
        /// </summary>
        public override void Add(Action action)
        {
            if (IsFinished())
            {
                CurrentActionState = ActionState.PlayingAction;
            }

            action.Parent = this;
            m_setAction.Add(action);
        }

        public override void Clear()
        {
            foreach (Action item in m_setAction)
            {
                item.Clear();
            }
            m_setAction.Clear();
        }

        public override void Play()
        {
            CurrentActionState = ActionState.PlayingAction;
            foreach (Action item in m_setAction)
            {
                item.Play();
            }
        }

        public override void RemoveAction(Action action)
        {
            foreach (Action item in m_setAction)
            {
                if (action == item)
                {
                    m_setAction.Remove(action);
                    action.Clear();
                    break;
                }
            }
        }

        public override void Update()
        {
            if (CurrentActionState == ActionState.PlayingAction)
            {
                // Iterates over a copy, so the child set can change while children are played
                // without breaking the enumeration.
                HashSet<Action> temp = new HashSet<Action>(m_setAction);
                // Example: with WaitAll and three children of which two are finished, the count is
                // 2 against a limit of 3 and the group keeps playing. Without WaitAll, one
                // finished child is enough. An empty group with WaitAll has a limit of 0 and
                // finishes as soon as its data is filled.
                int limit = 1;
                if (m_bWaitAll)
                {
                    limit = m_setAction.Count;
                }

                int count = 0;
                foreach (Action item in temp)
                {
                    if (item.IsFinished())
                    {
                        count++;
                    }
                    else
                    {
                        if (!item.IsPlaying())
                        {
                            item.Play();
                        }

                        if (item.IsFinished())
                        {
                            count++;
                        }
                    }
                }

                if (count >= limit && IsFinishFillData)
                {
                    CurrentActionState = ActionState.FinishedAction;
                }
            }
        }


        public bool WaitAll
        {
            set
            {
                m_bWaitAll = value;
            }
        }
    }
}
