/*
 * Wraps the relation-data update message, fixing _type to 10041.
 */
namespace Assets.Scripts.NetMsg.Clan
{
    public class SUpdateRelationData : MsgEx<GameServer.Proto.Protocol.SUpdateRelationData> { public SUpdateRelationData() { _type = 10041; } }
}
