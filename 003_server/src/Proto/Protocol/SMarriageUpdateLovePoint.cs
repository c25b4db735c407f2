/*
 * Carries two pairs, each an id and an amount, one for the source and one for the target, as
 * protobuf-net tags 1 to 4. Each property only reads or writes its private field.
 */
using ProtoBuf;

namespace GameServer.Proto.Protocol
{
    /// <summary>
    /// 夫妻亲密度更新
    /// </summary>
    [ProtoContract]
    public class SMarriageUpdateLovePoint
    {
        /// <summary>
        /// 玩家ID
        /// </summary>
        [ProtoMember(1)]
        public long SourID
        {
            get
            {
                return this._SourID;
            }
            set
            {
                this._SourID = value;
            }
        }

        /// <summary>
        /// 玩家亲密度(本次得到的亲密度,非当前总亲密度)
        /// </summary>
        [ProtoMember(2)]
        public int LovePointSour
        {
            get
            {
                return this._LovePointSour;
            }
            set
            {
                this._LovePointSour = value;
            }
        }

        /// <summary>
        /// 对象ID
        /// </summary>
        [ProtoMember(3)]
        public long TargetID
        {
            get
            {
                return this._TargetID;
            }
            set
            {
                this._TargetID = value;
            }
        }

        /// <summary>
        /// 目标亲密度（对象亲密度）(本次得到的亲密度,非当前总亲密度)
        /// </summary>
        [ProtoMember(4)]
        public int LovePointTarget
        {
            get
            {
                return this._LovePointTarget;
            }
            set
            {
                this._LovePointTarget = value;
            }
        }

        /// <summary>
        /// Declaring these after the properties has no effect on the wire, since protobuf-net keys
        /// members by their ProtoMember tags. The ids are 64-bit and the amounts 32-bit, and every
        /// setter stores any value, zero and negative included.
        /// </summary>
        private long _SourID;
        private int _LovePointSour;
        private long _TargetID;
        private int _LovePointTarget;
    }
}
