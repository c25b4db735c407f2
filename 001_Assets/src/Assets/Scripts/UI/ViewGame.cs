using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// View 中依赖游戏数据（英雄、字符串表、提示框）的静态工具
    /// </summary>
    public partial class View
    {
        public static void ShowNotEnoughDiamond(int need)
        {
            AlertBox.Show(Utils.GetString(StringsConst.HUO_BI_WEN_ZI_ZUAN_SHI) + " < " + need);
        }

        public static void ShowNotEnoughHuiZhang(int need)
        {
            AlertBox.Show(Utils.GetString(StringsConst.HUO_BI_WEN_ZI_HUI_ZHANG) + " < " + need);
        }

        /// <summary> 物品品质框 </summary>
        public static string GetItemQualityFrame(int quality)
        {
            return string.Format("ZhuangBei{0}", quality);
        }

        /// <summary> 武将品质框 </summary>
        public static string GetHeroQualityFrame(int quality)
        {
            return HeroMgr.GetHeadFrameName(quality);
        }

        public static void SetHeroQualityFrme(UISprite frame, int quality)
        {
            frame.spriteName = GetHeroQualityFrame(quality);
        }

        public static void GetHeroIcon(long heroId, out string atlasName, out string spriteName)
        {
            HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
            atlasName = hero.Cfg.HeroModelCfg.headAtlas;
            spriteName = hero.Cfg.HeroModelCfg.headSprite;
        }

        /// <summary> 星级：grid 下前 stars 个星星显示 </summary>
        public static void ShowStarsLevel(UIGrid grid, int stars)
        {
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                grid.transform.GetChild(i).gameObject.SetActive(i < stars);
            }
            grid.Reposition();
        }
    }
}
