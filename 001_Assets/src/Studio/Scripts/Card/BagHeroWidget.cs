/*
 * Displays one hero from a bag list. BagHeroInfo pairs a HeroInfo with per-entry flags.
 * BagHeroWidget keeps a reference to the caller's dictionary of these entries plus the key of the
 * one it shows. Show stores both, then sets the quality frame, head sprite, star sprite, name,
 * selection marker and deployment badge. WidgetInfo and every Show method look the entry up by
 * that key, so a key missing from the dictionary throws KeyNotFoundException.
 */
using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using System.Collections.Generic;

//单独管理武将单个显示的类
public class BagHeroInfo
{
   public HeroInfo widgetInfo;
   /// <summary>
   /// When true, ShowSelect turns on the Select child.
   /// </summary>
   public bool IsValidSelect;
   public bool IsShangZhen;
}

public class BagHeroWidget : MonoBehaviour
{
    private UISprite _mKuangSprite;       
    private UISprite _mHeadSprite;
    private UISprite _mStarLevelSprite; 
    private UILabel _mNameSprite;
    private GameObject _mSelectObj;
    private Transform _mCurTrans;
    private GameObject _mShangZhenObj;
    //获取武将信息序列号
    private int _mItemNum;
    private Dictionary<int, BagHeroInfo> _mAllItemsInfoDic = new Dictionary<int, BagHeroInfo>();

    public BagHeroInfo WidgetInfo
    {
        get 
        {
            return _mAllItemsInfoDic[_mItemNum];
        }
    }


    void Awake()
    {
        _mCurTrans = transform;
        FindObjs();
    }

    private void FindObjs()
    {
       _mKuangSprite = _mCurTrans.GetComponent<UISprite>();
       _mHeadSprite = _mCurTrans.FindChild("Head").GetComponent<UISprite>();
       _mStarLevelSprite = _mCurTrans.FindChild("StarLevel").GetComponent<UISprite>();
       _mNameSprite = _mCurTrans.FindChild("Name").GetComponent<UILabel>();
        _mSelectObj = _mCurTrans.FindChild("Select").gameObject;
        _mShangZhenObj = _mCurTrans.FindChild("ShangZhen").gameObject;
    }


    // Use this for initialization
    void Start()
    {

    }

    public void Show(int itemNum,Dictionary<int,BagHeroInfo> itemsInfoDic)
    {
        _mAllItemsInfoDic = itemsInfoDic;
        _mItemNum = itemNum;

        ShowKuang();
        ShowHead();
        ShowStarLevel();
        ShowName();
        ShowSelect();
        ShowIsShangZhen();
    }

    private void ShowKuang()
    {
        // Frame sprite names are built from quality, so quality 3 uses "WuJiang3".
        string spriteName = "WuJiang" + _mAllItemsInfoDic[_mItemNum].widgetInfo.Cfg.Quality.ToString();
        _mKuangSprite.spriteName = spriteName;
    }

    private void ShowHead()
    {
        string spriteName =  CfgGenericity<HeroModelCfg>.Get(_mAllItemsInfoDic[_mItemNum].widgetInfo.Cfg.ModelId).headSprite;
        _mHeadSprite.spriteName = spriteName;
    }


    private void ShowStarLevel()
    {
        // Star level 5 selects the sprite "5Xing".
        string spriteName = _mAllItemsInfoDic[_mItemNum].widgetInfo.Cfg.StarLevel.ToString() + "Xing";
        _mStarLevelSprite.spriteName = spriteName;
    }

    private void ShowName()
    {
        string name = _mAllItemsInfoDic[_mItemNum].widgetInfo.Name;
        int quality = _mAllItemsInfoDic[_mItemNum].widgetInfo.Cfg.Quality;
        _mNameSprite.text = name;
        Common.ShowTextAsPinZhi(_mNameSprite, name, quality);
    }

    private void ShowSelect()
    {
        if (_mAllItemsInfoDic[_mItemNum].IsValidSelect == true)
        {
           _mSelectObj.SetActive(true);
        }
        else
        {
            _mSelectObj.SetActive(false);
        }
    }

    /// <summary>
    /// Can be called on its own to redraw the badge from the entry's current Status.
    /// </summary>
    public void ShowIsShangZhen()
    {
        // Main shows "ShangZhen", and Judge and Assist show "FuJiang". Any other non-Normal status
        // shows the badge with whatever sprite it already had, and Normal hides it.
        if (_mAllItemsInfoDic[_mItemNum].widgetInfo.Status != GameServer.Proto.Commom.EnumHeroStatus.Normal)
        {
            if (_mAllItemsInfoDic[_mItemNum].widgetInfo.Status == GameServer.Proto.Commom.EnumHeroStatus.Main)
                _mShangZhenObj.GetComponent<UISprite>().spriteName = "ShangZhen";
            else if (_mAllItemsInfoDic[_mItemNum].widgetInfo.Status == GameServer.Proto.Commom.EnumHeroStatus.Judge)
                _mShangZhenObj.GetComponent<UISprite>().spriteName = "FuJiang";
            else if (_mAllItemsInfoDic[_mItemNum].widgetInfo.Status == GameServer.Proto.Commom.EnumHeroStatus.Assist)
                _mShangZhenObj.GetComponent<UISprite>().spriteName = "FuJiang";
            _mShangZhenObj.SetActive(true);
        }
        else
        {
            _mShangZhenObj.SetActive(false);
        }
    }
}
