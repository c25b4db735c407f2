/*
 * Protobuf-net message carrying a battle type and a list of battle results. The constructor
 * presets the type to Stage and creates an empty list, so a new instance never holds a null list.
 */
using ProtoBuf;
using System.Collections.Generic;
using GameServer.Proto.Commom;
using System.Xml.Serialization;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
	public class SStageSweep
	{
		
		public SStageSweep(){
			this.BattleType = GameServer.Proto.Commom.EnumBattleType.Stage;
			this.BtResults = new List<SBtResult>();
		}
		
		[ProtoMember(1)] public GameServer.Proto.Commom.EnumBattleType BattleType {
            get;
            set; }
		
		[ProtoMember(2)] public List<SBtResult> BtResults {
            get;
            set; }

	}}
