/*
 * Guide step that points at a button. Its args name a View type, a child path inside that view and
 * an optional message ID; once they are resolved, the gButtonClick guide view is shown with this
 * behavior.
 */
using UnityEngine;
using Assets.Scripts.UI;

namespace Assets.Scripts.Guide
{
    public class GBehaButtonClick : GuideBehavior
    {
        public View ViewPanel;
        public GameObject TargetButton;
        public int NetMsgID = 0;

        protected override void OnBeginBehavior(string eventCode,object args)
        {
			
            base.OnBeginBehavior(eventCode, args);
            // This runs after base.OnBeginBehavior, so ViewPanel and TargetButton are already
            // resolved, or left null after a logged error, when the view reads them.
            ShowGuideView(eGuideBehavior.gButtonClick, this);
        }

        protected override void DecodeInputArgs()
        {
            base.DecodeInputArgs();
            if (Args != null && Args.Count >= 2)
            {
                
                // Type.GetType finds a type by this name only in the calling assembly or mscorlib
                // unless the name is assembly-qualified. A miss yields null and goes to the error
                // branch below.
                System.Type targetType=System.Type.GetType(Args[0]);
                string path = Args[1];
                if (Args.Count >= 3)
                {
                    // The third entry is optional, and a non-numeric value leaves NetMsgID at 0.
                    int.TryParse(Args[2], out this.NetMsgID); 
                }
                
                if (targetType != null)
                {
                    ViewPanel = ViewManager.Ins.GetView(targetType);

                    if (ViewPanel == null)
                    {
                        GameDebug.LogError("DecodeInputArgs ---> Can't Get The View Panel!! GuideItemID: " + GuideItemID + " Behavior: " + Index);
                        return;
                    }
                    TargetButton = ViewPanel.gameObject.FindChildGameObject(path);
                    
                    if (TargetButton == null)
                    {
                        GameDebug.LogError("DecodeInputArgs --> TargetButton is NULL!! Path: " + path
                            + _cfgIDErrorMsg);
                        return;
                    }
                    
                }
                else
                {
                    GameDebug.LogError("DecodeInputArgs ---> Can't Get The View Panel Args!!" + _cfgIDErrorMsg
                        + " ViewStr: " + Args[0]);
                    return;
                }
            }
            else { GameDebug.LogError("DecodeInputArgs ---> Not Enough Input Args!! GuideItemID: " + GuideItemID + " Behavior: " + Index); return; }
            
        }

    }
}
