/*
 * Lists ids as repeated int64 field 1, each written with its own tag since IsPacked is not set.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class SRemoveFriends
    {
        List<long> ids;
        /// <summary>
        /// Decodes as null when no ids arrive.
        /// </summary>
        [ProtoMember(1,IsRequired=true)]
        public List<long> Ids
        {
            get { return this.ids; }
            set { this.ids = value; }
        }
    }
}
