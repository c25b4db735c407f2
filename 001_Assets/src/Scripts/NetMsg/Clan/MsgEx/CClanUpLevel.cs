/*
 * Binds Protocol.CClanUpLevel to MsgEx with _type 11809; SClanUpLevel uses 11810.
 */
namespace Assets.Scripts.NetMsg
{
    public class CClanUpLevel : MsgEx<GameServer.Proto.Protocol.CClanUpLevel>
    {
        public CClanUpLevel()
        {
            _type = 11809;
        }
    }
}
