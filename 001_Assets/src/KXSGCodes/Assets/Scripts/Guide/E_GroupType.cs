/*
 * Guide group categories; the lone member is pinned explicitly to 3.
 */
namespace Assets.Scripts.Guide
{
    /// <summary>
    /// 引导组分类(GuideGroupCfg.Type)
    /// </summary>
    public enum E_GroupType
    {
        classify_03 = 3,
    }
}
