/*
 * Wrappers for backpack goods messages. The S-only classes for creating, recounting and removing
 * goods use 11401, 11403 and 11405, while sell and use each form a C/S pair with consecutive
 * values.
 */
namespace Assets.Scripts.NetMsg.Backpack
{
    public class SCreateGood : MsgEx<GameServer.Proto.Protocol.SCreateGood> { public SCreateGood() { _type = 11401; } }
    public class SUpdateGoodCount : MsgEx<GameServer.Proto.Protocol.SUpdateGoodCount> { public SUpdateGoodCount() { _type = 11403; } }
    public class SRemoveGood : MsgEx<GameServer.Proto.Protocol.SRemoveGood> { public SRemoveGood() { _type = 11405; } }
    public class CSellGood : MsgEx<GameServer.Proto.Protocol.CSellGood> { public CSellGood() { _type = 11406; } }
    public class SSellGood : MsgEx<GameServer.Proto.Protocol.SSellGood> { public SSellGood() { _type = 11407; } }
    public class CUseGood : MsgEx<GameServer.Proto.Protocol.CUseGood> { public CUseGood() { _type = 11408; } }
    public class SUseGood : MsgEx<GameServer.Proto.Protocol.SUseGood> { public SUseGood() { _type = 11409; } }
}
