/*
 * Maps int keys to bool flags, encoded by protobuf-net as repeated key/value entries under field
 * 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol.Guide
{
    [ProtoContract]
    public class SAllGuides
    {
        Dictionary<int, bool> infos;
        /// <summary>
        /// protobuf-net runs this constructor before reading, so an absent or empty map decodes as
        /// an empty dictionary rather than null.
        /// </summary>
        public SAllGuides()
        {
            this.Infos = new Dictionary<int, bool>();
        }
        [ProtoMember(1)]
        public Dictionary<int, bool> Infos
        {
            get { return this.infos; }
            set { this.infos = value; }
        }     
    }
}
