/*
 * Wraps a list of AgreeInfo entries as repeated protobuf field 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Friends
{
    [ProtoContract]
    public class CAgreeFriend
    {
        List<AgreeInfo> infos;
        //好友的信息
        [ProtoMember(1, IsRequired = true)]
        public List<AgreeInfo> Infos
        {
            get { return this.infos; }
            set { this.infos = value; }
        }
    }
}
