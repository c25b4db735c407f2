/*
 * Builds the display text of an equipment's first property, such as its description followed by
 * "+80". It then appends a bonus equal to the amount times ExtraAttributePercent, rounded. The
 * bonus gets the first color tag when a formation troop holds this item and that troop's hero
 * group is the privilege hero group, and the second tag otherwise. The bonus is left out when it
 * rounds to 0.
 */
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using UnityEngine;

namespace Assets.Scripts.Equipment
{
    public static class EquipmentExtensions
    {
        public static string GetPropertyVal(this Equipment obj)
        {
            var prt = obj.ItemProperties[0];
            var proType = prt.Type.GetDesc();
            var val = prt.Amount;
            var addVal = 0;
            
            var percnet = obj.EquipmentCfg.ExtraAttributePercent;
            var val2 = Mathf.RoundToInt((float)(val*percnet));
            
            var ef = Singleton<Assets.Scripts.BuZhen.FormationMgr>.Instance.Formation.Troops.Exists(s => s.ItemIds != null && s.ItemIds.Contains(obj.Id) && obj.EquipmentCfg.PrivilegeHeroGroupId == Singleton<HeroMgr>.Instance.GetHero(s.HeroId).Cfg.GroupId);
            var txt = string.Format("{0}+{1}", proType, val);
            var addTxt = string.Format("[61E40A](+{0})[-]", addVal);
            var addTxt2 = string.Format("[FF0000](+{0})[-]", val2);
            var addTxt3 = string.Format("[A9A9A9](+{0})[-]", val2);
            var andTxt4 = ef ?  addTxt2 : addTxt3;
            txt = addVal == 0 ? txt : txt + addTxt;
            return val2 == 0 ? txt : txt + andTxt4;
        }
    }
}
