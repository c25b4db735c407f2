namespace Assets.Scripts.Battle
{
    /// <summary>
    /// ImmuneAll is 0, so an unset ImmuneType field means immune to everything.
    /// </summary>
    public enum ImmuneType
    {
        /// <summary>
        /// 免疫一切
        /// </summary>
        ImmuneAll,
        /// <summary>
        /// immune_baoji    
        /// 免疫暴击
        /// </summary>
        ImmuneBaoJi,
        /// <summary>
        /// immune_dodge    
        /// 免疫闪避
        /// </summary>
        ImmuneDodge,
        /// <summary>
        /// immune_xuanyun  
        /// 免疫眩晕
        /// </summary>
        ImmuneXuanYun,
        /// <summary>
        /// immune_zhongdu  
        /// 免疫中毒
        /// </summary>
        ImmuneZhongDu,
        /// <summary>
        /// immune_chenmo   
        /// 免疫沉默
        /// </summary>
        ImmuneChenMo,
        /// <summary>
        /// immune_shihua   
        /// 免疫石化                                  
        /// </summary>
        ImmuneShiHua,
        /// <summary>
        /// MaxImmuneNum equals 7, the count of immunity kinds above it; keep it last.
        /// </summary>
        MaxImmuneNum
    }
}
