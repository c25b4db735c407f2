/*
 * Wraps one Troop as nested message field 1; a null Troop is not written and decodes as null.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class STroopChange
    {
        Troop troop;
        [ProtoMember(1)]
        public Troop Troop
        {
            get { return this.troop; }
            set { this.troop = value; }
        }
    }
}
