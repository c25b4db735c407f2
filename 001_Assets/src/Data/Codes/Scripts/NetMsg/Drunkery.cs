/*
 * Wrappers for the drunkery lottery and drunkery-data requests and replies, each C class followed
 * by its S class at the next _type value.
 */
namespace Assets.Scripts.NetMsg.drunkery
{
    public class CLotteryItems : MsgEx<GameServer.Proto.Protocol.Drunkery.CLotteryItems> { public CLotteryItems() { _type = 10290; } }
    public class SLotteryItems : MsgEx<GameServer.Proto.Protocol.Drunkery.SLotteryItems> { public SLotteryItems() { _type = 10291; } }
    public class CDrunkeryData : MsgEx<GameServer.Proto.Protocol.Drunkery.CDrunkeryData> { public CDrunkeryData() { _type = 10308; } }
    public class SDrunkeryData : MsgEx<GameServer.Proto.Protocol.Drunkery.SDrunkeryData> { public SDrunkeryData() { _type = 10309; } }
}
