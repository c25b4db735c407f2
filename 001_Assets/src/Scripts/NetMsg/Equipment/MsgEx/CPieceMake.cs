/*
 * Binds Protocol.CPieceMake to MsgEx, setting _type to 11105 in its constructor.
 */
namespace Assets.Scripts.NetMsg.Equipment
{
    public class CPieceMake : MsgEx<GameServer.Proto.Protocol.CPieceMake>
    {
        public CPieceMake()
        {
            _type = 11105;
        }
    }
}
