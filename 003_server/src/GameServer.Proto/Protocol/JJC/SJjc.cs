/*
 * Declares SJjcPurchaseChances, a protobuf-net contract whose only payload is a bool Result at
 * field 1. It is also marked [Serializable] for .NET serialization.
 */
#pragma warning disable 1591, 0612, 3021

namespace GameServer.Proto.Protocol.JJC
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SJjcPurchaseChances")]
    public class SJjcPurchaseChances
    {
        public SJjcPurchaseChances() {}
        
        private bool _Result;
        /// <summary>
        /// Optional, so a message without field 1 reads back as false.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Result
        {
          get { return _Result; }
          set { _Result = value; }
        }
    }
    
}

#pragma warning restore 1591, 0612, 3021
