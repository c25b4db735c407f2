using Assets.Scripts.UI;

namespace Assets.Scripts.Card
{
    /// <summary>
    /// 武将流放界面（由 WuJiangPanel 打开，参数为武将Id）
    /// </summary>
    public class HeroLiuFangPanel : View
    {
    }
}
