/*
 * Pairs a spawned UI tile with the Equipment it shows, so a clicked GameObject can be mapped back
 * to its item.
 */
using GameServer.Proto.Cfg.Equip;
using UnityEngine;

namespace Assets.Scripts.Equipment
{
    public class EquipSelectInfo
    {
        public EquipSelectInfo()
        {
        }
        
        public EquipSelectInfo(GameObject obj, Equipment equip)
        {
            Obj = obj;
            Equip = equip;
        }

        public GameObject Obj { get; set; }

        public Equipment Equip { get; set; }
    }
}
