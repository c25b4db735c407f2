namespace Assets.Scripts.Guide
{
    /// <summary>
    /// 主界面旋转 参数
    /// </summary>
    public enum eGBRotateArgType
    {       
        /// <summary>
        /// 老的表里的方式
        /// </summary>
        Default,        
        /// <summary>
        /// 记录上一次差值
        /// </summary>
        Delta
    }
}
