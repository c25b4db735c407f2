/*
 * Returns one SFriend as nested message field 1.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SSearchFriend
    {
        SFriend friend;
        int noUse;
        /// <summary>
        /// A null Friend writes nothing, so the receiver sees null rather than an empty friend.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public SFriend Friend
        {
            get { return this.friend; }
            set { this.friend = value; }
        }
        [ProtoMember(2)]
        public int NoUse
        {
            get { return this.noUse; }
            set { this.noUse = value; }
        }
    }
}
