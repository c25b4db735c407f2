using GameServer.Proto.Public;

namespace GameServer.Proto.Commom
{
    public enum EnumItemType
    {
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
    }
}
