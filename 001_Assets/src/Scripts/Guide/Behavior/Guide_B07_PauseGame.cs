/*
 * Holds a guide step for a delay. args must be a boxed float of seconds; after that delay TimeUtil
 * calls DoDelay, which finishes the behavior.
 */
using UnityEngine;
using static Assets.Scripts.Public.Utils;

namespace Assets.Scripts.Guide
{
    public class Guide_B07_PauseGame : GuideView
    {
        float _time;
        GBehaPauseGame _myBehavior;
        public override void OnShow(object args, GuideBehavior viewBehavior)
        {
            base.OnShow(args, viewBehavior);

            _time = (float)args;
            _myBehavior = viewBehavior as GBehaPauseGame;

            TimeUtil.DelayCall(_time,DoDelay);
        }

        void DoDelay(object[] args)
        {
            _myBehavior.FinsihThis();
        }
    }
}
