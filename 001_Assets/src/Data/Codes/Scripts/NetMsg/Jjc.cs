/*
 * Declares the JJC messages, each wrapping a type from the JJC protocol namespace. Every request
 * has a reply one code higher. Info, base, logs, opponents and ranking fill the unbroken run from
 * 10132 to 10141. Opponent intro and purchase chances sit at 10148 to 10151, and the HuiZhang
 * purchase pair lies apart at 11103/11104.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.JJc
{
    /// <summary>
    /// Although this pair is listed first, its code 11103 lies outside the other JJC codes, close
    /// to SPieceMake's 11106 among the equipment messages.
    /// </summary>
    public class CHuiZhangPurchase : MsgEx<GameServer.Proto.Protocol.JJC.CHuiZhangPurchase> { public CHuiZhangPurchase() { _type = 11103; } }
    public class CJjcInfo : MsgEx<GameServer.Proto.Protocol.JJC.CJjcInfo> { public CJjcInfo() { _type = 10132; } }
    public class CJjcInfoBase : MsgEx<GameServer.Proto.Protocol.JJC.CJjcInfoBase> { public CJjcInfoBase() { _type = 10134; } }
    public class CJjcInfoLogs : MsgEx<GameServer.Proto.Protocol.JJC.CJjcInfoLogs> { public CJjcInfoLogs() { _type = 10136; } }
    public class CJjcInfoOpponents : MsgEx<GameServer.Proto.Protocol.JJC.CJjcInfoOpponents> { public CJjcInfoOpponents() { _type = 10138; } }
    public class CJjcOpponentIntro : MsgEx<GameServer.Proto.Protocol.JJC.CJjcOpponentIntro> { public CJjcOpponentIntro() { _type = 10148; } }
    public class CJjcPurchaseChances : MsgEx<GameServer.Proto.Protocol.JJC.CJjcPurchaseChances> { public CJjcPurchaseChances() { _type = 10150; } }
    /// <summary>
    /// CRanking 10140 and SRanking 10141 close the unbroken block that starts with CJjcInfo at
    /// 10132.
    /// </summary>
    public class CRanking : MsgEx<GameServer.Proto.Protocol.JJC.CRanking> { public CRanking() { _type = 10140; } }
    public class SHuiZhangPurchase : MsgEx<GameServer.Proto.Protocol.JJC.SHuiZhangPurchase> { public SHuiZhangPurchase() { _type = 11104; } }
    public class SJjcInfo : MsgEx<GameServer.Proto.Protocol.JJC.SJjcInfo> { public SJjcInfo() { _type = 10133; } }
    public class SJjcInfoBase : MsgEx<GameServer.Proto.Protocol.JJC.SJjcInfoBase> { public SJjcInfoBase() { _type = 10135; } }
    public class SJjcInfoLogs : MsgEx<GameServer.Proto.Protocol.JJC.SJjcInfoLogs> { public SJjcInfoLogs() { _type = 10137; } }
    public class SJjcInfoOpponents : MsgEx<GameServer.Proto.Protocol.JJC.SJjcInfoOpponents> { public SJjcInfoOpponents() { _type = 10139; } }
    public class SJjcOpponentIntro : MsgEx<GameServer.Proto.Protocol.JJC.SJjcOpponentIntro> { public SJjcOpponentIntro() { _type = 10149; } }
    public class SJjcPurchaseChances : MsgEx<GameServer.Proto.Protocol.JJC.SJjcPurchaseChances> { public SJjcPurchaseChances() { _type = 10151; } }
    public class SRanking : MsgEx<GameServer.Proto.Protocol.JJC.SRanking> { public SRanking() { _type = 10141; } }
}
