/*
 * Declares SResets, a protobuf-net contract that maps each ResetType to a bool. protobuf-net sends
 * the map as repeated key/value entries under field 1.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol.Resets
{
    [global::ProtoBuf.ProtoContract(Name = @"SResets")]
    public class SResets
    {
        public SResets()
        {
        }

        /// <summary>
        /// There is no initializer, so Results stays null until it is assigned or until a message
        /// with at least one entry is read.
        /// </summary>
        private global::System.Collections.Generic.Dictionary<GameServer.Proto.Commom.ResetType, bool> _Results;

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Results", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.Dictionary<GameServer.Proto.Commom.ResetType, bool> Results
        {
            get { return _Results; }
            set { _Results = value; }
        }
    }
}
