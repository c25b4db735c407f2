/*
 * protobuf-net contract carrying MaxLv and MaxNum as optional varint fields 1 and 2; a value left
 * at 0 is not written and reads back as 0.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    [ProtoContract]
    public class FormationExtra
    {
        private int _MaxLv;
        [ProtoMember(1, IsRequired = false, Name = @"MaxLv", DataFormat = DataFormat.TwosComplement)]
        public int MaxLv
        {
            get { return _MaxLv; }
            set { _MaxLv = value; }
        }

        private int _MaxNum;
        [ProtoMember(2, IsRequired = false, Name = @"MaxNum", DataFormat = DataFormat.TwosComplement)]
        public int MaxNum
        {
            get { return _MaxNum; }
            set { _MaxNum = value; }
        }
    }

}
