/*
 * Wraps one SFriend as nested message field 1; when Friend is null nothing is written and the
 * receiver gets null.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SFriendStatusChange
    {
        SFriend friend;
        //好友的信息
        [ProtoMember(1)]
        public SFriend Friend
        {
            get { return this.friend; }
            set { this.friend = value; }
        }
    }
}
