/*
 * Protobuf contract with two integer lists as fields 1 and 2; no constructor initializes them, so
 * both start null.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
	[ProtoContract]
	public class SvDaysRewardsInfo
	{
		[ProtoMember(1)]
		public System.Collections.Generic.List<int> PickedList
		{
			get;
			set;
		}

		[ProtoMember(2)]
		public System.Collections.Generic.List<int> CanPickList
		{
			get;
			set;
		}
	}
}
