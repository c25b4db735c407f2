/*
 * Shop kinds with fixed ids 1 to 3; None, value 0, is the default.
 */
namespace Assets.Scripts.Shop
{
    public enum ShopType
    {
        None = 0,
        YuanBao = 1,// 元宝商店
        JunLing = 2,// 军令商店
        LiangShi = 3,// 粮食商店
    }
}
