using GameServer.Proto.Commom;

using Assets.Scripts.Equipment;



/// <summary>
/// 英雄装备信息类
/// </summary>
public class HeroEquipInfo
{
    public long HeroId;           //英雄id

    /// <summary>
    /// Slot type, used both to filter candidates and to find the worn item.
    /// </summary>
    public EnumItemType HeroEquipType;        //英雄装备类型

    public Equipment CurEquipInfo;           //英雄目前装备信息
}
