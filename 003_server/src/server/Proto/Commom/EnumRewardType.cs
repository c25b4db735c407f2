/*
 * Reward kinds run from None 0 up to RoleExp 9. They are followed by alias rows and four later
 * kinds numbered from 10.
 */
namespace GameServer.Proto.Commom
{
	public enum EnumRewardType
	{
        None,

		/// <summary>
		/// 货币
		/// </summary>
		HuoBi,

		/// <summary>
		/// 卡牌
		/// </summary>
		Card,

		/// <summary>
		/// 装备
		/// </summary>
		Equipment,

        /// <summary>
        /// 装备碎片
        /// </summary>
        EquipPiece,

        /// <summary>
		/// 头像
		/// </summary>
		Avatar,

		/// <summary>
		/// 英雄碎片
		/// </summary>
		HeroDna,

		/// <summary>
		/// 物品
		/// </summary>
		Goods,

        /// <summary>
        /// 其他
        /// </summary>
        Other,

        /// <summary>
        /// 奖励角色经验
        /// </summary>
        RoleExp,

        //其他版本的名字 (商店、扫荡、战役、任务)
        Hero = Card, RT_Hero = Card, Role = Card, ENUM_Card = Card,
        /// <summary>
        /// The hero fragment names read as 6, and RT_Fashion also lands here.
        /// </summary>
        HeroRecover = HeroDna, RT_Fashion = HeroDna, Piece = HeroDna, ENUM_CardDebris = HeroDna,
        /// <summary>
        /// ENUM_Exp reads as 3, Equipment, not RoleExp.
        /// </summary>
        Equip = Equipment, RT_Weapon = Equipment, equipment = Equipment, ENUM_Exp = Equipment,
        EquipRecover = EquipPiece, RT_Prop = EquipPiece, materieral = EquipPiece, Item = EquipPiece,
        EquipUpgradeItem = Goods, ENUM_Package = Goods,
        /// <summary>
        /// ENUM_Gold reads as 4, EquipPiece, and ENUM_Prestige reads as 5, Avatar.
        /// </summary>
        ENUM_Silver = HuoBi, ENUM_Gold = EquipPiece, ENUM_Prestige = Avatar, ENUM_Phy_robot = Other,
        ENUMREWARDTYPE_NONE = None, ENUMREWARDTYPE_HUOYUE = Other,
        kNull = None, kCurrency = HuoBi, kHero = Card, kEquip = Equipment, kEquipPiece = EquipPiece, kAvatar = Avatar,
        kHeroDNA = HeroDna, kProp = Goods, kExp = RoleExp,
        RewardType_Invalid = None, RewardType_Condition = Other, RewardType_Currency = HuoBi, RewardType_Army = Card,
        RewardType_Equipment = Equipment, RewardType_Synthetic = EquipPiece, RewardType_HeadIcon = Avatar,
        RewardType_HeroDNA = HeroDna, RewardType_Goods = Goods,
        EnumRewardItem = HuoBi, EnumRewardHero = Card, EnumRewardEquip = Equipment, EnumRewardshipsCount = EquipPiece, ExchangeItem = HeroDna,
        RewardHero = Card, RewardCard = HeroDna, RewardTypeHero = Card, RewardTypeGoods = Goods,
        CARD = Card, PIECE = EquipPiece, EQUIP = Equipment, PROPERTY = HuoBi,
        /// <summary>
        /// COIN reads as 1, HuoBi, while the Coin member below is its own value, 13. GOOD reads as
        /// 6.
        /// </summary>
        HERO = Card, GOOD = HeroDna, FRAG = EquipPiece, TOOL = Goods, COIN = HuoBi,
        RWTGoods = Goods, RWTEquip = Equipment, RWTEquipFrag = EquipPiece, ET_RType_Debirs = EquipPiece,
        Money = HuoBi, GameMoney = HuoBi, Crrenty = HuoBi,

        //漫画图片
        kManhuaPic = RoleExp + 1,
        //圣魂石
        ShengHunShi,
        //符文
        Rune,
        //金币(聊天广播)
        Coin,
        /// <summary>
        /// STONE is 11: kManhuaPic is set to RoleExp + 1 = 10, and ShengHunShi, Rune and Coin
        /// follow as 11, 12 and 13. If kManhuaPic were left implicit, it would take the last alias
        /// value plus one (Crrenty = 1, giving 2), the same value as Card.
        /// </summary>
        STONE = ShengHunShi,
    }
}
