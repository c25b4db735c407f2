/*
 * Wrappers for the factory messages: upgrade, hero placement, harvest, rob, sync, the
 * ten-successful-robs reward, robbee lookup, revenger info and buying rob times. Every message
 * here is a C/S pair, with the C class on an even value from 11300 and its S class one above it,
 * so the values run from 11300 to 11317 with no gaps. All generic arguments come from the Factory
 * protocol namespace.
 */
namespace Assets.Scripts.NetMsg.factory
{
    public class CFactoryUpgrade : MsgEx<GameServer.Proto.Protocol.Factory.CFactoryUpgrade> { public CFactoryUpgrade() { _type = 11300; } }
    public class SFactoryUpgrade : MsgEx<GameServer.Proto.Protocol.Factory.SFactoryUpgrade> { public SFactoryUpgrade() { _type = 11301; } }
    public class CFactoryPlaceHero : MsgEx<GameServer.Proto.Protocol.Factory.CFactoryPlaceHero> { public CFactoryPlaceHero() { _type = 11302; } }
    public class SFactoryPlaceHero : MsgEx<GameServer.Proto.Protocol.Factory.SFactoryPlaceHero> { public SFactoryPlaceHero() { _type = 11303; } }
    /// <summary>
    /// The wrapper is spelled CFactoryHavest while its generic argument is Factory.CFactoryHarvest,
    /// so each name has to be written exactly as it stands.
    /// </summary>
    public class CFactoryHavest : MsgEx<GameServer.Proto.Protocol.Factory.CFactoryHarvest> { public CFactoryHavest() { _type = 11304; } }
    /// <summary>
    /// Both the reply wrapper and its protocol type use the spelling SFactoryHavest.
    /// </summary>
    public class SFactoryHavest : MsgEx<GameServer.Proto.Protocol.Factory.SFactoryHavest> { public SFactoryHavest() { _type = 11305; } }
    public class CFactoryRob : MsgEx<GameServer.Proto.Protocol.Factory.CFactoryRob> { public CFactoryRob() { _type = 11306; } }
    public class SFactoryRob : MsgEx<GameServer.Proto.Protocol.Factory.SFactoryRob> { public SFactoryRob() { _type = 11307; } }
    public class CFactorySync : MsgEx<GameServer.Proto.Protocol.Factory.CFactorySync> { public CFactorySync() { _type = 11308; } }
    public class SFactorySync : MsgEx<GameServer.Proto.Protocol.Factory.SFactorySync> { public SFactorySync() { _type = 11309; } }
    public class CGetSuccessRobTenTimesReward : MsgEx<GameServer.Proto.Protocol.Factory.CGetSuccessRobTenTimesReward> { public CGetSuccessRobTenTimesReward() { _type = 11310; } }
    public class SGetSuccessRobTenTimesReward : MsgEx<GameServer.Proto.Protocol.Factory.SGetSuccessRobTenTimesReward> { public SGetSuccessRobTenTimesReward() { _type = 11311; } }
    public class CGetFactoryRobee : MsgEx<GameServer.Proto.Protocol.Factory.CGetFactoryRobee> { public CGetFactoryRobee() { _type = 11312; } }
    public class SGetFactoryRobee : MsgEx<GameServer.Proto.Protocol.Factory.SGetFactoryRobee> { public SGetFactoryRobee() { _type = 11313; } }
    public class CGetRevengerInfo : MsgEx<GameServer.Proto.Protocol.Factory.CGetRevengerInfo> { public CGetRevengerInfo() { _type = 11314; } }
    public class SGetRevengerInfo : MsgEx<GameServer.Proto.Protocol.Factory.SGetRevengerInfo> { public SGetRevengerInfo() { _type = 11315; } }
    public class CBuyRobTimes : MsgEx<GameServer.Proto.Protocol.Factory.CBuyRobTimes> { public CBuyRobTimes() { _type = 11316; } }
    public class SBuyRobTimes : MsgEx<GameServer.Proto.Protocol.Factory.SBuyRobTimes> { public SBuyRobTimes() { _type = 11317; } }
}
