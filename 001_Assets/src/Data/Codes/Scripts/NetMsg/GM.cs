/*
 * Declares GM messages in the 20000 range, with each reply one code above its request: CGmReward
 * 20002/20003, CGmGongGao 20008/20009 and CGmCmd 20011/20012.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.GM
{
    /// <summary>
    /// Unlike the other two pairs, the Cmd types come from the root Protocol namespace, not GmBox.
    /// </summary>
    public class CGmCmd : MsgEx<GameServer.Proto.Protocol.CGmCmd> { public CGmCmd() { _type = 20011; } }
    public class CGmGongGao : MsgEx<GameServer.Proto.Protocol.GmBox.CGmGongGao> { public CGmGongGao() { _type = 20008; } }
    public class CGmReward : MsgEx<GameServer.Proto.Protocol.GmBox.CGmReward> { public CGmReward() { _type = 20002; } }
    public class SGmCmd : MsgEx<GameServer.Proto.Protocol.SGmCmd> { public SGmCmd() { _type = 20012; } }
    public class SGmGongGao : MsgEx<GameServer.Proto.Protocol.GmBox.SGmGongGao> { public SGmGongGao() { _type = 20009; } }
    public class SGmReward : MsgEx<GameServer.Proto.Protocol.GmBox.SGmReward> { public SGmReward() { _type = 20003; } }
}
