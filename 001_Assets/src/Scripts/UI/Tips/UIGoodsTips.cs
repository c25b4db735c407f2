/*
 * Shows a popup listing rewards under a category title, and closes it three seconds after it is
 * shown. The static ShowAward overloads convert server reward lists into an InParam and ask
 * ViewManager to show this view. Awake registers the view, finds the title anchor and item grid,
 * and strips them down to a single hidden item template. onShow then clones the matching title,
 * plus one template per reward, filling each clone from the configuration table for its reward
 * type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using cfg;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;

public class UIGoodsTips : View
{
    /// <summary>
    /// One reward row: the reward type selects which configuration table id is looked up in, and
    /// num is the count shown.
    /// </summary>
    public class ItemData
    {
        public GameServer.Proto.Commom.EnumRewardType type;
        public int id;
        public int num;
    }
    public class InParam
    {
        public TitleEnum title;
        public List<ItemData> listItem = new List<ItemData>();
    }
    /// <summary>
    /// Each name must match a child under Titles, because SetTitle finds the title template by the
    /// enum's ToString.
    /// </summary>
    public enum TitleEnum
    {
        Advance,
        Upgrade,
        Award,
        Enhance,
        Goods
    }


    Transform mTransTitlePos;
    UIGrid mGridItems;
    GameObject mItemTemplate;
    InParam mInParam;

    protected override void Awake()
    {
        base.Awake();

        ViewManager.GetInstance().addView(this);

        // FindObjs must run before anything uses the grid, the title anchor or the item template,
        // since it assigns them.
        FindObjs();

        AddDelegate();
    }

    void AddDelegate()
    {
    }
    void RemoveDelegate()
    {
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    void FindObjs()
    {
        mTransTitlePos = transform.Find("TitlePos");

        mGridItems = transform.Find("grid_Grid").GetComponent<UIGrid>();
        ClearItem();
    }

    /// <summary>
    /// param must be an InParam, because ShowData reads its list without a null check. Items and
    /// titles are cleared only in Awake, so each call adds clones beside any already present.
    /// </summary>
    protected override void onShow(object param = null, Type childView = null)
    {
        mInParam = (InParam)param;

        ShowData();

        // Invoke takes seconds, so the popup is destroyed through ViewManager three seconds after
        // each show.
        Invoke("DestroySelf",3);
    }

    void DestroySelf()
    {
        ViewManager.Ins.Destroy<UIGoodsTips>();
    }

    public static void ShowAward(List<GoodDes> goodList)
    {
        InParam param = new InParam();
        param.title = TitleEnum.Award;
        foreach (var item in goodList)
        {
            // GoodDes entries are turned into AwardItem values by UIAwardResultTips, then copied
            // as in the other overload.
            var awarditem = UIAwardResultTips.GoodDesToAwardItem(item);
            param.listItem.Add(new ItemData {id=awarditem.CfgId,num=awarditem.AwardNum,type=awarditem.AwardType });
        }

        ViewManager.Ins.ShowView<UIGoodsTips>(800, param);
    }

    public static void ShowAward(List<AwardItem> awardList)
    {
        InParam param = new InParam();
        param.title = TitleEnum.Award;
        foreach (var item in awardList)
        {
            param.listItem.Add(new ItemData { id = item.CfgId, num = item.AwardNum, type = item.AwardType });
        }

        ViewManager.Ins.ShowView<UIGoodsTips>(800, param);
    }

    void ShowData()
    {
        SetTitle();
        SetItem();

    }

    void SetItem()
    {
        foreach (var item in mInParam.listItem)
        {
            // Scale and position are reset because assigning transform.parent keeps the clone's
            // world transform.
            GameObject obj = Instantiate(mItemTemplate) as GameObject;
            obj.transform.parent = mGridItems.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            obj.SetActive(true);
            // Each branch looks up the config for its type and sets the name, the icon and a
            // quality frame named ZhuangBei plus the quality. It hides whichever of Num, Stars,
            // Sign and Shadow it does not use. A type not listed here leaves the clone showing the
            // template's own content.
            if (item.type == GameServer.Proto.Commom.EnumRewardType.HERO)
            {
                var cfg = CfgGenericity<HeroCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.HeroModelCfg.headAtlas, cfg.HeroModelCfg.headSprite);
                // Heroes show stars from StarLevel and hide the count and sign; Shadow stays as
                // the template has it.
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", cfg.Quality));

                obj.transform.Find("Stars").GetComponent<StarSet>().SetNum(cfg.StarLevel);

                obj.transform.Find("Num").gameObject.SetActive(false);
                obj.transform.Find("Sign").gameObject.SetActive(false);
            }
            else if (item.type == GameServer.Proto.Commom.EnumRewardType.EQUIP)
            {
                var cfg = CfgGenericity<EquipmentCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.Icon, cfg.IconName);
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", cfg.Quality));

                obj.transform.Find("Num").GetComponent<UILabel>().text = item.num.ToString();

                obj.transform.Find("Stars").gameObject.SetActive(false);
                obj.transform.Find("Sign").gameObject.SetActive(false);
                obj.transform.Find("Shadow").gameObject.SetActive(false);
            }
            else if (item.type == GameServer.Proto.Commom.EnumRewardType.GOOD)
            {
                var cfg = CfgGenericity<GoodsCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.atlas, cfg.Image);
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", cfg.Quality));

                obj.transform.Find("Num").GetComponent<UILabel>().text = item.num.ToString();
                // Goods and the fragment branch below both use GoodsCfg and differ only in the
                // Sign text.
                obj.transform.Find("Sign").GetComponent<UILabel>().text = "DNA";


                obj.transform.Find("Stars").gameObject.SetActive(false);
                obj.transform.Find("Shadow").gameObject.SetActive(false);
            }
            else if (item.type == GameServer.Proto.Commom.EnumRewardType.FRAG)
            {
                var cfg = CfgGenericity<GoodsCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.atlas, cfg.Image);
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", cfg.Quality));

                obj.transform.Find("Num").GetComponent<UILabel>().text = item.num.ToString();
                obj.transform.Find("Sign").GetComponent<UILabel>().text = "碎片";


                obj.transform.Find("Stars").gameObject.SetActive(false);
                obj.transform.Find("Shadow").gameObject.SetActive(false);
            }
            else if (item.type == GameServer.Proto.Commom.EnumRewardType.TOOL)
            {
                var cfg = CfgGenericity<GoodsCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.atlas, cfg.Image);
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", cfg.Quality));

                obj.transform.Find("Num").GetComponent<UILabel>().text = item.num.ToString();
                obj.transform.Find("Stars").gameObject.SetActive(false);
                obj.transform.Find("Shadow").gameObject.SetActive(false);
                obj.transform.Find("Sign").gameObject.SetActive(false);
            }
            else if (item.type == GameServer.Proto.Commom.EnumRewardType.COIN)
            {
                var cfg = CfgGenericity<MoneyIconCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.MoneyAtlasName, cfg.MoneySpriteName);
                // Coins and stones take no quality from their config, so the frame is always
                // ZhuangBei1.
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", 1));

                obj.transform.Find("Num").GetComponent<UILabel>().text = item.num.ToString();
                obj.transform.Find("Stars").gameObject.SetActive(false);
                obj.transform.Find("Shadow").gameObject.SetActive(false);
                obj.transform.Find("Sign").gameObject.SetActive(false);
            }
            else if (item.type == GameServer.Proto.Commom.EnumRewardType.STONE)
            {
                var cfg = CfgGenericity<MoneyIconCfg>.Get(item.id);
                obj.transform.Find("Name").GetComponent<UILabel>().text = cfg.Name;
                SetUISpriteName(obj.transform.Find("Icon").gameObject, cfg.MoneyAtlasName, cfg.MoneySpriteName);
                SetUISpriteName(obj.transform.Find("Frame").gameObject, HeadFrameAtlas, string.Format("ZhuangBei{0}", 1));

                obj.transform.Find("Num").GetComponent<UILabel>().text = item.num.ToString();
                obj.transform.Find("Stars").gameObject.SetActive(false);
                obj.transform.Find("Shadow").gameObject.SetActive(false);
                obj.transform.Find("Sign").gameObject.SetActive(false);
            }
        }

        // Reposition lays out the clones only after all of them are parented to the grid.
        mGridItems.Reposition();

    }

    void SetTitle()
    {

        // The enum name becomes a path; for example, Award finds Titles/Award. A missing child
        // makes the gameObject access throw.
        string title = mInParam.title.ToString();
        GameObject template = transform.Find(string.Format("Titles/{0}", title)).gameObject;
        GameObject obj = Instantiate(template) as GameObject;
        obj.transform.parent = mTransTitlePos;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.SetActive(true);
    }

    void ClearItem()
    {
        // Every child but the last is destroyed. DestroyImmediate lowers childCount at once, which
        // is what ends the loop.
        while (mGridItems.transform.childCount > 1)
        {
            DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);
        }

        // The one child left becomes the hidden template that SetItem clones, so the grid needs at
        // least one child.
        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);

        // The title anchor is emptied of anything placed under it, leaving room for the title
        // SetTitle adds.
        while (mTransTitlePos.transform.childCount > 0)
        {
            DestroyImmediate(mTransTitlePos.transform.GetChild(0).gameObject);
        }
    }
}
