/*
 * Protobuf-net message StageInfoes pairing the StageId and ChapteId integers as fields 1 and 2.
 */
using ProtoBuf;
using GameServer.Proto.Commom;
using System.Xml.Serialization;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
	public class StageInfoes
	{
		
		[ProtoMember(1)] public int StageId {
            get;
            set; }
		
		[ProtoMember(2)] public int ChapteId {
            get;
            set; }

	}}
