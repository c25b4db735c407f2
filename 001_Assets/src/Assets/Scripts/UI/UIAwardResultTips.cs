/*
 * Shows a modal list of awarded goods, one grid cell per item, and converts between the two reward
 * shapes the game uses. Callers go through either static Show. The AwardItem overload first maps
 * each entry with AwardItemToGoodDes. Both overloads then either open the view through ViewManager
 * or, when the single live instance is already visible, pass the list straight to onShow. onShow
 * stores the list, and UpdatePanel hands it to ShowListInGrid, which calls LoadElement per cell to
 * pick the icon, quality frame, stars and count from the config tables.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Tips;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using UnityEngine;
using GameServer.Proto.Public;

public class UIAwardResultTips : View
{
    private const string _strUseItemGetCur = "使用道具成功, 获得{0}{1}";

    #region 数据
    #endregion

    #region Obj

    private GameObject Root;
    private GameObject _btnClose;
    private GameObject _scrollview;
    private GameObject _grid;
    private GameObject _tipsPos;

    #endregion

    #region Function
    /// <summary>
    /// Set in onInit; the static Show methods use it to choose between opening a new view and
    /// refilling the one already visible.
    /// </summary>
    private static UIAwardResultTips _ins;
    /// <summary>
    /// List from the last onShow call; UpdatePanel reads it, so it has to be assigned before the
    /// grid is filled.
    /// </summary>
    private List<GoodDes> _awardItemList;

    /// <summary>
    /// The child names looked up here must match the prefab's children, and they are found before
    /// the close button is wired to them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        ViewManager.Ins.addView(this);
        Root = gameObject;
        _btnClose = Root.FindChildGameObject("btn_Close");
        _scrollview = Root.FindChildGameObject("scrollGrid_Awards");
        _grid = Root.FindChildGameObject("grid_Grid");
        _tipsPos = Root.FindChildGameObject("tipsPos");

        AddButtonEvent();
        EventResgit();
    }

    protected override void onDestroy()
    {
        EventRemove();
    }

    protected override void onInit()
    {
        _ins = this;
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        base.onShow(param, childView);

        // The cast requires a List<GoodDes>; any other param type throws InvalidCastException.
        _awardItemList = (List<GoodDes>)param;
        UpdatePanel();
    }

    protected override void onHide(Type childView = null)
    {
        base.onHide(childView);
    }

    #endregion

    #region Event
    protected void EventResgit()
    {
    }

    protected void EventRemove()
    {
    }
    #endregion

    #region ButtonEvent

    private void AddButtonEvent()
    {
        UIEventListener.Get(_btnClose).onClick = OnClickClose;
    }
    #endregion

    #region public
    public static void Show(List<GoodDes> itemList)
    {
        // A missing or hidden instance opens the view as modal with the list as its param; a
        // visible one is refilled in place without being reopened.
        if (_ins == null || !_ins.IsShow)
        {
            ViewManager.GetInstance().ShowModalView<UIAwardResultTips>(450, itemList);
        }
        else
        {
            _ins.onShow(itemList);
        }
    }

    public static void Show(List<AwardItem> itemList)
    {
        // Each AwardItem is converted first, so both overloads end up with the same List<GoodDes>
        // shape.
        var ResultList = new List<GoodDes>();
        for (int i = 0; i < itemList.Count; i++)
        {
            ResultList.Add(AwardItemToGoodDes(itemList[i]));
        }

        if (_ins == null || !_ins.IsShow)
        {
            ViewManager.GetInstance().ShowModalView<UIAwardResultTips>(450, ResultList);
        }
        else
        {
            _ins.onShow(ResultList);
        }
    }

    #endregion 

    #region UI函数

    private void UpdatePanel()
    {
        ShowListInGrid(_grid, _awardItemList, LoadElement);
    }

    /// <summary>
    /// Fills one grid cell. Shadow and stars start hidden and quality starts at 1, so types that
    /// set neither keep those defaults.
    /// </summary>
    private void LoadElement<T>(GameObject mitem, T info) where T : GoodDes
    {
        var Frame = mitem.FindChildGameObject("Frame").GetComponent<UISprite>();
        var Pic = mitem.FindChildGameObject("GoodsIcon").GetComponent<UISprite>();
        var AwardNum = mitem.FindChildGameObject("txt_Number").GetComponent<UILabel>();
        var Name = mitem.FindChildGameObject("Sign").GetComponent<UILabel>();
        var StarsGrid = mitem.FindChildGameObject("StarsGrid");
        var SpriteShadow = mitem.FindChildGameObject("Shadow");
        SpriteShadow.SetActive(false);

        string AtlasName = string.Empty;
        string spriteName = string.Empty;
        string strName = string.Empty;
        int quality = 1;
        StarsGrid.SetActive(false);

        // On click, the cell's goods are converted back to an AwardItem and the shared tipsPos
        // marker is moved onto this cell's position.
        UIEventListener.Get(mitem).onClick = go =>
        {
           GoodDes item = info;
            var award = GoodDesToAwardItem(item);
            int depth = transform.GetComponent<UIPanel>().depth;
            _tipsPos.transform.position = mitem.transform.position;
            AwardTipsContext tipContext = new AwardTipsContext
            {
                AwardItem = award,
                ClickedTrans = _tipsPos.transform
            };
        };

        // The default branch serves every type without its own case, whatever its position in the
        // switch; None leaves the atlas and sprite empty.
        switch (info.GoodType)
        {
            case EnumGoodTypeMain.None:
                break;
            default:
                {
                    var goodsCfg = CfgGenericity<GoodsCfg>.Get(info.ID);
                    AtlasName = goodsCfg.atlas;
                    spriteName = goodsCfg.Image;
                    quality = goodsCfg.Quality;
                }
                break;

            case EnumGoodTypeMain.HuoBi:
            {
                // IDs 12 through 20 inclusive take their icon from MoneyIconCfg and keep quality
                // 1; any other HuoBi ID is read from GoodsCfg like ordinary goods.
                if (info.ID>=12 && info.ID<=20)
                {
                    var goodsCfg = CfgGenericity<MoneyIconCfg>.Get(info.ID);
                    AtlasName = goodsCfg.MoneyAtlasName;
                    spriteName = goodsCfg.MoneySpriteName;
                }
                else
                {
                    var goodsCfg = CfgGenericity<GoodsCfg>.Get(info.ID);
                    AtlasName = goodsCfg.atlas;
                    spriteName = goodsCfg.Image;
                    quality = goodsCfg.Quality;
                }
                break;
            }
            case EnumGoodTypeMain.ShengHunShi:
                {
                    // Only ShengHunShi and Rune set a caption, so only their Name label stays
                    // visible.
                    strName = "DNA";
                    var goodsCfg = CfgGenericity<GoodsCfg>.Get(info.ID);
                    AtlasName = goodsCfg.atlas;
                    spriteName = goodsCfg.Image;
                }
                break;
            case EnumGoodTypeMain.Rune:
                {
                    strName = "碎";
                    var goodsCfg = CfgGenericity<GoodsCfg>.Get(info.ID);
                    AtlasName = goodsCfg.atlas;
                    spriteName = goodsCfg.Image;
                }
                break;

            case EnumGoodTypeMain.GoodsEquip:
                {
                    var equipCfg = CfgGenericity<EquipmentCfg>.Get(info.ID);
                    AtlasName = equipCfg.Icon;
                    spriteName = equipCfg.IconName;
                    quality = equipCfg.Quality;
                }
                break;
            case EnumGoodTypeMain.HeroCard:
                {
                    var heroCfg = CfgGenericity<HeroCfg>.Get(info.ID);
                    AtlasName = heroCfg.HeroModelCfg.headAtlas;
                    spriteName = heroCfg.HeroModelCfg.headSprite;
                    quality = heroCfg.Quality;
                    StarsGrid.SetActive(true);
                    SpriteShadow.SetActive(true);

                    // Star i is shown when i < StarLevel; with 5 stars under the grid and
                    // StarLevel 3, stars 0 to 2 show and stars 3 and 4 hide.
                    for (int i = 0; i < StarsGrid.transform.childCount; i++)
                    {
                        StarsGrid.transform.GetChild(i).gameObject.SetActive(i < heroCfg.StarLevel);
                    }
                }
                break;
            case EnumGoodTypeMain.Diamond:
                {
                    // Diamond, Gold and Mineral use the fixed MoneyIconCfg ids 6, 1 and 7, the
                    // same ids GoodDesToAwardItem writes as CfgId.
                    var goodsCfg = CfgGenericity<MoneyIconCfg>.Get(6);
                    AtlasName = goodsCfg.MoneyAtlasName;
                    spriteName = goodsCfg.MoneySpriteName;
                }
                break;
            case EnumGoodTypeMain.Gold:
                {
                    var goodsCfg = CfgGenericity<MoneyIconCfg>.Get(1);
                    AtlasName = goodsCfg.MoneyAtlasName;
                    spriteName = goodsCfg.MoneySpriteName;
                }
                break;
            case EnumGoodTypeMain.Mineral:
                {
                    var goodsCfg = CfgGenericity<MoneyIconCfg>.Get(7);
                    AtlasName = goodsCfg.MoneyAtlasName;
                    spriteName = goodsCfg.MoneySpriteName;
                }
                break;
            case EnumGoodTypeMain.GoodsMoney:
                {
                    var goodsCfg = CfgGenericity<MoneyIconCfg>.Get(info.ID);
                    AtlasName = goodsCfg.MoneyAtlasName;
                    spriteName = goodsCfg.MoneySpriteName;
                }
                break;
        }

        Frame.spriteName = GetItemQualityFrame(quality);
        SetUiSpriteName(Pic, AtlasName, spriteName);
        Name.text = strName;
        Name.gameObject.SetActive(Name.text != string.Empty);

        AwardNum.text = info.Count.ToString();
        // The count shows only above 1: Count 1 hides the label, while Count 5 shows "5".
        AwardNum.gameObject.SetActive(info.Count > 1);
    }

    /// <summary>
    /// Plays the click sound and destroys the view through ViewManager rather than hiding it.
    /// </summary>
    void OnClickClose(GameObject go)
    {
        Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
        EventRemove();
        ViewManager.GetInstance().Destroy<UIAwardResultTips>();
    }

    private void OnClickElement(GameObject btn)
    {
    }
    #endregion

    #region 数据转换层函数
    /// <summary>
    /// Maps a display entry back to a reward. Gold, Diamond and Mineral become GameMoney with CfgId
    /// forced to 1, 6 and 7, and other types keep their ID. Gold with Count 500 gives {GameMoney,
    /// 500, 1}. HuoBi and None have no branch and yield EnumRewardType.None.
    /// </summary>
    public static AwardItem GoodDesToAwardItem(GoodDes item)
    {
        var type = EnumRewardType.None;
        var awardID = item.ID;

        if (item.GoodType == EnumGoodTypeMain.Gold)
        {
            type = EnumRewardType.GameMoney;
            awardID = 1;
        }
        else if (item.GoodType == EnumGoodTypeMain.Diamond)
        {
            type = EnumRewardType.GameMoney;
            awardID = 6;
        }
        else if (item.GoodType == EnumGoodTypeMain.Mineral)
        {
            type = EnumRewardType.GameMoney;
            awardID = 7;
        }
        else if (item.GoodType == EnumGoodTypeMain.ShengHunShi)
            type = EnumRewardType.ShengHunShi;
        else if (item.GoodType == EnumGoodTypeMain.Rune)
            type = EnumRewardType.Rune;
        else if (item.GoodType == EnumGoodTypeMain.GoodsEquip)
            type = EnumRewardType.Equip;
        else if (item.GoodType == EnumGoodTypeMain.HeroCard)
            type = EnumRewardType.Hero;
        else if (item.GoodType == EnumGoodTypeMain.GoodsMoney)
            type = EnumRewardType.GameMoney;
        var award = new AwardItem
        {
            AwardType = type,
            AwardNum = item.Count,
            CfgId = awardID
        };

        return award;
    }

    /// <summary>
    /// Reverse mapping. The type starts as HuoBi, so GameMoney with a CfgId other than 1, 6 or 7,
    /// Goods, and any unlisted reward type all end as HuoBi with ID set to CfgId. GameMoney with
    /// CfgId 6 becomes a Diamond with ID 6.
    /// </summary>
    private static GoodDes AwardItemToGoodDes(AwardItem item)
    {
        var type = EnumGoodTypeMain.HuoBi;
        var tmp = new GoodDes();
        tmp.ID = item.CfgId;
        tmp.Count = item.AwardNum;
        if (item.AwardType == EnumRewardType.GameMoney)
        {
            if (item.CfgId == 1)
                type = EnumGoodTypeMain.Gold;
            else if (item.CfgId == 6)
                type = EnumGoodTypeMain.Diamond;
            else if (item.CfgId == 7)
                type = EnumGoodTypeMain.Mineral;
            else
            {
                // Only logs; the entry still returns as HuoBi, and LoadElement then picks its icon
                // table by the 12 to 20 ID range.
                Debug.Log(Assets.Scripts.Public.Utils.GetColorLog("No Such Type Of HuoBi", Color.yellow));
            }
        }
        else if (item.AwardType == EnumRewardType.Hero)
            type = EnumGoodTypeMain.HeroCard;
        else if (item.AwardType == EnumRewardType.Equip)
            type = EnumGoodTypeMain.GoodsEquip;
        else if (item.AwardType == EnumRewardType.Rune)
            type = EnumGoodTypeMain.Rune;
        else if (item.AwardType == EnumRewardType.ShengHunShi)
            type = EnumGoodTypeMain.ShengHunShi;
        else if (item.AwardType == EnumRewardType.Goods)
            type = EnumGoodTypeMain.HuoBi;
        tmp.GoodType = type;
        return tmp;
    }
    #endregion

}
