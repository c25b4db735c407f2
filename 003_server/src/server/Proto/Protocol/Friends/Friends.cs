using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    /// <summary>
    /// 好友领取体力或军令状态
    /// </summary>
    public enum EnumFriendGetState
    {
        /// <summary>
        /// 未收到
        /// </summary>
        eNoRecv,

        /// <summary>
        /// 收未领取
        /// </summary>
        eNoGet,

        /// <summary>
        /// 已领取
        /// </summary>
        eGet,

        //客户端用的名字
        StateCanGet = eNoGet, CanGet = eNoGet, StateGeted = eGet, HasGot = eGet
    }
}
