/*
 * Binds formation and hero-placement payloads to MsgEx with fixed _type codes, pairing CSetHero
 * with SSetHero as 10370 and 10371. SFormation is the only class here that changes decoding. After
 * the base class fills Data, it replaces a null troop list with an empty one.
 */
using System.Collections.Generic;
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Formation
{
    public class CChangePosition : MsgEx<GameServer.Proto.Protocol.CChangePosition> { public CChangePosition() { _type = 10174; } }
    public class CSetHero : MsgEx<GameServer.Proto.Protocol.CSetHero> { public CSetHero() { _type = 10370; } }
    public class SFormation : MsgEx<GameServer.Proto.Protocol.SFormation> 
	{ 
		public SFormation() 
		{ 
			_type = 10210; 
		}

        public override Octets unmarshal(Octets oc)
        {
            base.unmarshal(oc);

            // Troops can still be null after base decoding. Swapping in an empty list lets code
            // that reads the decoded formation iterate or count troops without a null check.
            GameServer.Proto.Protocol.SFormation m = Data;
            if (m.Formation.Troops == null)
            {
                m.Formation.Troops = new List<GameServer.Proto.Protocol.Troop>();
            }

            return oc;
        }
	}
    public class SFormationExtraChange : MsgEx<GameServer.Proto.Protocol.SFormationExtraChange> { public SFormationExtraChange() { _type = 10211; } }
    public class SSetHero : MsgEx<GameServer.Proto.Protocol.SSetHero> { public SSetHero() { _type = 10371; } }
    public class STroopChange : MsgEx<GameServer.Proto.Protocol.STroopChange> { public STroopChange() { _type = 10252; } }
}
