namespace GameServer.Proto.Public
{
    public enum EnumShopType
    {
        eNull = 0,
        eCommon = 1,    //普通商店
        eHuiZhang = 2,  //徽章商店
        eClanShop = 3,  //工会商店
        eMunitions = 4, //军资(原名：黑市)商店
    }
}
