using System;

namespace Assets.Scripts.Role
{
    /// <summary> 角色属性变化事件的数据（EventCenter 派发） </summary>
    public class RoleProDataStruct
    {
        public int propertyValue;
        public int deltaValue;
    }

    /// <summary> RoleData.ChangeFlag 的位：已改过的项 </summary>
    [Flags]
    public enum ChangeFlagEnum
    {
        ChangeSex = 1,
    }

    /// <summary> SRoleResetTime.ResetTime 的键 </summary>
    public enum EnumTimeType
    {
        ENERGY_TIME_TYPE = 0,   //军令恢复时间
    }

    public static class ConvertDataTimeHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary> 时间 -> 秒（1970 起） </summary>
        public static long ConvertDataTimeLong(DateTime time)
        {
            return (long)(time.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }
    }
}
