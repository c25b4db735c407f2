/*
 * Adds game-data helpers to the partial View class: alerts for missing currency, quality frame
 * sprite names for items and heroes, hero head icons from HeroMgr, star grids, progress bars,
 * colour tags and clan rank names. ShowEnmuUIPanel routes task "go to" actions: it destroys the
 * calling view through ViewManager and opens the panel that matches an EnumUI value. It passes
 * FromWhichPanel.None and, where the panel needs one, a chapter id or backpack tab.
 */
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using System;
using Assets.Scripts.Backpack;
using Assets.Scripts.Card;
using Assets.Scripts.Chapter;
using Assets.Scripts.JJC;
using Assets.Scripts.KuangChang;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// View 中依赖游戏数据（英雄、字符串表、提示框）的静态工具
    /// </summary>
    public partial class View
    {
        public static void ShowNotEnoughDiamond(int need)
        {
            // The message is the currency name, " < " and the required amount; need 50 gives
            // "<name> < 50".
            AlertBox.Show(Utils.GetString(StringsConst.HUO_BI_WEN_ZI_ZUAN_SHI) + " < " + need);
        }

        public static void ShowNotEnoughHuiZhang(int need)
        {
            AlertBox.Show(Utils.GetString(StringsConst.HUO_BI_WEN_ZI_HUI_ZHANG) + " < " + need);
        }

        /// <summary> 物品品质框 </summary>
        public static string GetItemQualityFrame(int quality)
        {
            // Quality 2 gives the sprite name "ZhuangBei2".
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
            // Both the atlas and the sprite come from the hero's model config, looked up by the
            // hero's id.
            HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(heroId);
            atlasName = hero.Cfg.HeroModelCfg.headAtlas;
            spriteName = hero.Cfg.HeroModelCfg.headSprite;
        }

        /// <summary> 星级：grid 下前 stars 个星星显示 </summary>
        public static void ShowStarsLevel(UIGrid grid, int stars)
        {
            // With 5 stars in the grid and stars = 3, the first three are shown and the last two
            // hidden, then the grid is repositioned.
            for (int i = 0; i < grid.transform.childCount; i++)
            {
                grid.transform.GetChild(i).gameObject.SetActive(i < stars);
            }
            grid.Reposition();
        }

        public static void ShowNotEnoughEnergy(int need = 0)
        {
            AlertBox.Show(StringsConst.JUN_LING_NOT_ENNOUGH);
        }

        public static void ShowNotEnoughSaoDangFu()
        {
            AlertBox.Show("扫荡符不足");
        }

        public static void SetItemQualityFrme(UISprite frame, int quality)
        {
            frame.spriteName = GetItemQualityFrame(quality);
        }

        public static void SetAwardItemFrame(UISprite frame, AwardItem item)
        {
            // Defaults to KuangAtlas and the quality-1 item frame; Common can overwrite either
            // through the ref parameters.
            string atlasName = "KuangAtlas", spriteName = GetItemQualityFrame(1);
            Common.GetAwardItemFrameAtlasAndSprite(item, ref atlasName, ref spriteName);
            SetUiSpriteName(frame, atlasName, spriteName);
        }

        /// <summary> 进度条（UISlider 或 UIProgressBar） </summary>
        public static void SetProgressBar(GameObject bar, float value)
        {
            // In NGUI, UISlider derives from UIProgressBar, so sliders match this lookup as well.
            UIProgressBar progress = bar.GetComponent<UIProgressBar>();
            if (progress != null)
            {
                progress.value = value;
            }
        }

        /// <summary> str 套上颜色串（如 [ff0000]） </summary>
        public static void SetTextStrColorWithColorStr(ref string str, string colorStr)
        {
            // "[ff0000]" and "abc" give "[ff0000]abc[-]".
            str = colorStr + str + "[-]";
        }

        public static void SetChildsSpriteColor(GameObject go, Color color)
        {
            foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
            {
                sprite.color = color;
            }
        }

        /// <summary> 变灰：死亡头像等 </summary>
        public static void ChangeSpriteGray(UISprite sprite, UIAtlas atlas, string spriteName, bool gray)
        {
            sprite.atlas = atlas;
            sprite.spriteName = spriteName;
            // Gray tints the sprite with GrayFontColor (0.5 on each channel); otherwise it is
            // reset to white.
            sprite.color = gray ? GrayFontColor : Color.white;
        }

        /// <summary> 大图（UITexture）从 Resources 路径加载 </summary>
        public static void SetImagePath(GameObject go, string path, bool makePixelPerfect)
        {
            UITexture texture = go.GetComponent<UITexture>();
            // A missing path or a non-texture asset leaves mainTexture null, because of the as
            // cast.
            texture.mainTexture = Resources.Load(path) as Texture;
            if (makePixelPerfect)
            {
                texture.MakePixelPerfect();
            }
        }

        public static GameObject InstantiateElement(GameObject prefab, GameObject parent)
        {
            GameObject element = Object.Instantiate(prefab) as GameObject;
            // Copying the prefab name drops the "(Clone)" suffix Instantiate adds; local position
            // and scale are reset after reparenting.
            element.name = prefab.name;
            element.transform.parent = parent.transform;
            element.transform.localPosition = Vector3.zero;
            element.transform.localScale = Vector3.one;
            element.SetActive(true);
            return element;
        }

        /// <summary> 军团官职名 </summary>
        public static string RankToString(EnumClanOfficial official)
        {
            switch (official)
            {
                case EnumClanOfficial.eWeiGuan: return "尉官";
                case EnumClanOfficial.eXiaoGuan: return "校官";
                case EnumClanOfficial.eJiangJun: return "将军";
                default: return "士兵";
            }
        }

        public static string RankToColorString(EnumClanOfficial official)
        {
            // The rank's enum value plus one is passed as a quality to pick the colour, so value 0
            // uses quality 1.
            return Common.GetColorStringAsPinZhi((int)official + 1, RankToString(official));
        }

        /// <summary> 任务“前往”：关掉来处的界面（任务界面销毁时连同它的页签），按 EnumUI 打开对应界面 </summary>
        public static void ShowEnmuUIPanel(Type fromView, EnumUI ui)
        {
            // The source view is destroyed before the target panel opens.
            ViewManager.Ins.Destroy(fromView);
            switch (ui)
            {
                case EnumUI.EnGuanQiaJieMianPanel:
                case EnumUI.EnTelvarelYingGuanQia:
                    ViewManager.Ins.ShowView<GuanQiaJieMianPanel>(-1, new GuanQiaJieMianPanel.InParam
                    {
                        fromWhich = FromWhichPanel.None,
                        chapterId = Singleton<ChapterMgr>.Instance.CurChapterId(Singleton<ChapterMgr>.Instance.IsDiff),
                    });
                    break;
                case EnumUI.EnDrunkeryPanel:
                    ViewManager.Ins.ShowView<DrunkeryPanel>();
                    break;
                case EnumUI.EnHerosPanel:
                    ViewManager.Ins.ShowView<HerosPanel>(-1, new HerosPanel.InParam { fromWhich = FromWhichPanel.None });
                    break;
                case EnumUI.EnBackpackGoods:
                case EnumUI.EnBackpackDNA:
                case EnumUI.EnBackpackEquip:
                case EnumUI.EnBackpackMaterial:
                    ViewManager.Ins.ShowView<BackpackMainPanel>(-1, new BackpackMainPanel.InParam
                    {
                        currentBPcatalog = (EnBackPackPanel)(ui - EnumUI.EnBackpackGoods),
                        fromWhich = FromWhichPanel.None,
                    });
                    break;
                case EnumUI.EnTelvarelJiChang:
                    ViewManager.Ins.ShowView<TelvarelJiChangPanel>();
                    break;
                case EnumUI.EnKuangChang:
                    ViewManager.Ins.ShowView<KuangChangPanel>();
                    break;
                case EnumUI.EnUIBeginWar:
                    ViewManager.Ins.ShowView<UIBeginWar>(-1, new UIBeginWar.InParam { fromWhich = FromWhichPanel.None });
                    break;
                case EnumUI.EnUIShopBuyCur_Crystal:
                    // The currency shop opens at a fixed depth of 500, the same value as
                    // LAYER_ALERT.
                    ViewManager.Ins.ShowView<UIShopBuyCurrency>(500, UIShopBuyCurrency.CurrencyType.Crystal);
                    break;
                case EnumUI.EnUIShopBuyCur_Energy:
                    ViewManager.Ins.ShowView<UIShopBuyCurrency>(500, UIShopBuyCurrency.CurrencyType.Engergy);
                    break;
            }
        }

        //打开头像选择界面，选中后回调
        public static void ShowIconSelectPanel(Type parentView, Utils.IntDelegate onSelected)
        {
            // The callback goes through a static field, so only the most recently set one is kept.
            UISelectIconPanel.IconCallbackMsg = onSelected;
            ViewManager.GetInstance().ShowView<UISelectIconPanel>();
        }

        public static void EnableButton(GameObject button, bool enable)
        {
            // Both the UIButton state and the collider are toggled; turning off the collider stops
            // clicks even on objects without a UIButton.
            UIButton btn = button.GetComponent<UIButton>();
            if (btn != null)
            {
                btn.isEnabled = enable;
            }
            Collider col = button.GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = enable;
            }
        }
    }
}
