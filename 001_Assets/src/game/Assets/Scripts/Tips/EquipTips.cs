/*
 * Carries an equipment entry and the clicked transform for an equipment tip.
 */
using Assets.Scripts.Equipment;

namespace Assets.Scripts.Tips
{
    public class EquipTipsInfo
    {
        public Assets.Scripts.Equipment.Equipment EuipInfo = null;
        public UnityEngine.Transform ClickedTrans = null;
    }
}
