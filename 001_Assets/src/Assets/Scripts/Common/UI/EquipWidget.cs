/*
 * Renders one equipment slot from an Equipment value, switching between an empty layout and a
 * filled one. Awake caches the child widgets by fixed hierarchy paths, so Show only works after
 * Awake has run on this object. Show stores the value. For a non-null item it looks up the
 * EquipmentCfg by CfgId and fills the frame, icon, level badge, quality-coloured name and the
 * first item property. The TeYou group is filled and shown only when the config's Privilege is
 * positive.
 */
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;

public class EquipWidget : MonoBehaviour
{
    #region member

    /// <summary>
    /// Last value passed to Show, null included; read back through EquipInfo.
    /// </summary>
    Equipment _mEquipInfo;

    GameObject _mNotNullObj;
    GameObject _mNullObj;

    GameObject _mZhuanShuObj;
    GameObject _mTeYouObj;

    UISprite _mKuangSprite;
    UILabel _mEquipLvLabel;

    UISprite _mIconSprite;

    UILabel _mEquipNameLabel;

    UISprite _mAttrNameSprite;
    UILabel _mAttrValueLabel;

    UILabel _mHeroNameLabel;
    UILabel _mSpecialityLabel;

    #endregion

    #region interface

    /// <summary>
    /// Set in Awake before FindObjs, which resolves every path relative to it.
    /// </summary>
    private Transform _mCurTrans = null;

    public Equipment EquipInfo
    {
        get
        {
            return _mEquipInfo;
        }
    }



    #endregion

    #region unity



    void Awake()
    {
        _mCurTrans = transform;
        FindObjs();
    }

    void FindObjs()
    {
        // Transform.Find returns null for a missing path, so a prefab lacking any of these
        // children throws here during Awake.
        _mNotNullObj = _mCurTrans.Find("NotNull").gameObject;
        _mNullObj = _mCurTrans.Find("Null").gameObject;

        _mTeYouObj = _mCurTrans.Find("NotNull/TeYou").gameObject;
        _mZhuanShuObj = _mCurTrans.Find("NotNull/TeYou/ZhuanShu").gameObject;

        _mKuangSprite = _mCurTrans.Find("NotNull/Kuang").GetComponent<UISprite>();
        _mIconSprite = _mCurTrans.Find("NotNull/DaoJu").GetComponent<UISprite>();
        _mEquipNameLabel = _mCurTrans.Find("NotNull/txt_MingCheng").GetComponent<UILabel>();
        _mAttrNameSprite = _mCurTrans.Find("NotNull/ShuXing").GetComponent<UISprite>();
        _mAttrValueLabel = _mCurTrans.Find("NotNull/txt_ShuXing").GetComponent<UILabel>();

        _mHeroNameLabel = _mCurTrans.Find("NotNull/TeYou/txt_WuJiang").GetComponent<UILabel>();
        _mSpecialityLabel = _mCurTrans.Find("NotNull/TeYou/txt_JiNeng").GetComponent<UILabel>();

        _mEquipLvLabel = _mCurTrans.Find("NotNull/Level").GetComponent<UILabel>();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show(Equipment equipInfo)
    {
        _mEquipInfo = equipInfo;
        // Null selects the empty layout; nothing else on the widget is reset, so the filled
        // children keep their last values while hidden.
        if (_mEquipInfo == null)
        {
            ShowNull();
        }
        else
        {
            ShowNotNull(equipInfo);
        }
    }

    void ShowNull()
    {
        _mNotNullObj.SetActive(false);
        _mNullObj.SetActive(true);
    }

    void ShowNotNull(Equipment equipInfo)
    {
        _mNullObj.SetActive(false);
        _mNotNullObj.SetActive(true);

        EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(equipInfo.CfgId);

        //品质
        ShowKuang(equipCfg.Quality);

        //图标
        var iconName = equipCfg.IconName;
        ShowIcon(iconName);

        //装备等级
        ShowEquipLevel(equipInfo);

        string equipName = equipCfg.Name;
        ShowName(equipName, equipCfg.Quality);

        //属性
        ShowAttrName(equipInfo.ItemProperties[0].Type);
        // Only the first property is shown, so ItemProperties must hold at least one entry or the
        // index throws.
        int attrValue = equipInfo.ItemProperties[0].Amount;
        ShowAttrValue(attrValue);

        //极略 或 特性
        if (equipCfg.Privilege > 0)
        {
            //专属武将名字
            string heroName = equipCfg.PrivilegeHeroName;
            ShowHeroName(heroName);
            //装备装备带来的特性的 名字
            string specialityName = equipCfg.PrivilegeAttributeName;
            //极略的等级
            PassiveSkillCfg passiveCfg = SkillCfgs.Get(equipCfg.Privilege) as PassiveSkillCfg;
            // Privilege must name a skill whose config is a PassiveSkillCfg, because the as-cast
            // yields null for any other type and Level is read straight away.
            ShowSpecialityName(specialityName, passiveCfg.Level);


            _mTeYouObj.SetActive(true);
        }
        else
        {
            _mTeYouObj.SetActive(false);
        }

    }

    void ShowKuang(int equipQuality)
    {
        _mKuangSprite.atlas = ViewManager.GetInstance().GetAtlas("KuangAtlas");
        // Quality 3, for example, selects sprite ZhuangBei3 in KuangAtlas.
        _mKuangSprite.spriteName = "ZhuangBei" + equipQuality;
    }

    void ShowEquipLevel(Equipment equipInfo)
    {
        if (equipInfo.Level > 0)
        {
            // Level 5 gives +5; a level of zero or below hides the label instead.
            _mEquipLvLabel.text = "+" + string.Format("{0}", equipInfo.Level);
            _mEquipLvLabel.gameObject.SetActive(true);
        }
        else
        {
            _mEquipLvLabel.gameObject.SetActive(false);
        }
    }

    void ShowIcon(string iconName)
    {
        _mIconSprite.spriteName = iconName;
    }

    void ShowName(string equipName, int equipQuality)
    {
        Common.ShowTextAsPinZhi(_mEquipNameLabel, equipName, equipQuality);
    }

    void ShowAttrName(ArmyPropertyType equipType)
    {
        string attrNameMapName = string.Empty;
        switch (equipType)
        {
            case ArmyPropertyType.AttrPower:
                attrNameMapName = "BingLi";
                break;

            case ArmyPropertyType.AttrAttack:
                attrNameMapName = "Gongji";
                break;

            case ArmyPropertyType.AttrDefense:
                attrNameMapName = "Fangyu";
                break;

        }
        // Property types outside the three cases leave the name as string.Empty, which is assigned
        // unchanged.
        _mAttrNameSprite.spriteName = attrNameMapName;
    }

    void ShowAttrValue(int attrValue)
    {
        _mAttrValueLabel.text = attrValue.ToString();
    }

    void ShowHeroName(string heroName)
    {
        _mHeroNameLabel.text = heroName;
    }

    void ShowSpecialityName(string specialityName, int teXingLevel)
    {
        // A name Fire becomes [Fire], coloured with the passive skill level passed in the quality
        // slot.
        var UItext = "[" + specialityName + "]";
        Common.ShowTextAsPinZhi(_mSpecialityLabel, UItext, teXingLevel);
    }


    #endregion

}
