namespace Assets.Scripts.BuZhen
{
    /// <summary> 系统开放等级 </summary>
    public class SysOpenMgr : Singleton<SysOpenMgr>
    {
        /// <summary> 值为开放所需的角色等级 </summary>
        public enum EnumSysOpenLevelType
        {
            YuanJunSystem = 10,     //援军
        }
    }
}
