namespace Assets.Scripts.Public
{
    /// <summary> UIWideTip 的参数：InterfaceDescCfg 的 id </summary>
    public enum WIDETIP_TYPE
    {
        BUZHEN_JIEMIAN = 2,     //布阵说明
    }
}
