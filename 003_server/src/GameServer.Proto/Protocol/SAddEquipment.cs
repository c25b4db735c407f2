/*
 * Declares SAddEquipment, a protobuf-net contract that carries a list of SItem entries as field 1.
 * It is also marked [Serializable] for .NET serialization.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol
{
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"SAddEquipment")]
    public class SAddEquipment
    {
        public SAddEquipment()
        {
        }

        /// <summary>
        /// Starts null, so the list must be assigned before anything is added to it.
        /// </summary>
        private global::System.Collections.Generic.List<SItem> _Items = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name = @"Items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<SItem> Items
        {
            get { return _Items; }
            set { _Items = value; }
        }

    }
}

#pragma warning restore 1591, 0612, 3021
