/*
 * Equipment slot kinds. The using brings in EnumOrder, whose argument here matches each slot's own
 * value, 1 to 6.
 */
using GameServer.Proto.Public;

namespace GameServer.Proto.Commom
{
    public enum EnumItemType
    {
        /// <summary>
        /// Default is 0 and has no EnumOrder, and names such as ET_Item_All alias it.
        /// </summary>
        Default,

        [EnumOrder(1)]
        Weapon = 1,

        [EnumOrder(2)]
        Clothes = 2,
        
        [EnumOrder(3)]
        Rune = 3,
        
        [EnumOrder(4)]
        ArmyFlag = 4,

        [EnumOrder(5)]
        Books = 5,

        [EnumOrder(6)]
        Horse = 6,

        //其他版本的名字 (0 = 全部装备; 武器/盔甲/兵符三个装备位)
        kNone = Default, Equipment = Default, ET_Item_All = Default, EIT_EQUIP = Default,
        /// <summary>
        /// Each row maps alternative slot names onto one value.
        /// </summary>
        kWQ = Weapon, EnumItemType_Weapon = Weapon, weapon = Weapon,
        kKJ = Clothes, Armour = Clothes, EnumItemType_Defense = Clothes, amour = Clothes,
        kBF = Rune, Decoration = Rune, EnumItemType_Decoration = Rune, WingSet = Rune,
        kQJ = ArmyFlag, kSJ = Books, ZQ = Horse, horse = Horse,
    }
}
