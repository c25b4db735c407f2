/*
 * Describes one change to a formation position as the position plus the hero id going up and the
 * hero id coming down, with 0 meaning no hero. ExchangeHeroType sorts it into one ExchangeType
 * case.
 */
namespace Assets.Scripts.BuZhen
{
    public sealed class ExchangeHeroContext
    {
        public int PostionId;
        public long UpHeroId;
        public long DownHeroId;

        public enum ExchangeType
        {
            None,
            UpHero,
            DownHero,
            ExchangeHero,
        }

        public bool IsUpHero()
        {
            return DownHeroId == 0 && UpHeroId > 0;
        }

        public bool IsDownHero()
        {
            return UpHeroId == 0 && DownHeroId > 0;
        }

        public bool IsExchangeHero()
        {
            return UpHeroId > 0 && DownHeroId > 0;
        }
        
        public ExchangeType ExchangeHeroType()
        {
            if (IsUpHero())
                return ExchangeType.UpHero;
            if (IsDownHero())
                return ExchangeType.DownHero;
            if (IsExchangeHero())
                return ExchangeType.ExchangeHero;
            // This is reached when both ids are 0 or either id is negative. It logs an error and
            // returns None.
            GameDebug.LogError("--->ExchangeHeroContext.ExchangeHeroType.ERROR!");
            return ExchangeType.None;
        }
    }
}
