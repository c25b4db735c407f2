/*
 * Builds the GuideBehavior subclass that matches a config row's Type and calls Init on it, so the
 * returned behavior is already listening for its trigger code.
 */
using UnityEngine;

namespace Assets.Scripts.Guide
{
    public class GuideBehaviorFactory
    {
        public static GuideBehavior CreateGuideBehavior(cfg.GuideBehaStru data)
        {
            GuideBehavior guideBehavior;
            switch (data.Type)
            {
                case eGuideBehavior.gDialog: guideBehavior = new GBehaDialog(); break;
                case eGuideBehavior.gMainUIRotate: guideBehavior = new GBehaRotateMainUI(); break;
                case eGuideBehavior.gButtonClick: guideBehavior = new GBehaButtonClick(); break;
                case eGuideBehavior.gHelperArmy: guideBehavior = new GBehaHelperArmy(); break;                
                case eGuideBehavior.gTipsMsg: guideBehavior = new GBehaTipsMsg(); break;
                // gGuideGetResouce rows are handled by GBehaTipsMsg, so their args follow the
                // tips-message format.
                case eGuideBehavior.gGuideGetResouce: guideBehavior = new GBehaTipsMsg(); break;
                case eGuideBehavior.gPauseGame: guideBehavior = new GBehaPauseGame(); break;
                case eGuideBehavior.gZoneClick: guideBehavior = new GBehagZoneClick(); break;
                case eGuideBehavior.gSlider: guideBehavior = new GBehaSlider(); break;
                case eGuideBehavior.gSpecial01: guideBehavior = new GBehaSpecial01(); break;
                // Any type not listed above, including gFormation, is logged and yields null
                // without Init, so callers must check the result.
                default: GameDebug.LogError("--->GuideItemFactory.CreateGuideItem Type ERROR! cfgId: " + data.guideItemID + " ,BehIndex: " + data.Index + " ,Type: " + data.Type); return null;
            }
            guideBehavior.Init(data);
            return guideBehavior;
        }
    }
}
