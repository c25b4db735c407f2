/*
 * Binds Protocol.SClanSkillUpLevel to MsgEx with _type 11812, one above the request.
 */
namespace Assets.Scripts.NetMsg
{
    public class SClanSkillUpLevel : MsgEx<GameServer.Proto.Protocol.SClanSkillUpLevel>
    {
        public SClanSkillUpLevel()
        {
            _type = 11812;
        }
    }
}
