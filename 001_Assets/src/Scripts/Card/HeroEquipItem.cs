/*
 * Shows one equipment slot of a hero on the formation screen. Init stores the hero id and slot
 * type, loads the worn item from FormationMgr into the base cell and hooks the click. A click
 * makes ShangZhenPanel select this slot, take the slot's current item and hide the hero's right
 * panel.
 */
using Assets.Scripts.BuZhen;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 上阵界面武将的一个装备栏：显示该武将在此栏位穿戴的装备
    /// </summary>
    public class HeroEquipItem : EquipCell
    {
        public long HeroId;
        public EnumItemType EquipType;
        public long ItemId;

        public void Init(long heroId, EnumItemType equipType)
        {
            HeroId = heroId;
            EquipType = equipType;
            var equip = FormationMgr.Instance.GetEquipmentByWuJiangId(heroId, equipType);
            // 0 marks an empty slot.
            ItemId = equip == null ? 0 : equip.Id;
            Init(false, equip);
            UIEventListener.Get(gameObject).onClick = OnClickSlot;
        }

        /// <summary> 点装备栏：选中此栏与其装备，右侧换成装备操作（换装 / 强化 / 重铸） </summary>
        void OnClickSlot(UnityEngine.GameObject go)
        {
            ShangZhenPanel panel = Assets.Scripts.UI.ViewManager.Ins.GetView<ShangZhenPanel>();
            panel.ChangeSelectHeroEquip(EquipType);
            panel.CurClickEquip = FormationMgr.Instance.GetEquipmentByWuJiangId(HeroId, EquipType);
            panel.SetHeroRightPanelVisible(false);
        }

        public void ResetItemId()
        {
            ItemId = 0;
        }
    }
}
