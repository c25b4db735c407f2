/*
 * Guide step that pauses, resumes or delays the game. Args[0] picks the mode and Args[1] gives a
 * delay. Pause and resume are applied through TimeUtil.DelayCall and then finish the step. The
 * delay mode instead shows the gPauseGame view with the delay and leaves finishing to whatever
 * calls FinsihThis.
 */
using UnityEngine;
using Assets.Scripts.Public;

namespace Assets.Scripts.Guide
{
    public class GBehaPauseGame : GuideBehavior
    {
        public enum eType
        { 
            eResumeGame = 0,
            ePauseGame,
            eDelayGame,
        }

        public eType ctrType;

        private float _delayTime;
        public float DelayTime { get { return _delayTime; } }
        private bool _isPause;
        public bool IsPause { get { return _isPause; } }        

        protected override void DecodeInputArgs()
        {
            base.DecodeInputArgs();
            if (Args.Count < 2)
            {
                GameDebug.LogError("DecodeInputArgs ---> Can't Get Enough Args!!" + _cfgIDErrorMsg+" Args.Count: "+Args.Count);
            }

            int type=0;
            int.TryParse(Args[0], out type);
            float.TryParse(Args[1], out _delayTime);

            // Values outside 0 to 2 are logged. ctrType keeps the unknown value, so
            // OnBeginBehavior matches neither branch and does nothing.
            ctrType = (eType)type;
            switch (ctrType)
            { 
                case eType.eResumeGame:
                    _isPause = false; break;
                case eType.ePauseGame:
                    _isPause = true; break;
                case eType.eDelayGame:
                    _isPause = false; break;
                default:
                    _isPause = false;
                    GameDebug.LogError("UnKnow Type!");
                    return;
            }
        }

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            if (ctrType == eType.ePauseGame || ctrType == eType.eResumeGame)
            {
                // For example, Args ["1", "0.5"] gives ePauseGame, and DoPause is called with true
                // after a delay of 0.5.
                TimeUtil.DelayCall(_delayTime, DoPause, _isPause);
            }
            else if(ctrType == eType.eDelayGame)
            {
                DoDelay(_delayTime);
            }
            
        }

        
        
        void DoPause(object[] args)
        {
            // args[0] is the _isPause value passed to DelayCall above.
            bool isPause = (bool)args[0];
            Utils.PauseGame(isPause);
            //游戏暂停 引导流程结束
            FinsihThis();
        }

        void DoDelay(float time)
        {
            ShowGuideView(eGuideBehavior.gPauseGame, this, time);
        }

    }
}
