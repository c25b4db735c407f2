/*
 * Binds Protocol.SDungeonUpdatePlan to MsgEx, setting _type to 11611 in its constructor.
 */
namespace Assets.Scripts.NetMsg
{
    public class SDungeonUpdatePlan : MsgEx<GameServer.Proto.Protocol.SDungeonUpdatePlan>
    {
        public SDungeonUpdatePlan()
        {
            _type = 11611;
        }
    }
}
