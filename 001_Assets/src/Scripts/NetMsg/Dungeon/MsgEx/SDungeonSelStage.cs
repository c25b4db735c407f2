/*
 * Binds Protocol.SDungeonSelStage to MsgEx with _type 11603, one above CDungeonSelStage.
 */
namespace Assets.Scripts.NetMsg
{
    public class SDungeonSelStage : MsgEx<GameServer.Proto.Protocol.SDungeonSelStage>
    {
        public SDungeonSelStage()
        {
            _type = 11603;
        }
    }
}
