/*
 * Combines one SFriend, an optional SChatData greeting and an agree flag as fields 1 to 3.
 */
using ProtoBuf;
using GameServer.Proto.Protocol.Chat;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SNewFriend
    {
        SFriend friend;
        SChatData greeting;
        bool isAgree;
        [ProtoMember(1, IsRequired = true)]
        public SFriend Friend
        {
            get { return this.friend; }
            set { this.friend = value; }
        }
        /// <summary>
        /// Here the greeting is field 2 and the flag field 3, the reverse of AgreeDetail, so the
        /// two messages are not wire-compatible.
        /// </summary>
        [ProtoMember(2)]
        public SChatData Greeting
        {
            get { return this.greeting; }
            set { this.greeting = value; }
        }
        [ProtoMember(3)]
        public bool IsAgree
        {
            get { return this.isAgree; }
            set { this.isAgree = value; }
        }
    }
}
