// Stand-in for the Umeng analytics plug-in (namespace Umeng, class GA): only the bonus-source enum that the
// statistics interface names.
namespace Umeng
{
    public class GA
    {
        public enum BonusSource { 玩家赠送 = 1, Source2, Source3, Source4, Source5, Source6, Source7, Source8, Source9, Source10 }
    }
}
