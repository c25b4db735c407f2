/*
 * Wraps one integer-to-integer dictionary sent as tag 1 with IsRequired set; its entries pass
 * through unchecked.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace GameServer.Proto.Protocol.Rewards
{
    [ProtoContract]
    public class SItemDayMaxOutput
    {
        private Dictionary<int, int> items;
        [ProtoMember(1, IsRequired = true)]
        public Dictionary<int,int> Items
        {
            get { return items; }
            set { items = value; }
        }
    }
}
