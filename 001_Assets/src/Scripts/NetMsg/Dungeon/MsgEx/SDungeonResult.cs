/*
 * Binds Protocol.SDungeonResult to MsgEx, setting _type to 11607 in its constructor.
 */
namespace Assets.Scripts.NetMsg
{
    public class SDungeonResult : MsgEx<GameServer.Proto.Protocol.SDungeonResult>
    {
        public SDungeonResult()
        {
            _type = 11607;
        }

    }
}
