/*
 * Binds Protocol.CDungeonCancel to MsgEx with _type 11608; SDungeonCancel uses 11609.
 */
namespace Assets.Scripts.NetMsg
{
    public class CDungeonCancel : MsgEx<GameServer.Proto.Protocol.CDungeonCancel>
    {
        public CDungeonCancel()
        {
            _type = 11608;
        }
    }
}
