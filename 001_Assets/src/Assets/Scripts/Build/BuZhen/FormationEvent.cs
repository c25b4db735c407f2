/*
 * Static callback slots for formation set, upgrade, activation, general change and main-hero
 * change, plus the two-int delegate type used by the first two.
 */
using static Assets.Scripts.Public.Utils;
 
namespace Assets.Scripts.BuZhen
{
    public class FormationEvent
    {
        public static Int2Delegate OnSetForm;       //设置阵形回调
        public static Int2Delegate OnUpgradeForm;    //升级阵形回调
        public static IntDelegate OnActivateForm;   //激活阵形回调
        public static VoidDelegate OnFormationChanged;   //阵型修改回调
        public static LongDelegate OnMainHeroChanged;   //主将修改回调

        //两个参数
        public delegate void Int2Delegate(int i, int j);
    }
}
