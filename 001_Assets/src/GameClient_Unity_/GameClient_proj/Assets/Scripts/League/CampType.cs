namespace Assets.Scripts.League
{
    /// <summary>
    /// Type_Alliance aliases Justice, so both names share value 0.
    /// </summary>
    public enum CampType
    {

        /// <summary>
        /// 军团（公会）的阵营，每个阵营支持的主公（领主）等级不同
        /// </summary>
        Justice = 0,

        /// <summary>
        /// 复仇
        /// </summary>
        Revenge = 1,

        //本方联盟一侧
        Type_Alliance = Justice,
    }
}
