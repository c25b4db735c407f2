using ProtoBuf;

namespace GameServer.Proto.Protocol.Activities
{
    public enum ActivationCodeError
    {
        /// <summary>
        /// 正常错误处理表示不存在
        /// </summary>
        ActivationCodeNormal,     
 
        /// <summary>
        /// 激活码错误
        /// </summary>
        ActivationCodeError,     

        /// <summary>
        /// 超过使用期限
        /// </summary>
        ActivationCodeInvalid,     

        /// <summary>
        /// 该激活码已经使用
        /// </summary>
        ActivationCodeUsed,       

        /// <summary>
        /// 兑换此礼包的物品只能兑换一次，这类型激活码用户类型与过期时间均无效
        /// </summary>
        ActivationCodeOnlyGetOnce 
    }
}
