/*
 * Binds Protocol.CClanSkillUpLevel to MsgEx with _type 11811; the reply uses 11812.
 */
namespace Assets.Scripts.NetMsg
{
    public class CClanSkillUpLevel : MsgEx<GameServer.Proto.Protocol.CClanSkillUpLevel>
    {
        public CClanSkillUpLevel()
        {
            _type = 11811;
        }
    }
}
