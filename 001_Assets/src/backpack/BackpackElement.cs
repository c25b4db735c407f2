/*
 * Ties one backpack slot object to its item data. Setting ElementItem stores the item and writes
 * its count into NumberLabel, and UpdateElementData re-reads the item from BackpackMgr by CfgId.
 * On destroy, the slot asks BackpackMaterialPanel to unsubscribe it.
 */
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Equipment;

namespace Assets.Scripts.Backpack
{
    /// <summary>
    /// 这个类是用来挂在物品上的，辅助BackpackMaterialPanel这个类的
    /// </summary>
    public class BackpackElement : MonoBehaviour
    {
        #region private Fields ---------------------
        private ItemBase _elementItem;
        #endregion
        /// <summary>
        /// 显示物品个数的Label
        /// </summary>
        public UILabel NumberLabel;

        void OnDestroy()
        {
            var bmp = ViewManager.Ins.GetView<BackpackMaterialPanel>();
            if (bmp == null)
                return;
            bmp.RemoveMaterialElementDelegate(this.gameObject);
        }

        /// <summary>
        /// 物品项数据
        /// </summary>
        public ItemBase ElementItem
        {
            get { return _elementItem; }
            set
            {
                _elementItem = value;
                if (NumberLabel != null)
                {
                    // Reads Count, so the value assigned must be non-null whenever NumberLabel is
                    // set.
                    NumberLabel.text = _elementItem.Count.ToString();
                }
            }
        }

        /// <summary>
        /// 更新物品数据
        /// </summary>
        public void UpdateElementData()
        {
            // 如果被使用使得个数减少小于0，则数据需要更新
            if (ElementItem != null && BackpackMgr.Instance.Items.ContainsKey(ElementItem.CfgId))
            {
                // Assigning through the property rather than the field refreshes the label; an
                // item no longer in Items keeps its old data.
                ElementItem = BackpackMgr.Instance.Items[ElementItem.CfgId];
            }
        }
    }
}
