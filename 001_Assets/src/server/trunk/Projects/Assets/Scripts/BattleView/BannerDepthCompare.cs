/*
 * Orders battle banners for depth: the banner with the larger x sorts later when the x values
 * differ by more than 0.3; otherwise the one with the smaller z sorts later.
 */
using System.Collections;
using System.Collections.Generic;


namespace Assets.Scripts.BattleView
{
    public sealed class BannerDepthCompare : IComparer<GBattleBanner>
    {
        private const float OffsetConst = 0.3f;
        #region IComparer<GBattleBanner> Members

        public int Compare(GBattleBanner x, GBattleBanner y)
        {
            if (x == y)
            {
                return 0;
            }

            // Example: x values of 1.0 and 0.8 give a diff of 0.2, which is within the offset, so
            // z decides.
            float diff = x.WorldPos.x - y.WorldPos.x;
            if (diff > OffsetConst)
            {
                return 1;
            }
            else if (diff < -OffsetConst)
            {
                return -1;
            }

            float diffZ = x.WorldPos.z - y.WorldPos.z;
            if (diffZ < 0)
            {
                return 1;
            }
            else if (diffZ > 0)
            {
                return -1;
            }
            return 0;
        }

        #endregion
    }
}
