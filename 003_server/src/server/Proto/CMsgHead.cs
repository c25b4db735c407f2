/*
 * Protobuf message header carrying the message id, action id, session id and user id. Each
 * property maps one private field to a numbered wire field.
 */
using ProtoBuf;

namespace GameServer.Proto
{
	[global::ProtoBuf.ProtoContract()]
	public class CMsgHead
	{
		public CMsgHead() {}
		
		private int _MsgId;
		/// <summary>
		/// Tags 1 to 4 are the wire field numbers and must stay fixed. IsRequired has protobuf-net
		/// write each field even when it holds its default value.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true)]
		public int MsgId
		{
			get { return _MsgId; }
			set { _MsgId = value; }
		}

		private int _ActionId;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true)]
		public int ActionId
		{
			get { return _ActionId; }
			set { _ActionId = value; }
		}

		private string _SessionId;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true)]
		public string SessionId
		{
			get { return _SessionId; }
			set { _SessionId = value; }
		}

		private long _UserId;
		[global::ProtoBuf.ProtoMember(4, IsRequired = true)]
		public long UserId
		{
			get { return _UserId; }
			set { _UserId = value; }
		}
	}
}
