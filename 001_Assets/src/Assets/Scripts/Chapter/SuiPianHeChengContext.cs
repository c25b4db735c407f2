/*
 * Holds a single public integer config id, CfgId.
 */
namespace Assets.Scripts.Chapter
{
    public class SuiPianHeChengContext
    {
        public int CfgId; 
    }
}
