/*
 * Guide step that reads no arguments and, when triggered, shows the gHelperArmy guide view bound
 * to this behavior.
 */
using UnityEngine;

namespace Assets.Scripts.Guide
{
    public class GBehaHelperArmy : GuideBehavior
    {
        protected override void DecodeInputArgs()
        {
            base.DecodeInputArgs();
        }

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            ShowGuideView(eGuideBehavior.gHelperArmy, this);
        }

        
    }
}
