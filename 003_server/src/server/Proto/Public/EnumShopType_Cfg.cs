/*
 * Shop kinds 1 to 4 with many alias names. Most aliases, including kBlackMarket, read as 1,
 * eCommon.
 */
namespace GameServer.Proto.Public
{
    public enum EnumShopType
    {
        eNull = 0,
        eCommon = 1,    //普通商店
        eHuiZhang = 2,  //徽章商店
        eClanShop = 3,  //工会商店
        eMunitions = 4, //军资(原名：黑市)商店
        kBlackMarket = eCommon, EnumShopTypeStore = eCommon, ST_Top = eCommon, SHOP_COMMON = eCommon,
        ShopCommon = eCommon, shopCommon = eCommon, Gifts = eCommon,
        /// <summary>
        /// SHOP_JJC and kMartialArts read as 2, the badge shop.
        /// </summary>
        kMartialArts = eHuiZhang, EnumShopTypeMedal = eHuiZhang, ST_Medal = eHuiZhang, SHOP_JJC = eHuiZhang,
        EnumShop_Clan = eClanShop,
        /// <summary>
        /// The munitions names, such as kMiltaryExploit and ShopArms, read as 4.
        /// </summary>
        kMiltaryExploit = eMunitions, Munitions = eMunitions, ST_MILITARY = eMunitions, ShopArms = eMunitions,
        Common = eCommon, Gold = eCommon, ShopDiamond = eCommon, NormalGoodsBuy = eCommon, spdsTrade = eCommon, ESHOP_EXCHANGEABLE = eCommon,
    }
}
