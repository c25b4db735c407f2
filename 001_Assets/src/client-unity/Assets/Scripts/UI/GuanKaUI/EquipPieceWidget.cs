/*
 * Renders one equipment entry. Awake caches the icon, frame, name, hero name, selection and in-use
 * children, and Show stores a BagEquipInfo and then refreshes each part from it. The icon, frame
 * and name each look up the same EquipmentCfg by the item's CfgId. The hero label asks
 * EquipmentMgr which troop holds the item, and the two markers follow the info's flags. Show must
 * run after Awake, because every refresh reads the cached children.
 */
using UnityEngine;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using cfg;

/// <summary>
/// EquipPieceWidget.cs
/// 背包中单个装备控件
/// 继承：无
/// 调用关系：BagPanel 调用
/// 创建时间：2014-07-21
/// </summary>
public class EquipPieceWidget : MonoBehaviour
{


    #region Public Methods

    /// <summary>
    /// Returns the info stored by the last Show call, or the type's default value before any Show.
    /// </summary>
    public BagEquipInfo WidgetInfo
    {
        get
        {
            return _mWidgetInfo;
        }
    }

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    void Awake()
    {
        _mCurTrans = transform;
        FindObjs();
    }

    /// <summary>
    /// 查找Obj，初始化界面元素
    /// </summary>
    private void FindObjs()
    {
        // FindChild returns null for a missing child, so the following GetComponent or gameObject
        // access throws and Awake stops.
        _mIconSprite = _mCurTrans.FindChild("Icon").GetComponent<UISprite>();
        _mKuangSprite = _mCurTrans.FindChild("Kuang").GetComponent<UISprite>();
        _mNameLabel = _mCurTrans.FindChild("Name").GetComponent<UILabel>();
        _mUsedHeroLabel = _mCurTrans.FindChild("HeroName").GetComponent<UILabel>();
        _mSelectBKObj = _mCurTrans.FindChild("Select").gameObject;
        _mIsUsingObj = _mCurTrans.FindChild("IsUsing").gameObject;
    }

    /// <summary>
    /// Start is called just before any of the
    /// Update methods is called the first time.
    /// </summary>
    void Start()
    {

    }

    /// <summary>
    /// Update is called every frame, if the
    /// MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {

    }

    /// <summary>
    /// 显示装备控件
    /// </summary>
    /// <param name="widgetInfo">Widget info.</param>
    public void Show(ref BagEquipInfo widgetInfo)
    {
        // The info is stored before the refresh calls because each of them reads _mWidgetInfo
        // rather than taking a parameter.
        _mWidgetInfo = widgetInfo;

        ShowIcon();

        ShowKuang();

        ShowName();

        ShowUsedHeroName();

        ShowIsSelect();

        ShowIsUsing();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// 显示Icon
    /// </summary>
    private void ShowIcon()
    {
        EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(_mWidgetInfo.EquipInfo.CfgId);
        string iconName = equipCfg.IconName;
        _mIconSprite.spriteName = iconName;
    }

    /// <summary>
    /// 显示Kuang
    /// </summary>
    private void ShowKuang()
    {
        EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(_mWidgetInfo.EquipInfo.CfgId);
        int quality = equipCfg.Quality; ;
        // 品质相关
        _mKuangSprite.atlas = ViewManager.GetInstance().GetAtlas("KuangAtlas");
        // The frame sprite name is the prefix plus the quality number; for example, quality 3
        // gives ZhuangBei3 in KuangAtlas.
        _mKuangSprite.spriteName = "ZhuangBei" + quality.ToString();
    }

    /// <summary>
    /// 显示Name
    /// </summary>
    private void ShowName()
    {
        EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(_mWidgetInfo.EquipInfo.CfgId);

        string name = equipCfg.Name;
        int quality = equipCfg.Quality;

        Common.ShowTextAsPinZhi(_mNameLabel, name, quality);
    }

    /// <summary>
    /// 显示被使用的武将名
    /// </summary>
    private void ShowUsedHeroName()
    {
        // 获得装备的武将
        GameServer.Proto.Protocol.Troop cardInfo = EquipmentMgr.Instance.GetHeroDue2Item((int)_mWidgetInfo.EquipInfo.Id);
        // A null troop hides the label. Otherwise the troop's CfgId picks the card config for both
        // the name and its quality.
        if (cardInfo != null)
        {
            // 如果装备有装备的英雄，则显示
            string cardName = CardsCfg.Get(EquipmentMgr.Instance.GetHeroDue2Item((int)_mWidgetInfo.EquipInfo.Id).CfgId).Name;
            int quality = CardsCfg.Get(cardInfo.CfgId).Quality;

            Common.ShowTextAsPinZhi(_mUsedHeroLabel, cardName, quality);

            _mUsedHeroLabel.enabled = true;
        }
        else
        {
            _mUsedHeroLabel.enabled = false;
        }
    }

    /// <summary>
    /// 显示是否被选中
    /// </summary>
    private void ShowIsSelect()
    {
        // The selection background mirrors IsValidSelect on each Show.
        if (_mWidgetInfo.IsValidSelect)
        {
            _mSelectBKObj.SetActive(true);
        }
        else
        {
            _mSelectBKObj.SetActive(false);
        }
    }

    /// <summary>
    /// 显示是否正在使用
    /// </summary>
    private void ShowIsUsing()
    {
        // The in-use marker mirrors EquipInfo.IsUsing, independently of whether ShowUsedHeroName
        // found a troop.
        if (_mWidgetInfo.EquipInfo.IsUsing)
        {
            _mIsUsingObj.SetActive(true);
        }
        else
        {
            _mIsUsingObj.SetActive(false);
        }
    }
    #endregion

    #region Private Members
    private BagEquipInfo _mWidgetInfo;

    private UISprite _mIconSprite;

    private UISprite _mKuangSprite;

    private UILabel _mNameLabel;

    private UILabel _mUsedHeroLabel;

    private GameObject _mSelectBKObj;

    private GameObject _mIsUsingObj;

    private Transform _mCurTrans;


    #endregion
}
