/*
 * Defines a protobuf-net pair: CGmCmd carries a command string as field 1, and SGmCmd returns a
 * bool result plus a byte array whose layout this contract does not fix.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class CGmCmd
    {
        string cmd;
        [ProtoMember(1)]
        public string Cmd
        {
            get { return this.cmd; }
            set { this.cmd = value; }
        }
    }
    #region 返回
    [ProtoContract]
    public class SGmCmd
    {
        bool result;
        byte[] data;
        [ProtoMember(1)]
        public bool Result
        {
            get { return this.result; }
            set { this.result = value; }
        }
        /// <summary>
        /// Sent as a protobuf bytes field; the receiver must know separately how to interpret its
        /// contents.
        /// </summary>
        [ProtoMember(2)]
        public byte[] Data
        {
            get { return this.data; }
            set { this.data = value; }
        }
    }
    #endregion
}
