/*
 * Declares the guide messages: CGuideComplete 10070 is answered by SGuideComplete 10071, and
 * SAllGuides at 10072 has no request of its own.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Guide
{
	public class CGuideComplete : MsgEx<GameServer.Proto.Protocol.Guide.CGuideComplete> { public CGuideComplete() { _type = 10070; } }
	public class SAllGuides : MsgEx<GameServer.Proto.Protocol.Guide.SAllGuides> { public SAllGuides() { _type = 10072; } }
	public class SGuideComplete : MsgEx<GameServer.Proto.Protocol.Guide.SGuideComplete> { public SGuideComplete() { _type = 10071; } }
}
