/*
 * Guide step that parses Args[0] into _Type and then shows the gSpecial01 view bound to this
 * behavior.
 */
using UnityEngine;
using Assets.Scripts.UI;

namespace Assets.Scripts.Guide
{
    public class GBehaSpecial01 : GuideBehavior
    {
        public View ViewPanel;
        public int _Type = 0;

        public enum E_MY_TYPE
        {
            far_major = 1,  // 招募
        }

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            ShowGuideView(eGuideBehavior.gSpecial01, this);
        }

        protected override void DecodeInputArgs()
        {
            base.DecodeInputArgs();
            if (Args != null && Args.Count >= 1)
            {
                // _Type stays 0 when Args is missing or empty, and a non-numeric entry also gives
                // 0.
                int.TryParse(Args[0], out _Type);                
            }
        }
    }
}
