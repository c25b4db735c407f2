namespace GameServer.Proto.Public
{
    public enum ImmuneType
    {
        ImmuneAll,  // 免疫所有不良状态
        ImmuneBeiji, // 免疫暴击
        ImmuneDanTiao,  // 免疫破甲
        ImmuneKeZhi, // 免疫克制 
        ImmuneBaoJi,//免疫暴击伤害
        /// <summary>
        /// MaxImmuneNum is 5, the count of the five types above. Keep it last.
        /// </summary>
        MaxImmuneNum,   // 免疫类型个数
    }
}
