/*
 * Carries a capacity number as field 1 and the full friend list as repeated field 2.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SAllFriendsInfo
    {
        int maxFriends;
        List<SFriend> friends;
        /// <summary>
        /// Zero is omitted on the wire and read back as zero, so a sender that never sets it
        /// reports a limit of 0.
        /// </summary>
        [ProtoMember(1)]
        public int MaxFriends
        {
            get { return this.maxFriends; }
            set { this.maxFriends = value; }
        }
        /// <summary>
        /// Decodes as null rather than empty when no friends are sent.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public List<SFriend> Friends
        {
            get { return this.friends; }
            set { this.friends = value; }
        }
    }
}
