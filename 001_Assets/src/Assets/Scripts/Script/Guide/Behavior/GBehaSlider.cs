/*
 * Guide step that points at a slider. Args[0] names an object under the UI root, Args[1] gives a
 * child path to a UISlider, and Args[2] gives the target value; the gSlider view is shown after
 * decoding.
 */
using UnityEngine;
using Assets.Scripts.UI;

namespace Assets.Scripts.Guide
{
    public class GBehaSlider : GuideBehavior
    {
        public View ViewPanel;
        public GameObject TargetViewPanel;
        public UISlider TargetSldier;
        public float TarSliderValue;

        protected override void OnBeginBehavior(string eventCode, object args)
        {
            base.OnBeginBehavior(eventCode, args);
            ShowGuideView(eGuideBehavior.gSlider, this);
        }

        protected override void DecodeInputArgs()
        {
            base.DecodeInputArgs();
            if (Args != null && Args.Count >= 3)
            {
                
                string vieww = Args[0];
                string path = Args[1];
                
                
                float tarValue = 0F;
                // An unparsable value becomes 0, which passes the range check below.
                float.TryParse(Args[2], out tarValue);

                if (string.IsNullOrEmpty(vieww))
                {
                    GameDebug.LogError("DecodeInputArgs ---> Can't Get The View Panel!! GuideItemID: " + GuideItemID + " Behavior: " + Index);
                    return;
                }
                // The panel is found by object name under the UI root, not through a View type as
                // in GBehaButtonClick.
                TargetViewPanel = ViewManager.Ins.uiRoot.gameObject.FindChildGameObject(vieww);


                if (string.IsNullOrEmpty(path))
                {
                    GameDebug.LogError("DecodeInputArgs --> Can't Find The Slider!! GuideItemID: " + GuideItemID + " Behavior: " + Index);
                    return;
                }
                
                TargetSldier = TargetViewPanel.FindChildGameObject(path).GetComponent<UISlider>();

                // Only values from 0 to 1 inclusive are kept, e.g. 0.5. A value of 1.5 is logged,
                // and TarSliderValue keeps its previous value, which is initially 0.
                if (tarValue >= 0F && tarValue <= 1F)
                {
                    TarSliderValue = tarValue;
                }
                else
                {
                    GameDebug.LogError("DecodeInputArgs --> World Target Slider Value!! GuideItemID: " + GuideItemID + " Behavior: " + Index);
                    return;
                }
            }
            else { GameDebug.LogError("DecodeInputArgs ---> Not Enough Input Args!! GuideItemID: " + GuideItemID + " Behavior: " + Index); return; }

        }
    }

    
}
