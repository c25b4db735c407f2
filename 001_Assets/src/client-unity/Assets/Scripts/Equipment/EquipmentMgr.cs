/*
 * Defines EquipmentDetail, which describes one equipment item as plain settable properties: count,
 * a 64-bit Id, an in-use flag, four level values, a config id and extra attribute values.
 */
using GameServer.Proto;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Equipment
{
    public class EquipmentDetail
    {
        public int Num
        {
            get;
            set;
        }      // 装备数量
        public UInt64 Id
        {
            get;
            set;
        }          //装备表的ID
        public bool IsUsing
        {
            get;
            set;
        }
        public int AdvanceLev
        {
            get;
            set;
        }       // 进阶等级
        public int SmeltLev
        {
            get;
            set;
        }       // 精炼等级
        public int StrengthenLev
        {
            get;
            set;
        }       // 强化等级
        public int AddStrengthenLev
        {
            get;
            set;
        }     // 追加强化等级
        public int CfgId
        {
            get;
            set;
        }          // 装备静态等级
        /// <summary>
        /// This stays null until it is assigned, because no constructor creates the list.
        /// </summary>
        public List<uint> ExtAttributeList
        {
            get;
            set;
        }    //附加属性 
    }

}
