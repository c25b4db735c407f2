/*
 * Lists guide step behaviours; the values jump from 10 to 20, and gNone is an alias equal to None,
 * value 0.
 */
namespace Assets.Scripts.Guide
{
    public enum eGuideBehavior
    {
        None = 0,
        gDialog = 1,
        gMainUIRotate = 2,
        gButtonClick = 3,
        gHelperArmy = 4,
        gTipsMsg = 5,
        gGuideGetResouce = 6,
        gPauseGame = 7,
        gZoneClick = 8,
        gFormation = 9,
        gSlider = 10,
        
        gSpecial01 = 20,    // 反击战，单行布阵

        //客户端用的名字
        gNone = None
    }
}
