/*
 * Pairs an equipment item with the EquipInfoFrom value that records which panel it came from.
 */
using Assets;
using Assets.Scripts;
using Assets.Scripts.Audio;
using Assets.Scripts.Equipment;
using Assets.Scripts.NetMsg.drunkery;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using Assets.Scripts.Statistics;
using Assets.Scripts.UI;

class EquipInfoFromInfo
{
    public EquipInfoFrom WhichPanel;
    public Assets.Scripts.Equipment.Equipment EquipInfo;
}
