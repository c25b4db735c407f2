/*
 * Fills one hero card's NGUI sprites and labels from a HeroWidgetInfo. Awake caches the card's
 * child widgets by fixed names, so Show must run after it. Show keeps the info and writes each
 * visual field from it in one pass. It ends with the selection state, which sets the background
 * and the pick-order badge.
 */
using UnityEngine;
using cfg;

/// <summary>
/// Display state for one card. SelectNum is read only when IsSelect is true, and it must then be 1
/// or 2.
/// </summary>
public class HeroWidgetInfo
{
    public HeroInfo BaseInfo;
    public bool IsSelect = false;
    public int OrderNum = -1;
    public int SelectNum = -1;
}
public class HeroWidget:MonoBehaviour
{
    HeroWidgetInfo _mWidgetInfo;

    UISprite _mBkSprite;    UISprite _mKuangSprite; UISprite _mHeadSprite; UISprite _mStarLevelSprite; UILabel _mHeroNameLabel;
    UISprite _mBingZhongSprite; UILabel _mHeroLevelLabel; UILabel _mZhanLiLabel; UILabel _mTongValueLabel; UILabel _mWuValueLabel;
    UILabel _mZhiValueLabel;    UISprite _mSelectNumSprite;
    Transform _mCurTrans;

    public HeroWidgetInfo WidgetInfo { get { return _mWidgetInfo; } }

    void Awake()
    {
        _mCurTrans = transform;
        FindObjs();
    }

    /// <summary>
    /// Each named child must exist and carry the expected component. A missing name makes FindChild
    /// return null, and the GetComponent call on it throws.
    /// </summary>
    void FindObjs()
    {
        _mBkSprite = _mCurTrans.FindChild("BK").GetComponent<UISprite>();
        _mKuangSprite = _mCurTrans.FindChild("Kuang").GetComponent<UISprite>();
        _mHeadSprite = _mCurTrans.FindChild("Head").GetComponent<UISprite>();
        _mStarLevelSprite = _mCurTrans.FindChild("StarLevel").GetComponent<UISprite>();
        _mHeroNameLabel = _mCurTrans.FindChild("Name").GetComponent<UILabel>();
        _mBingZhongSprite = _mCurTrans.FindChild("BingZhong").GetComponent<UISprite>();
        _mHeroLevelLabel = _mCurTrans.FindChild("Level").GetComponent<UILabel>();
        _mZhanLiLabel = _mCurTrans.FindChild("ZhanLi").GetComponent<UILabel>();
        _mTongValueLabel = _mCurTrans.FindChild("Tong").GetComponent<UILabel>();
        _mWuValueLabel = _mCurTrans.FindChild("Wu").GetComponent<UILabel>();
        _mZhiValueLabel = _mCurTrans.FindChild("Zhi").GetComponent<UILabel>();
        _mSelectNumSprite = _mCurTrans.FindChild("Num").GetComponent<UISprite>();        
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void Show(HeroWidgetInfo widgetInfo)
    {
        // The info is kept so WidgetInfo can return it and the Show helpers can read from it.
        _mWidgetInfo = widgetInfo;
        //kuang
        int kuangValue = _mWidgetInfo.BaseInfo.Cfg.Quality;
        ShowKuang(kuangValue); 
        //head
        ShowHead();
        //starlevel
        int starLevelValue = _mWidgetInfo.BaseInfo.Cfg.StarLevel;
        ShowStarLevel(starLevelValue);
        //heroname
        ShowHeroName();
        //bingzhong
        ShowBingZhong();
        //level
        int levelValue = _mWidgetInfo.BaseInfo.Level;
        ShowLevel(levelValue);
        //zhanli
        int zhanLiValue = (int)(_mWidgetInfo.BaseInfo.getValue(GameServer.Proto.Commom.ArmyPropertyType.GS_Power));
        ShowZhanLi(zhanLiValue);
        //tong
        int tongValue = 0;
        ShowTong(tongValue);
        //wu
        int wuValue = 0;
        ShowWu(wuValue);
        //zhi
        int zhiValue = 0;
        ShowZhi(zhiValue);
        //IsValidSelect
        ShowIsValidSelect();
    }
    /// <summary>
    /// Chooses the plain or selected background by IsSelect, which is the same choice
    /// ShowIsValidSelect makes.
    /// </summary>
    void ShowBK()
    {
        if (!_mWidgetInfo.IsSelect)
        {
            _mBkSprite.spriteName = "WuJiang";
        }
        else
        {
            _mBkSprite.spriteName = "WuJiangXuanZhong";
        }
    }
    void ShowKuang(int quality)
    {
        // The frame sprite name is the prefix plus the quality, so quality 3 gives WuJiang3 and
        // the atlas needs one frame sprite per quality value.
        string spriteKuangName = "WuJiang" + quality.ToString();
        _mKuangSprite.spriteName = spriteKuangName;
    }
    void ShowHead()
    {
        // The head sprite name comes from the model config found by the hero config's ModelId.
        string spriteHeadName = CfgGenericity<HeroModelCfg>.Get(_mWidgetInfo.BaseInfo.Cfg.ModelId).headSprite;
        _mHeadSprite.spriteName = spriteHeadName;
    }
    void ShowStarLevel(int starLevel)
    {
        // Star level 5 maps to the sprite 5Xing.
        _mStarLevelSprite.spriteName = starLevel.ToString() + "Xing";
    }
    void ShowHeroName()
    {
        _mHeroNameLabel.text = _mWidgetInfo.BaseInfo.Name;
    }
    void ShowBingZhong()
    {
        string spriteBingZhong = string.Empty;
        // Every card gets the Gong sprite whatever the hero.
        spriteBingZhong = "Gong";
        _mBingZhongSprite.spriteName = spriteBingZhong;
    }
    void ShowLevel(int level)
    {
        _mHeroLevelLabel.text = level.ToString();
    }
    void ShowZhanLi(int zhanLi)
    {
        _mZhanLiLabel.text = zhanLi.ToString();
    }
    void ShowTong(int tong)
    {
        _mTongValueLabel.text = tong.ToString();
    }
    void ShowWu(int wu)
    {
        _mWuValueLabel.text = wu.ToString();
    }
    void ShowZhi(int zhi)
    {
        _mZhiValueLabel.text = zhi.ToString();
    }
    /// <summary>
    /// A selected card gets the highlighted background and a visible badge for pick order 1 or 2.
    /// Any other SelectNum logs an error and still shows the badge with its previous sprite. An
    /// unselected card gets the plain background and no badge.
    /// </summary>
    void ShowIsValidSelect()
    {
        if (_mWidgetInfo.IsSelect)
        {
            _mBkSprite.spriteName = "WuJiangXuanZhong";
            switch (_mWidgetInfo.SelectNum)
            {
                case 1:   
                     _mSelectNumSprite.spriteName = "XuanZe1";
                   break;
                case 2:
                   _mSelectNumSprite.spriteName = "XuanZe2";
                   break;
                default:
                    Debug.LogError("Error:HeroWidget valid selected num is Wrong!");
                    break;
            }
            _mSelectNumSprite.gameObject.SetActive(true);
        }
        else
        {
            _mBkSprite.spriteName = "WuJiang";
            _mSelectNumSprite.gameObject.SetActive(false);
        }
    }
}
