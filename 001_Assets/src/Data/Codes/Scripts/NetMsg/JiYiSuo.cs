/*
 * Declares the JiYiSuo messages as two request/reply pairs one code apart: CJiYiData 10400 with
 * SJiYiData 10401, and CJiYiUpgrade 10402 with SJiYiUpgrade 10403.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.JiYiSuo
{
    public class CJiYiData : MsgEx<GameServer.Proto.Protocol.JiYiSuo.CJiYiData> { public CJiYiData() { _type = 10400; } }
    public class CJiYiUpgrade : MsgEx<GameServer.Proto.Protocol.JiYiSuo.CJiYiUpgrade> { public CJiYiUpgrade() { _type = 10402; } }
    public class SJiYiData : MsgEx<GameServer.Proto.Protocol.JiYiSuo.SJiYiData> { public SJiYiData() { _type = 10401; } }
    public class SJiYiUpgrade : MsgEx<GameServer.Proto.Protocol.JiYiSuo.SJiYiUpgrade> { public SJiYiUpgrade() { _type = 10403; } }
}
