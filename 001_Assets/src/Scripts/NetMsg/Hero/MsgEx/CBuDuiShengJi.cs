/*
 * Binds Protocol.CBuDuiShengJi to MsgEx with _type 10260; the SBuDuiShengJi reply uses 10261.
 */
namespace Assets.Scripts.NetMsg.Hero
{
    /// <summary>
    /// 部队升级请求消息
    /// </summary>
    public class CBuDuiShengJi : MsgEx<GameServer.Proto.Protocol.CBuDuiShengJi>
    {
        public CBuDuiShengJi()
        {
            _type = 10260;
        }
    }
}
