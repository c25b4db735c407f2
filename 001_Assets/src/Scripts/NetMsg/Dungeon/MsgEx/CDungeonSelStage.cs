/*
 * Binds Protocol.CDungeonSelStage to MsgEx with _type 11602; SDungeonSelStage uses 11603.
 */
namespace Assets.Scripts.NetMsg
{
    public class CDungeonSelStage : MsgEx<GameServer.Proto.Protocol.CDungeonSelStage>
    {
        public CDungeonSelStage()
        {
            _type = 11602;
        }
    }
}
