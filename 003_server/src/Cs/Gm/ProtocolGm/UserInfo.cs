using ProtoBuf;

namespace GameServer.Proto.Protocol.GmBox
{
    /// <summary>
    /// GM工具查询到的玩家信息（客户端不读取任何字段）
    /// </summary>
    [ProtoContract]
    public class UserInfo
    {
    }
}
