/*
 * Protobuf-net message carrying one integer points change, written as field 1.
 */
using ProtoBuf;
using GameServer.Proto.Commom;
using System.Xml.Serialization;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
	public class JjcInfo
	{
		
		[ProtoMember(1)] public int JjcPointsChange {
            get;
            set; }

	}}
