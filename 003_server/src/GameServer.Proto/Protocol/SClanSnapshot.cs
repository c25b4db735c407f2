using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    //联盟战中阵营里的联盟
    [ProtoContract]
    public class SClanSnapshot
    {
        /// <summary>
        /// IDClan is the same kind of id as MsgClanSnapshot.ClanID, only under another name.
        /// </summary>
        [ProtoMember(1)]
        public long IDClan { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int Power { get; set; }
    }
}
