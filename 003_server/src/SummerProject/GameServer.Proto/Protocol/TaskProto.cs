/*
 * Protobuf messages nesting int-keyed dictionaries: STaskGetList maps to MsgTTaskMgr entries, each
 * holding a long and its own map to MsgTTaskLink.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
	[ProtoContract]
	public class STaskGetList
	{
		[ProtoMember(1)]
		public System.Collections.Generic.Dictionary<int, MsgTTaskMgr> Items
		{
			get;
			set;
		}

		/// <summary>
		/// Starts Items empty, not null, so entries can be added immediately; MsgTTaskMgr does
		/// likewise.
		/// </summary>
		public STaskGetList()
		{
			Items = new System.Collections.Generic.Dictionary<int, MsgTTaskMgr>();
		}
	}

	[ProtoContract]
	public class MsgTTaskMgr
	{
		[ProtoMember(1)]
		public long CostRefreeshTime
		{
			get;
			set;
		}

		[ProtoMember(2)]
		public System.Collections.Generic.Dictionary<int, MsgTTaskLink> Items
		{
			get;
			set;
		}

		public MsgTTaskMgr()
		{
			Items = new System.Collections.Generic.Dictionary<int, MsgTTaskLink>();
		}
	}
}
