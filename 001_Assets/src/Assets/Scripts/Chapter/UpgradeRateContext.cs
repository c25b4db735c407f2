/*
 * Carries one chapter's old and new rate along with an upgrade flag.
 */
namespace Assets.Scripts.Chapter
{
    public class UpgradeRateContext
    {
        public bool Upgrade;
        public int ChapterId;
        public int OldRate;
        public int NewRate;
    }
}
