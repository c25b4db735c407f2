/*
 * Battle message with Id 24 that writes an army id and then two float timings into an Octets
 * buffer, and reads them back. The buffer carries no field names, so marshal and unmarshal must
 * handle the fields in the same order.
 */
using Assets.Scripts.NetMsg.Share;

namespace Assets.Scripts.NetMsg.Battle.Msg
{
    public class SkillCoolBegin : Marshal
    {
        public const int Id = 24;
        public long ArmyId;
        
        /// <summary>
        /// 技能总冷却时间，单位：秒
        /// </summary>
        public float CoolTime;

        /// <summary>
        /// 由于技能可能是连着释放两段的，所以前摇后摇需要多计算第一段的偏移时间
        /// 偏移时间是在计算此段时间时需要减去的部分，单位：秒
        /// </summary>
        public float OffsetTime;

        #region implemented members of Marshal

        public Octets marshal(Octets oc)
        {
            oc.push(ArmyId);
            oc.push(CoolTime);
            oc.push(OffsetTime);
            return oc;
        }

        /// <summary>
        /// Pops the fields in the order marshal pushed them: ArmyId, CoolTime, then OffsetTime.
        /// Reordering either side would shift every later value.
        /// </summary>
        public Octets unmarshal(Octets oc)
        {
            ArmyId = oc.pop_int();
            CoolTime = oc.pop_float();
            OffsetTime = oc.pop_float();
            return oc;
        }
        #endregion
    }
}
