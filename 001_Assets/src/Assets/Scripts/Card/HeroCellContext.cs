/*
 * Per-hero data for a list cell, passed on to the detail panel when clicked.
 */
namespace Assets.Scripts.Card
{
    /// <summary>
    /// 武将格子的数据：打开 HeroInfoPanel 时传入
    /// </summary>
    public class HeroCellContext
    {
        public long HeroId;     //未拥有时为0
        public int HeroCfgId;
        public HeroMgr.EnumHeroType HeroType;
        public FromWhichPanel ParentWin;
        public bool isShowRedDot;
    }
}
