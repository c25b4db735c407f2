/*
 * Builds a GuideGroup from its config by constructing it and calling Init before returning it.
 */
using Assets.Scripts.ClientCfg;

namespace Assets.Scripts.Guide
{
    internal class GuideGroupFactory
    {
        public GuideGroupFactory()
        {
        }

        public static GuideGroup CreateGuideGroup(GuideGroupCfg groupCfg)
        {
            var temp = new GuideGroup();
            temp.Init(groupCfg);
            return temp;
        }
    }
}
