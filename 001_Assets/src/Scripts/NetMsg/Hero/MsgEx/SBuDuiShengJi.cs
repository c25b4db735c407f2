/*
 * Binds Protocol.SBuDuiShengJi to MsgEx with _type 10261, one above the CBuDuiShengJi request.
 */
namespace Assets.Scripts.NetMsg.Hero
{
    /// <summary>
    /// 部队升级返回消息
    /// </summary>
    public class SBuDuiShengJi : MsgEx<GameServer.Proto.Protocol.SBuDuiShengJi>
    {
        public SBuDuiShengJi()
        {
            _type = 10261;
        }
    }
}
