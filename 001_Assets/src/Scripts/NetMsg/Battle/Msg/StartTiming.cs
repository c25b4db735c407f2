/*
 * Battle message with Id 16 and no payload: marshal and unmarshal both return the given Octets
 * without pushing or popping anything.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Battle.Msg
{
    public class StartTiming : Marshal
    {
        public const int Id = 16;
        #region implemented members of Marshal
        
        public Octets marshal(Octets oc)
        {
            return oc;
        }
        
        public Octets unmarshal(Octets oc)
        {
            return oc;
        }
        #endregion        
    }
}
