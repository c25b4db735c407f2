/*
 * Binds the SResets protocol message to client message type 20013.
 */
using GameServer.Proto;

namespace Assets.Scripts.NetMsg
{
    /// <summary> 每日重置推送（RoleMgr.OnSResetsRecv） </summary>
    public class SResets : MsgEx<GameServer.Proto.Protocol.Resets.SResets>
    {
        public SResets()
        {
            _type = 20013;
        }
    }
}
