/*
 * Nests a list of AgreeDetail messages under field 1 of SAgreeFriend; each detail combines an
 * SFriend, an agree flag and an SChatData greeting as fields 1 to 3.
 */
using System.Collections.Generic;
using ProtoBuf;
using GameServer.Proto.Protocol.Chat;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SAgreeFriend
    {
        List<AgreeDetail> details;
        int noUse;
        /// <summary>
        /// No constructor creates this list, so after decoding it is null when the message held no
        /// details.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public List<AgreeDetail> Details
        {
            get { return this.details; }
            set { this.details = value; }
        }
        [ProtoMember(2)]
        public int NoUse
        {
            get { return this.noUse; }
            set { this.noUse = value; }
        }
    }
    [ProtoContract]
    public class AgreeDetail
    {
        SFriend friend;
        bool isAgree;
        SChatData greeting;
        [ProtoMember(1)]
        public SFriend Friend
        {
            get { return this.friend; }
            set { this.friend = value; }
        }
        /// <summary>
        /// Not required, so false is left off the wire and reads back as false.
        /// </summary>
        [ProtoMember(2)]
        public bool IsAgree
        {
            get { return this.isAgree; }
            set { this.isAgree = value; }
        }
        /// <summary>
        /// A null greeting writes nothing and decodes as null, so consumers must allow for a detail
        /// without one.
        /// </summary>
        [ProtoMember(3)]
        public SChatData Greeting
        {
            get { return this.greeting; }
            set { this.greeting = value; }
        }
    }
}
