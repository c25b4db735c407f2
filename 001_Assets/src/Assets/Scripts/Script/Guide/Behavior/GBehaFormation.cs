/*
 * Guide step that reads no arguments and, once triggered, shows the gFormation guide view bound to
 * this behavior.
 */
using UnityEngine;

namespace Assets.Scripts.Guide
{
    public class GBehaFormation : GuideBehavior
    {

        protected override void DecodeInputArgs()
        {
            
        }

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            ShowGuideView(eGuideBehavior.gFormation, this);
        }
    }
}
