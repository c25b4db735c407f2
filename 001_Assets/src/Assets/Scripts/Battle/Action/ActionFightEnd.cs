/*
 * Ends battle playback after a one-second pause. Play records the time. The first Update after the
 * delay marks the action finished, sends the result through BattleMgr and raises the fight-end
 * event if it has listeners.
 */
using System;
using Assets.Scripts.BattleView;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    public class ActionFightEnd : Action
    {
        private const float DELAY = 1;
        private float mCurTime;

        public ActionFightEnd()
        {
        }

        public override void Play()
        {
            CurrentActionState = ActionState.PlayingAction;
            mCurTime = Time.time;
        }

        public override void Update()
        {
            if (CurrentActionState == ActionState.PlayingAction)
            {
                // The comparison is strictly greater than DELAY, so with Play at time 20 the
                // result goes out on the first Update after 21.
                if (Time.time - mCurTime > DELAY)
                {
                    CurrentActionState = ActionState.FinishedAction;

												//发送消息
						Singleton<BattleMgr>.Instance.SendResult();

                    if (BattleEvent.OnFightEnd != null)
                    {
                        BattleEvent.OnFightEnd();
                        GameDebug.Log("--->ActionFightEnd.Update.BattleEvent.OnFightEnd();");
                    }
                    else
                    {
                        GameDebug.Log("--->ActionFightEnd.Update.BattleEvent.OnFightEnd() null");
                    }
				}
			}
		}
	}
}
