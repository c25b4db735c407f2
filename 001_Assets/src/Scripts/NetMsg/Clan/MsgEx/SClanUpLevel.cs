/*
 * Binds Protocol.SClanUpLevel to MsgEx with _type 11810, one above CClanUpLevel.
 */
namespace Assets.Scripts.NetMsg
{
    public class SClanUpLevel : MsgEx<GameServer.Proto.Protocol.SClanUpLevel>
    {
        public SClanUpLevel()
        {
            _type = 11810;
        }
    }
}
