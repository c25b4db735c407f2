/*
 * Battle message with Id 7 that pairs an army id with a float speed. Unmarshal pops them in the
 * order marshal pushes them, ArmyId first.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Battle.Msg
{
    public class SpeedChanged : Marshal
    {
        public const int Id = 7;
        public long ArmyId;
        public float Speed;
        
        #region implemented members of Marshal
        
        public Octets marshal(Octets oc)
        {
            oc.push(ArmyId);
            oc.push(Speed);
            return oc;
        }
        
        public Octets unmarshal(Octets oc)
        {
            ArmyId = oc.pop_int();
            Speed = oc.pop_float();
            return oc;
        }
        #endregion
    }
}
