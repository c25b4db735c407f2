using GameServer.Proto.Commom;

namespace Assets.Scripts.Role
{
    /// <summary>
    /// 商城商品的支付方式，与 ShopDetailsCfg.costType (货币类型) 比较
    /// </summary>
    public enum EBuyType
    {
        //购买元宝：人民币充值(未开放时提示)
        BY_YUAN_BAO = RolePropertysType.Rmb,
    }
}
