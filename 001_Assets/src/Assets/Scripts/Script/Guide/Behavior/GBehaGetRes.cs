/*
 * Guide step whose trigger only runs the base begin logic; it shows no view and does not finish on
 * its own.
 */
using UnityEngine;
using Assets.Scripts.UI;

namespace Assets.Scripts.Guide
{
    public class GBehaGetRes : GuideBehavior
    {

        protected override void DecodeInputArgs(){base.DecodeInputArgs();}

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            

        }
    }
}
