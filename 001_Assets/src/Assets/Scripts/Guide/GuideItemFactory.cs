/*
 * Builds a GuideItem and runs Init with its config, finish callback and group, so its listeners
 * are registered before it is returned.
 */
using Assets.Scripts.Guide;
using cfg;

namespace Assets.Scripts.Guide
{
    internal class GuideItemFactory
    {
        public GuideItemFactory()
        {
        }

        public static GuideItem CreateGuideItem(GuideItemCfg guideItemCfg, EventCenter.OnStrEvent finishCallBack,
            GuideGroup group)
        {
            var item = new GuideItem();
            item.Init(guideItemCfg, finishCallBack, group);
            return item;
        }
    }
}
