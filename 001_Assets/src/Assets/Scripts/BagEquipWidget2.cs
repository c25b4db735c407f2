/*
 * Fills one grid slot's visuals for BagEquipMgr2. Show takes an item key and the full dictionary
 * and reads the entry at that key. It then runs the display steps for icon, quality frame, name
 * with quality, holding hero, selection, in-use marker and optional level. Child objects are found
 * by name in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;

public class BagEquipWidget2 : MonoBehaviour
{
    /// <summary>
    /// The entry read from the dictionary in Show, exposed through WidgetInfo.
    /// </summary>
    private BagEquipInfo _mWidgetInfo;
    private UISprite _mIconSprite;
    private UISprite _mKuangSprite;
    private UILabel _mNameLabel;
    private UILabel _mUsedHeroLabel;
    private GameObject _mSelectBkObj;                       //被选中的背景
    private GameObject _mIsUsingObj;                        //是否被使用
    private Transform _mLevelTrans;                         //道具等级
    private Transform _mCurTrans;

    public BagEquipInfo WidgetInfo
    {
        get { return _mWidgetInfo; }
    }
    void Awake()
    {
        _mCurTrans = transform;
        FindObjs();
    }

    private void FindObjs()
    {
        _mIconSprite = _mCurTrans.FindChild("Icon").GetComponent<UISprite>();
        _mKuangSprite = _mCurTrans.FindChild("Kuang").GetComponent<UISprite>();
        _mNameLabel = _mCurTrans.FindChild("Name").GetComponent<UILabel>();
        _mUsedHeroLabel = _mCurTrans.FindChild("HeroName").GetComponent<UILabel>();
        _mSelectBkObj = _mCurTrans.FindChild("Select").gameObject;
        _mIsUsingObj = _mCurTrans.FindChild("IsUsing").gameObject;
        _mLevelTrans = _mCurTrans.FindChild("Level");
    }

    void Start()
    {

    }

    public void Show(int itemNum, Dictionary<int, BagEquipInfo> itemsInfoDic)
    {
        // Uses the indexer, so the key must exist or a KeyNotFoundException is thrown.
        // BagEquipMgr2 calls this only after TryGetValue found a non-null entry for the same key.
        _mWidgetInfo = itemsInfoDic[itemNum];
        ShowIcon();
        ShowKuang();
        ShowName();
        ShowUsedHeroName();
        ShowIsSelect();
        ShowIsUsing();
        ShowLevel();
    }

    private void ShowIcon()
    {
        EquipmentCfg equipmentCfg = EquipmentCfg.Get(_mWidgetInfo.EquipInfo.CfgId);
        string iconName = equipmentCfg.IconName;
        _mIconSprite.spriteName = iconName;
    }

    private void ShowKuang()
    {
        EquipmentCfg equipmentCfg = EquipmentCfg.Get(_mWidgetInfo.EquipInfo.CfgId);
        int quality = equipmentCfg.Quality;
        _mKuangSprite.atlas = ViewManager.GetInstance().GetAtlas("KuangAtlas");
        // The frame sprite name is ZhuangBei plus the quality, so quality 2 gives ZhuangBei2.
        _mKuangSprite.spriteName = "ZhuangBei" + quality.ToString();
    }

    private void ShowName()
    {
        EquipmentCfg equipmentCfg = EquipmentCfg.Get(_mWidgetInfo.EquipInfo.CfgId);
        Common.ShowTextAsPinZhi(_mNameLabel, equipmentCfg.Name, equipmentCfg.Quality);
    }

    private void ShowUsedHeroName()
    {
        // Null means no hero holds the item, so the hero label is disabled. Otherwise CardsCfg
        // supplies the name and quality for the hero's CfgId.
        Troop heroDue2Item = EquipmentMgr.Instance.GetHeroDue2Item((int)_mWidgetInfo.EquipInfo.Id);
        if (heroDue2Item != null)
        {
            string name = CardsCfg.Get(EquipmentMgr.Instance.GetHeroDue2Item((int)_mWidgetInfo.EquipInfo.Id).CfgId).Name;
            int quality = CardsCfg.Get(heroDue2Item.CfgId).Quality;
            Common.ShowTextAsPinZhi(_mUsedHeroLabel, name, quality);
            _mUsedHeroLabel.enabled = true;
        }
        else
        {
            _mUsedHeroLabel.enabled = false;
        }
    }

    private void ShowIsSelect()
    {
        _mSelectBkObj.SetActive(_mWidgetInfo.IsValidSelect);
    }

    private void ShowIsUsing()
    {
        _mIsUsingObj.SetActive(_mWidgetInfo.EquipInfo.IsUsing);
    }

    private void ShowLevel()
    {
        // The level child is optional; without it, no level is shown.
        if (_mLevelTrans == null)
        {
            return;
        }
        UILabel label = _mLevelTrans.GetComponent<UILabel>();
        // Levels above 0 show as +level, such as +5; otherwise the label is hidden.
        if (_mWidgetInfo.EquipInfo.Level > 0)
        {
            label.text = "+" + string.Format("{0}", _mWidgetInfo.EquipInfo.Level);
            label.gameObject.SetActive(true);
        }
        else
        {
            label.gameObject.SetActive(false);
        }
    }
}
