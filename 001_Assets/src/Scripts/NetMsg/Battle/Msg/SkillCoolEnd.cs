/*
 * Battle message with Id 25 whose only field is an army id, which marshal pushes and unmarshal
 * pops from the same Octets.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Battle.Msg
{
    public class SkillCoolEnd : Marshal
    {
        public const int Id = 25;
        public long ArmyId;

        #region implemented members of Marshal

        public Octets marshal(Octets oc)
        {
            oc.push(ArmyId);
            return oc;
        }
        
        public Octets unmarshal(Octets oc)
        {
            ArmyId = oc.pop_int();
            return oc;
        }

        #endregion
    }
}
