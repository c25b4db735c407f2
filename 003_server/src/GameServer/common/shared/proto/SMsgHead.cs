/*
 * protobuf-net header for server replies. It carries the message ID, action ID, error code, error
 * text and session string St as fields 1 to 5. Every field is marked required, so even zero values
 * are written.
 */
using ProtoBuf;

namespace GameServer.Proto
{
    //服务端响应消息
    [ProtoContract]
    public class SMsgHead
    {
        private int _MsgId;
        [ProtoMember(1, IsRequired = true, Name = @"MsgId", DataFormat = DataFormat.TwosComplement)]
        public int MsgId
        {
            get { return _MsgId; }
            set { _MsgId = value; }
        }

        private int _ActionId;
        /// <summary>
        /// Required like every header field, so an ActionId of 0 is still put on the wire.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"ActionId", DataFormat = DataFormat.TwosComplement)]
        public int ActionId
        {
            get { return _ActionId; }
            set { _ActionId = value; }
        }

        private int _ErrorCode;
        /// <summary>
        /// Because the field is required, an error code of 0 is still written.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"ErrorCode", DataFormat = DataFormat.TwosComplement)]
        public int ErrorCode
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }

        private string _ErrorInfo;
        [ProtoMember(4, IsRequired = true, Name = @"ErrorInfo", DataFormat = DataFormat.Default)]
        public string ErrorInfo
        {
            get { return _ErrorInfo; }
            set { _ErrorInfo = value; }
        }

        private string _st;
        /// <summary>
        /// 会话ID
        /// </summary>
        [ProtoMember(5, IsRequired = true, Name = @"St", DataFormat = DataFormat.Default)]
        public string St
        {
            get { return _st; }
            set { _st = value; }
        }
    }
}
