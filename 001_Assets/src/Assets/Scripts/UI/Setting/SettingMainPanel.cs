using cfg;
using System;
using Assets.Scripts.Role;
using Assets.Scripts.Avatar;
using UnityEngine;
using GameServer.Proto.Protocol;
using Assets.Scripts.UI;
using Assets.Scripts.MarriageMgr;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Game;
using Assets.Scripts.FriendMgr;
using Assets.Scripts.MsgAlert;

using Debug = GameDebug;
using GameServer.Proto.Public;
using GameServer.Proto;

public class SettingMainPanel : View
{
    UILabel mRoleName;
    UISprite mSpriteHeroIcon;
    UILabel mLabelHeadLevel;
    UILabel mLabelHeadVip;
    UISprite mSpriteHeadSex;
    UIToggle mToggleMale;
    UIToggle mToggleFemale;

    UILabel mLabelLevel;
    UILabel mLabelExp;
    UILabel mLabelAccount;
    UILabel mLabelEnergy;
    UILabel mLabelInterval;
    UILabel mLabelRestoreTime;
    UISlider mSliderDisplayCapacity;
    UISlider mSliderAllowFight;
    UILabel mSliderDisplayCapacityTipOn;
    UILabel mSliderDisplayCapacityTipOff;
    UILabel mSliderAllowFightTipOn;
    UILabel mSliderAllowFightTipOff;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    void FindObjs()
    {
        mRoleName = transform.Find("subd_yi/txt_HeroName").GetComponent<UILabel>();
        mSpriteHeroIcon = transform.Find("subd_yi/subd_Heard1/HeroIcon").GetComponent<UISprite>();
        mLabelHeadLevel = transform.Find("subd_yi/subd_Heard1/Level").GetComponent<UILabel>();
        mLabelHeadVip = transform.Find("subd_yi/subd_Heard1/VIP").GetComponent<UILabel>();
        mSpriteHeadSex = transform.Find("subd_yi/subd_Heard1/Sex").GetComponent<UISprite>();
        mToggleMale = transform.Find("subd_yi/ckb_Checkbox1").GetComponent<UIToggle>();
        mToggleFemale = transform.Find("subd_yi/ckb_Checkbox2").GetComponent<UIToggle>();

        mLabelLevel = transform.Find("subd_er/txt_DengJi").GetComponent<UILabel>();
        mLabelExp = transform.Find("subd_er/txt_TelvarelYan").GetComponent<UILabel>();
        mLabelAccount = transform.Find("subd_er/txt_ID").GetComponent<UILabel>();
        mLabelEnergy = transform.Find("subd_er/txt_DangQian").GetComponent<UILabel>();
        mLabelInterval = transform.Find("subd_er/txt_HuiFuJianGe").GetComponent<UILabel>();
        mLabelRestoreTime = transform.Find("subd_er/txt_XiaCiHuiFu").GetComponent<UILabel>();
        mSliderDisplayCapacity = transform.Find("subd_er/subd_NO/sld_Slider").GetComponent<UISlider>();
        mSliderDisplayCapacityTipOn = transform.Find("subd_er/subd_NO/txt_No").GetComponent<UILabel>();
        mSliderDisplayCapacityTipOff = transform.Find("subd_er/subd_NO/txt_Off").GetComponent<UILabel>();
        mSliderAllowFight = transform.Find("subd_er/subd_Off/sld_Slider").GetComponent<UISlider>();
        mSliderAllowFightTipOn = transform.Find("subd_er/subd_Off/txt_On").GetComponent<UILabel>();
        mSliderAllowFightTipOff = transform.Find("subd_er/subd_Off/txt_Off").GetComponent<UILabel>();

        mGoChangeHead = transform.Find("GaiTouXiang").gameObject;
        mGoChangeName = transform.Find("GaiNiCheng").gameObject;
        mGoAudioSetting = transform.Find("YinXiaoSheZhi").gameObject;
        mGoChangeAward = transform.Find("DuiHuanLiBao").gameObject;
        mGoChangeHead.SetActive(false);
        mGoChangeName.SetActive(false);
        mGoAudioSetting.SetActive(false);
        mGoChangeAward.SetActive(false);

        UIEventListener.Get(transform.Find("subd_yi/subd_button_GHNiCheng/buttonBkGHNiCheng").gameObject).onClick = OnChangeNickname;
        UIEventListener.Get(transform.Find("subd_yi/subd_button_GHTouXiang/buttonBkGHTouXiang").gameObject).onClick = OnChangeHeadIcon;
        UIEventListener.Get(transform.Find("subd_si/subd_button_system/buttonBk").gameObject).onClick = OnSystemSetting;
        UIEventListener.Get(transform.Find("subd_si/subd_button_giftBag/buttonBk").gameObject).onClick = OnChangeAward;
        UIEventListener.Get(transform.Find("subd_si/subd_button_logoff/buttonBkl").gameObject).onClick = OnLogOff;
        UIEventListener.Get(transform.Find("subd_san/subd_button_close/buttonBkclose").gameObject).onClick = OnClose;
        UIEventListener.Get(mToggleMale.gameObject).onClick = OnClickSex;
        UIEventListener.Get(mToggleFemale.gameObject).onClick = OnClickSex;
        EventDelegate.Add(mSliderDisplayCapacity.onChange, OnDisplyCapcityChange);
        EventDelegate.Add(mSliderAllowFight.onChange, OnAllowFightChange);
    }

    void OnClickSex(GameObject go)
    {
        if (mToggleMale.value == Singleton<RoleMgr>.Instance.Sex)
        {
            return;
        }

        if (Singleton<MarriageMgr>.Instance.State == EnumMarriageState.Married
            || Singleton<MarriageMgr>.Instance.State == EnumMarriageState.Divorcing)
        {
            mToggleMale.value = Singleton<RoleMgr>.Instance.Sex;
            mToggleFemale.value = !Singleton<RoleMgr>.Instance.Sex;
            AlertBox.Show("结婚后不能改变性别", 54, 54, 54);
            return;
        }

        const int kConstStrPropertyId = 60050;
        int cost = int.Parse(CfgGenericity<Consts>.Get(kConstStrPropertyId).content);
        if (Singleton<RoleMgr>.Instance.Yuanbao < cost)
        {
            mToggleMale.value = Singleton<RoleMgr>.Instance.Sex;
            mToggleFemale.value = !Singleton<RoleMgr>.Instance.Sex;

            MessageBoxShort.Show("钻石不足，是否购买？", () =>
            {
                UIShop.InParam param = new UIShop.InParam();
                param.fromWhich = FromWhichPanel.SettingMainPanel;
                param.shopType = EnumShopType.Gold;
                ViewManager.Ins.ShowView<UIShop>(LAYER_WAITTING, param);
            });
            return;
        }

        int times = (Singleton<RoleMgr>.Instance.ChangeFlag & 1) == 1 ? 2 : 1;
        UIConfirmChangeSex.InParam inParam = new UIConfirmChangeSex.InParam()
        {
            cost = cost,
            strSexIcon = !Singleton<RoleMgr>.Instance.Sex ? "male" : "female",
            times = times,
            onConfirm = x =>
            {
                if (x)
                {
                    Singleton<RoleMgr>.Instance.ChangeSex(mToggleMale.value);
                    SetUISpriteName(mSpriteHeadSex.gameObject, "CommonUIAtlas", Singleton<RoleMgr>.Instance.Sex ? "male" : "female");
                }
                else
                {
                    mToggleMale.value = Singleton<RoleMgr>.Instance.Sex;
                    mToggleFemale.value = !Singleton<RoleMgr>.Instance.Sex;
                }
            }
        };
        ViewManager.Ins.ShowView<UIConfirmChangeSex>(110, inParam);
    }

    void OnAllowFightChange()
    {
        bool allow = mSliderAllowFight.value == 1.0f ? true : false;
        Singleton<AvatarMgr>.Instance.AllowChallenge(allow);
    }

    void OnDisplyCapcityChange()
    {
        bool allow = mSliderDisplayCapacity.value == 1.0f ? true : false;
        Singleton<AvatarMgr>.Instance.ShowFormation(allow);
    }

    void OnSexChangeEventNotify()
    {
        mToggleMale.value = Singleton<RoleMgr>.Instance.Sex;
        mToggleFemale.value = !Singleton<RoleMgr>.Instance.Sex;
        ShowAllData();
    }

    void OnLogOff(GameObject go) { }

    GameObject mGoChangeHead;
    void OnChangeAward(GameObject go) { mGoChangeAward.SetActive(true); }

    GameObject mGoAudioSetting;
    void OnSystemSetting(GameObject go) { mGoAudioSetting.SetActive(true); }

    GameObject mGoChangeName;
    void OnChangeHeadIcon(GameObject go) { mGoChangeHead.SetActive(true); }

    GameObject mGoChangeAward;
    void OnChangeNickname(GameObject go) { mGoChangeName.SetActive(true); }

    void AddDelegate()
    {
        Singleton<AvatarMgr>.Instance.SChangeNameEvent += OnChangeName;
        Singleton<AvatarMgr>.Instance.SChangeAvatarEvent += OnChangeAvatar;
        Singleton<AvatarMgr>.Instance.SPurchaseAvatarEvent += OnPurchaseAvatarEvent;
        Singleton<AvatarMgr>.Instance.SShowFormationEvent += OnDisplayCapacity;
        Singleton<AvatarMgr>.Instance.SAllowChallengeEvent += OnAllowFight;
        Singleton<RoleMgr>.Instance.SChangeSexEvent += OnSexChangeEventNotify;
        RoleEvent.JunLingChanged += OnNengLiangChanged;
        Singleton<RoleMgr>.Instance.OnUpdateResetTimeNenLiang += OnUpdateNenLiangTime;
    }

    void OnUpdateNenLiangTime(DateTime obj)
    {
        ResetNenLiangTimer();
    }

    void OnAllowFight(SAllowChallenge obj)
    {
        ShowAllData();
    }

    void OnDisplayCapacity(SShowFormation obj)
    {
        ShowAllData();
    }

    void OnPurchaseAvatarEvent(SPurchaseAvatar obj)
    {
        ShowAllData();
        mGoChangeHead.SetActive(true);
    }

    void OnChangeAvatar(SChangeAvatar obj)
    {
        ShowAllData();
    }

    void OnChangeName(SChangeName obj)
    {
        ShowAllData();
    }

    void RemoveDelegate()
    {
        Singleton<AvatarMgr>.Instance.SChangeNameEvent -= OnChangeName;
        Singleton<AvatarMgr>.Instance.SChangeAvatarEvent -= OnChangeAvatar;
        Singleton<AvatarMgr>.Instance.SPurchaseAvatarEvent -= OnPurchaseAvatarEvent;
        Singleton<AvatarMgr>.Instance.SShowFormationEvent -= OnDisplayCapacity;
        Singleton<AvatarMgr>.Instance.SAllowChallengeEvent -= OnAllowFight;
        Singleton<RoleMgr>.Instance.SChangeSexEvent -= OnSexChangeEventNotify;
        RoleEvent.JunLingChanged -= OnNengLiangChanged;
        Singleton<RoleMgr>.Instance.OnUpdateResetTimeNenLiang -= OnUpdateNenLiangTime;
    }

    void OnNengLiangChanged(int arg)
    {
        mLabelEnergy.text = string.Format("[c4dadf]当前能量：[-][ffffff]{0}/{1}[-]", arg, Singleton<RoleMgr>.Instance.GetJunLingLimit());
    }

    void OnDestroy()
    {
        RemoveDelegate();
        CancelInvoke("OnJunLingTimer");
    }

    void OnClose(GameObject go)
    {
        ViewManager.Ins.Destroy<SettingMainPanel>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        ShowAllData();
    }

    void ShowAllData()
    {
        mRoleName.text = Singleton<RoleMgr>.Instance.RoleName;
        var avatarCfg = CfgGenericity<AvatarCfg>.Get(Singleton<AvatarMgr>.Instance.AvatarId);
        SetUISpriteName(mSpriteHeroIcon.gameObject, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
        mLabelHeadLevel.text = Singleton<RoleMgr>.Instance.Level.ToString();
        mLabelHeadVip.text = Singleton<RoleMgr>.Instance.VipLevel.ToString();
        SetUISpriteName(mSpriteHeadSex.gameObject, "CommonUIAtlas", Singleton<RoleMgr>.Instance.Sex ? "male" : "female");
        mToggleMale.value = Singleton<RoleMgr>.Instance.Sex;
        mToggleFemale.value = !Singleton<RoleMgr>.Instance.Sex;

        int level = Singleton<RoleMgr>.Instance.Level;
        mLabelLevel.text = string.Format("[c4dadf]等级：[-][ffffff]{0}[-]", level);
        if (level == 0)
        {
            level = 1;
        }
        RoleUpLevelCfg nextLevelCfg = CfgGenericity<RoleUpLevelCfg>.Get(level);
        int expMax = 0;
        if (nextLevelCfg != null)
        {
            expMax = nextLevelCfg.Exp;
        }
        mLabelExp.text = string.Format("[c4dadf]经验：[-][ffffff]{0}/{1}[-]", Singleton<RoleMgr>.Instance.Exp, expMax);
        mLabelAccount.text = string.Format("[c4dadf]账号ID：[-][ffffff]{0}[-]", Singleton<RoleMgr>.Instance.RoleId);
        mLabelEnergy.text = string.Format("[c4dadf]当前能量：[-][ffffff]{0}/{1}[-]", Singleton<RoleMgr>.Instance.JunLing, Singleton<RoleMgr>.Instance.GetJunLingLimit());
        mLabelInterval.text = string.Format("[c4dadf]恢复间隔：[-][ffffff]{0}分钟[-]", RoleMgr.EnergyUpdateDuration / 60);
        StartJunLingTimer();
        mSliderDisplayCapacity.value = Singleton<AvatarMgr>.Instance.RoleFormation ? 1 : 0;
        mSliderDisplayCapacityTipOn.gameObject.SetActive(Singleton<AvatarMgr>.Instance.RoleFormation);
        mSliderDisplayCapacityTipOff.gameObject.SetActive(!Singleton<AvatarMgr>.Instance.RoleFormation);
        mSliderAllowFight.value = Singleton<AvatarMgr>.Instance.RoleChallenge ? 1 : 0;
        mSliderAllowFightTipOn.gameObject.SetActive(Singleton<AvatarMgr>.Instance.RoleChallenge);
        mSliderAllowFightTipOff.gameObject.SetActive(!Singleton<AvatarMgr>.Instance.RoleChallenge);
    }

    void StartJunLingTimer()
    {
        CancelInvoke("OnJunLingTimer");
        InvokeRepeating("OnJunLingTimer", 0, 1.0f);
    }

    void ResetNenLiangTimer()
    {

    }

    void OnJunLingTimer()
    {
        if (Singleton<RoleMgr>.Instance.JunLing < Singleton<RoleMgr>.Instance.GetJunLingLimit())
        {
            if (Singleton<RoleMgr>.Instance.mNextJunLingUpdateRemain.TotalSeconds > 0)
            {
                mLabelRestoreTime.text = string.Format("[c4dadf]下次恢复：[-]{0}:{1}", Singleton<RoleMgr>.Instance.mNextJunLingUpdateRemain.Minutes, Singleton<RoleMgr>.Instance.mNextJunLingUpdateRemain.Seconds);
            }
            else
            {
                mLabelRestoreTime.text = string.Format("[c4dadf]下次恢复：[-]0:0");
            }
        }
        else
        {
            mLabelRestoreTime.text = string.Format("[c4dadf]下次恢复：[-]0:0");
        }
    }
}
