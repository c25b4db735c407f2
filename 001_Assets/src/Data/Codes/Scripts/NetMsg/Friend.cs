/*
 * Declares the friend-system messages, each a MsgEx over a type from the Friends protocol
 * namespace, with its code set in the constructor. Each request pairs with a reply one code
 * higher, as CAddFriend 10960 with SAddFriend 10961, or CFriendGetJunLing 10979 with
 * SFriendGetJunLing 10980. The S types from 10969 to 10973, plus SAsyncRecvJunLing at 10976, have
 * no request declared beside them. All codes fall within 10960 to 10980.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Friend
{
    public class CAddFriend : MsgEx<GameServer.Proto.Protocol.Friends.CAddFriend> { public CAddFriend() { _type = 10960; } }
    public class CAgreeFriend : MsgEx<GameServer.Proto.Protocol.Friends.CAgreeFriend> { public CAgreeFriend() { _type = 10962; } }
    public class CCanChallenge : MsgEx<GameServer.Proto.Protocol.Friends.CCanChallenge> { public CCanChallenge() { _type = 10977; } }
    public class CDelFriend : MsgEx<GameServer.Proto.Protocol.Friends.CDelFriend> { public CDelFriend() { _type = 10964; } }
    public class CFriendGetJunLing : MsgEx<GameServer.Proto.Protocol.Friends.CFriendGetJunLing> { public CFriendGetJunLing() { _type = 10979; } }
    public class SFriendGetJunLing : MsgEx<GameServer.Proto.Protocol.Friends.SFriendGetJunLing> { public SFriendGetJunLing() { _type = 10980; } }
    /// <summary>
    /// CSearchFriend at 10967 pairs with SSearchFriend at 10968 further down, so the order of
    /// declarations here does not follow the order of codes.
    /// </summary>
    public class CSearchFriend : MsgEx<GameServer.Proto.Protocol.Friends.CSearchFriend> { public CSearchFriend() { _type = 10967; } }
    public class CSendJunLing : MsgEx<GameServer.Proto.Protocol.Friends.CSendJunLing> { public CSendJunLing() { _type = 10974; } }
    public class SAddFriend : MsgEx<GameServer.Proto.Protocol.Friends.SAddFriend> { public SAddFriend() { _type = 10961; } }
    public class SAgreeFriend : MsgEx<GameServer.Proto.Protocol.Friends.SAgreeFriend> { public SAgreeFriend() { _type = 10963; } }
    /// <summary>
    /// Codes 10969 to 10973 form an unbroken run of S-only types: all friends info, ask, status
    /// change, remove and new friend, in that order.
    /// </summary>
    public class SAllFriendsInfo : MsgEx<GameServer.Proto.Protocol.Friends.SAllFriendsInfo> { public SAllFriendsInfo() { _type = 10969; } }
    public class SAsyncRecvJunLing : MsgEx<GameServer.Proto.Protocol.Friends.SAsyncRecvJunLing> { public SAsyncRecvJunLing() { _type = 10976; } }
    public class SCanChallenge : MsgEx<GameServer.Proto.Protocol.Friends.SCanChallenge> { public SCanChallenge() { _type = 10978; } }
    public class SDelFriend : MsgEx<GameServer.Proto.Protocol.Friends.SDelFriend> { public SDelFriend() { _type = 10965; } }
    public class SFriendAsk : MsgEx<GameServer.Proto.Protocol.Friends.SFriendAsk> { public SFriendAsk() { _type = 10970; } }
    public class SFriendStatusChange : MsgEx<GameServer.Proto.Protocol.Friends.SFriendStatusChange> { public SFriendStatusChange() { _type = 10971; } }
    public class SNewFriend : MsgEx<GameServer.Proto.Protocol.Friends.SNewFriend> { public SNewFriend() { _type = 10973; } }
    public class SRemoveFriends : MsgEx<GameServer.Proto.Protocol.Friends.SRemoveFriends> { public SRemoveFriends() { _type = 10972; } }
    public class SSearchFriend : MsgEx<GameServer.Proto.Protocol.Friends.SSearchFriend> { public SSearchFriend() { _type = 10968; } }
    public class SSendJunLing : MsgEx<GameServer.Proto.Protocol.Friends.SSendJunLing> { public SSendJunLing() { _type = 10975; } }
}
