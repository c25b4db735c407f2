/*
 * Shows a hero's current stats next to the stats of the config at CfgId + 1, along with the
 * LiangShi cost and DNA progress, and sends the quality raise through HeroMgr.JinJieHero. Init
 * stores the shared HeroQiangHuaInfo and runs Begin, which computes the cost, fills the left and
 * right columns and sets the arrow buttons. The server reply arrives on SCardShengPinEvent in
 * OnSCardShengPin, which re-reads the hero and redraws the panel. The flags _mIsJinJieOver and
 * _mIsCanLeftOrRight block a second request and arrow navigation while a request is pending. Arrow
 * clicks move HeroNum through formation slots or servant types, hand the info back to the owning
 * panel and call Init again.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.Shop;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Cfg.Servant;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroJinJiePanel : MonoBehaviour
{
    #region Define

    /// <summary>
    /// Number of material cards the selection list must hold before SetIfCanJinJie enables the
    /// JinJie button's collider.
    /// </summary>
    private const int MaxCostCardNum = 3;
    /// <summary>
    /// Highest Cfg.Quality. At this value the cost is not recomputed, ShowHeroDNA returns early,
    /// the right column is hidden and the request is refused.
    /// </summary>
    private const int MaxHeroQuality = 7;

    /// <summary>
    /// Used by GetJinJieCost to build the WuJiangShengPinCfg key StarLevel * 10 + Quality + 1. For
    /// example, star 3 and quality 4 give key 35.
    /// </summary>
    private const int StarLevelMul = 10;

    private const string EnableSpriteName = "JinJieAnNiu";
    private const string UnEnableSpriteName = "JinJieAnNiuHui";

    private const float MLevelDelayTime = 0.00f;
    private const float MTongDelayTime = 0.20f;
    private const float MWuDelayTime = 0.40f;
    private const float MZhiDelayTime = 0.60f;
    
    #endregion

    #region Var
    private GameObject _mLeftOneBtn;
    private GameObject _mRightOneBtn;

    /// <summary>
    /// Shared with the owning QiangHua panel. Navigation changes BaseInfo and HeroNum in place and
    /// assigns the same object back to that panel.
    /// </summary>
    private HeroQiangHuaInfo _mFromInfo;

    private Transform _mCurPanelTrans;
    private Transform _mLeftTans;
    private Transform _mRightTrans;
    private UILabel _mJinJieCostLabel;
    private GameObject _mJinJieBtnObj;

    /// <summary>
    /// Colour of the cost label when LiangShi covers _mJinJieCost. The next field is the colour
    /// used when it does not.
    /// </summary>
    private readonly Color32 _costColorEnough = new Color32(255, 255, 255, 255);
    private readonly Color32 _costColorNotEnough = new Color32(240, 66, 60, 255);

    /// <summary>
    /// Set only by SetIsEnoughMoney. OnClick_JinJieBtn checks it before any other condition.
    /// </summary>
    private bool _mIsEnoughMoney;

    private GameObject _mAnimationObj;
    private Transform _mAddValueTrans;
    private GameObject _mJueZhaoDetailsObj;
    private GameObject _mMaxPinZhiTipsObj;
    private GameObject _mLevelLimitTipsObj;
    private GameObject _mHeroDNA;
    private GameObject _mHeroIcon;
    private GameObject _mHeroDNANum;
    private GameObject _mHeroQuality;

    /// <summary>
    /// These four fields hold the differences computed by ShowAddValues between the current config
    /// and the next one. PlayPiaoZhiEfx reads them after a successful reply.
    /// </summary>
    private int _mAddPinZhi;
    private int _mAddGongJi;
    private int _mAddFangYu;
    private int _mAddXueLiang;

    private GameObject _mPiaoZhiPrefab;

    #endregion

    #region 变量

    /// <summary>
    /// Formation slot or servant index of the hero on show. It stays -1 until InitData copies
    /// HeroNum into it.
    /// </summary>
    private int _mCurShowHeroNum = -1;
    /// <summary>
    /// GetJinJieCost overwrites this value. Until then, SetIsEnoughMoney reports enough only if
    /// LiangShi reaches this starting value.
    /// </summary>
    private int _mJinJieCost = 9999999;
    private readonly GameObject[] _mTeXiaoHero3List = new GameObject[3];
    private readonly GameObject[] _mTeXiaoHero3List2 = new GameObject[3];

    /// <summary>
    /// False from the moment a request is sent until OnSCardShengPin runs. A click made during that
    /// window returns without sending.
    /// </summary>
    private bool _mIsJinJieOver = true;

    /// <summary>
    /// Filled by ShowAfterSelect or OnClick_FastSelect. Only its Count is read here, to decide
    /// whether the button is enabled.
    /// </summary>
    private List<HeroWidgetInfo> _mWidget3InfosList = new List<HeroWidgetInfo>();

    /// <summary>
    /// Cleared when a request is sent. OnSCardShengPin sets it back only while the panel's
    /// GameObject is active.
    /// </summary>
    private bool _mIsCanLeftOrRight = true;
    #endregion

    /// <summary>
    /// FindObjs must run first, because AddDelegate attaches handlers to the button and arrow
    /// objects that it looks up.
    /// </summary>
    private void Awake()
    {
        FindObjs();
        AddDelegate();

    }

    /// <summary>
    /// All paths are relative to this panel's transform. If a child is missing, Find returns null
    /// and the following .gameObject or GetComponent call throws.
    /// </summary>
    private void FindObjs()
    {
        _mCurPanelTrans = transform;

        _mAddValueTrans = _mCurPanelTrans.Find("AddValue");

        _mLeftTans = _mCurPanelTrans.Find("Left");
        _mRightTrans = _mCurPanelTrans.Find("Right");

        _mJinJieBtnObj = _mCurPanelTrans.Find("JinJieBtn").gameObject;
        _mJinJieCostLabel = _mCurPanelTrans.Find("Cost").GetComponent<UILabel>();

        //技能信息
        UIEventListener.Get(transform.Find("buttonBk18").gameObject).onClick = OnClickSkillInfo;

        _mLeftOneBtn = _mCurPanelTrans.Find("ZuoJianTou").gameObject;
        _mRightOneBtn = _mCurPanelTrans.Find("YouJianTou").gameObject;

        _mAnimationObj = _mCurPanelTrans.Find("Animation").gameObject;
        _mJueZhaoDetailsObj = _mCurPanelTrans.Find("JueZhaoDetails").gameObject;
        _mMaxPinZhiTipsObj = _mCurPanelTrans.Find("MaxPinZhiTips").gameObject;
        _mLevelLimitTipsObj = _mCurPanelTrans.Find("LevelLimitTips").gameObject;

        // Loaded from a Resources folder. The cast yields null if the asset is not a GameObject.
        _mPiaoZhiPrefab = Resources.Load("UI/JinJiePiaoZhi") as GameObject;

        _mHeroDNA = _mCurPanelTrans.Find("HeroDNA").gameObject;
        //武将dna
        _mHeroIcon = _mCurPanelTrans.Find("HeroDNA/HeroIcon").gameObject;
        _mHeroQuality = _mCurPanelTrans.Find("HeroDNA/HeroIcon/Quality").gameObject;
        _mHeroDNANum = _mCurPanelTrans.Find("HeroDNA/DNANum").gameObject;
    }

    /// <summary>
    /// Opens the skill description one depth above the parent UIPanel so that it draws on top. This
    /// requires the parent to carry a UIPanel.
    /// </summary>
    private void OnClickSkillInfo(GameObject go)
    {
        AudioMgr.Instance.PlayClickButton();
        var depth = transform.parent.GetComponent<UIPanel>().depth + 1;
        ViewManager.Ins.ShowView<JiNengMiaoShuPanel>(depth, _mFromInfo.BaseInfo);
        var jiNengMiaoShuPanel = ViewManager.Ins.GetView<JiNengMiaoShuPanel>();
        jiNengMiaoShuPanel.SetPos(new Vector2(0, 0));
    }
    
    /// <summary>
    /// Every event subscription added here has a matching removal in RemoveDelegate, which
    /// OnDestroy calls. Without it, the events would keep calling into a destroyed panel.
    /// </summary>
    private void AddDelegate()
    {
        var jinjieBtnDelegates = new List<EventDelegate>();
        jinjieBtnDelegates.Add(new EventDelegate(OnClick_JinJieBtn));
        _mJinJieBtnObj.AttachButtonAnimation(jinjieBtnDelegates);

        RoleEvent.FoodChanged += OnCrystalChange;
        // This is the reply to the JinJieHero request sent from OnClick_JinJieBtn.
        Singleton<HeroMgr>.Instance.SCardShengPinEvent += OnSCardShengPin;

        var zuoDelegates = new List<EventDelegate>();
        zuoDelegates.Add(new EventDelegate(OnClick_LeftOneBtn));
        _mLeftOneBtn.AttachButtonAnimation(zuoDelegates);

        var youDelegates = new List<EventDelegate>();
        youDelegates.Add(new EventDelegate(OnClick_RightOneBtn));
        _mRightOneBtn.AttachButtonAnimation(youDelegates);
        
        var jueZhaoDelegates = new List<EventDelegate>();
        jueZhaoDelegates.Add(new EventDelegate(OnClick_JueZhaoDetails));
        _mJueZhaoDetailsObj.AttachButtonAnimation(jueZhaoDelegates);

        // The path must match the hierarchy character for character, including the space after
        // "subd_button_Add".
        UIEventListener.Get(transform.Find("HeroDNA/subd_button_Add /buttonBk-1").gameObject).onClick = OnClickJinJie;
    }

    /// <summary>
    /// Opens ItemGetPanel at depth 350 for the DNA item id of the hero's current config.
    /// </summary>
    void OnClickJinJie(GameObject go)
    {
        cfg.HeroCfg heroCfg = cfg.CfgGenericity<cfg.HeroCfg>.Get(_mFromInfo.BaseInfo.CfgId);
        ViewManager.Ins.ShowView<ItemGetPanel>(350, heroCfg.DNAId);
    }

    private void Start()
    {
    }

    /// <summary>
    /// Called by the owning panel for the first display and again by each arrow handler after it
    /// swaps BaseInfo.
    /// </summary>
    public void Init(HeroQiangHuaInfo jinJieInfo)
    {
        _mFromInfo = jinJieInfo;

        StartCoroutine(Begin());
    }

    /// <summary>
    /// All the work runs synchronously on the first step, before the single yield.
    /// </summary>
    private IEnumerator Begin()
    {
        InitData();
        InitShow();

        SetLeftRightBtnBk();

        yield return true;
    }

    /// <summary>
    /// Redraws after a reply or a crystal change. It skips HideCard3Heads and calls ShowHeroDNA a
    /// second time after ShowJinJieInfos has already called it.
    /// </summary>
    private void RefreshAfterJinJie()
    {
        InitData();
        ShowJinJieInfos();

        SetLeftRightBtnBk();
        ShowHeroDNA();

    }

    /// <summary>
    /// The cost is computed only below max quality. At max quality, the cost label keeps whatever
    /// text it had before.
    /// </summary>
    private void InitData()
    {
        if(_mFromInfo.BaseInfo.Cfg.Quality < MaxHeroQuality)
        {
            ShowJinJieCost();
        }

        _mCurShowHeroNum = _mFromInfo.HeroNum;
    }

    private void InitShow()
    {
        HideCard3Heads();
        ShowJinJieInfos();
    }

    /// <summary>
    /// Shows or hides each arrow by the source panel's bounds. For example, from WuJiangPanel with
    /// 4 formation ids and slot 4 on show, the right arrow is hidden and the left arrow is shown.
    /// FuJiangPanel bounds the index to the range 0 through 3.
    /// </summary>
    private void SetLeftRightBtnBk()
    {
        switch(_mFromInfo.FromWhich)
        {
            case FromWhichPanel.WuJiangPanel:
                // This case reads _mCurShowHeroNum while the other cases read HeroNum. InitData
                // makes the two equal before this runs.
                var idsList = Singleton<HeroMgr>.Instance.GetFormationHeroIds();
                var count = idsList.Count;
                _mRightOneBtn.SetActive(_mCurShowHeroNum < count);
                _mLeftOneBtn.SetActive(_mCurShowHeroNum > 1);
                break;
            case FromWhichPanel.ShangZhenPanel:
                int maxPosOrder = FormationMgr.Instance.GetLastPlacePosId();
                _mRightOneBtn.SetActive(_mFromInfo.HeroNum < maxPosOrder);
                _mLeftOneBtn.SetActive(_mFromInfo.HeroNum > 1);
                break;
            case FromWhichPanel.FuJiangPanel:
                _mLeftOneBtn.SetActive(_mFromInfo.HeroNum > 0);
                _mRightOneBtn.SetActive(_mFromInfo.HeroNum < 3);
                break;
            case FromWhichPanel.HeroInfoPanel:
                _mRightOneBtn.SetActive(false);
                _mLeftOneBtn.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// WuJiangPanel tries only the slot directly to the left. ShangZhenPanel scans down to slot 1
    /// and skips empty slots. HeroInfoPanel does nothing.
    /// </summary>
    private void OnClick_LeftOneBtn()
    {
        if(!_mIsCanLeftOrRight)
        {
            return;
        }
        AudioMgr.Instance.PlayClickButton();
        switch(_mFromInfo.FromWhich)
        {
            case FromWhichPanel.WuJiangPanel:
                var leftHeroNum = _mCurShowHeroNum - 1;
                long heroId = FormationMgr.Instance.GetHeroIdByPostionId(leftHeroNum);
                HeroInfo heroInfo = Singleton<HeroMgr>.Instance.GetHero(heroId);
                if(heroInfo != null)
                {
                    _mCurShowHeroNum = _mFromInfo.HeroNum = leftHeroNum;
                    _mFromInfo.BaseInfo = heroInfo;
                    // Hands the updated info back to HeroQiangHuaPanel so that both panels refer
                    // to the same hero.
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.GetComponent<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                    Init(_mFromInfo);

                    // Requires this panel's parent to carry HeroQiangHuaPanel.
                    _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();
                    
                }
                break;
            case FromWhichPanel.ShangZhenPanel:
                // For example, if slot 5 is on show, slots 4 and 3 are empty and slot 2 holds a
                // hero, the panel jumps to slot 2. If no slot holds a hero, nothing changes.
                for (int i = _mCurShowHeroNum - 1; i >= 1; i--)
                {
                    long id = FormationMgr.Instance.FormationTroopDic[i];
                    HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(id);
                    if (hero != null)
                    {
                        _mFromInfo.BaseInfo = hero;
                        _mCurShowHeroNum = _mFromInfo.HeroNum = i;
                        ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.GetComponent<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                        Init(_mFromInfo);

                        _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();
                        break;
                    }
                }
                break;
            case FromWhichPanel.FuJiangPanel:
                OnClick_LeftOneFuJiang();
                break;
        }
    }

    /// <summary>
    /// Casts HeroNum - 1 to EnumServantType and looks up that servant in the main hero's
    /// ZhuInfo.Servants. If no servant is stored there, nothing changes.
    /// </summary>
    private void OnClick_LeftOneFuJiang()
    {
        EnumServantType servantType = (EnumServantType)(_mFromInfo.HeroNum - 1);
        HeroInfo info = null;
        _mFromInfo.ZhuInfo.Servants.TryGetValue(servantType, out info);
        if (info != null)
        {
            _mFromInfo.BaseInfo = info;
            _mCurShowHeroNum = _mFromInfo.HeroNum = _mFromInfo.HeroNum -1 ;
            ViewManager.Ins.GetView<FuJiangQiangHuaPanel>().gameObject.GetComponent<FuJiangQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
            Init(_mFromInfo);

            _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();

        }
    }

    /// <summary>
    /// WuJiangPanel and ShangZhenPanel share one upward scan, from the next slot to MaxHeroNum
    /// inclusive. The scan stops at the first slot that holds a hero.
    /// </summary>
    private void OnClick_RightOneBtn()
    {
        if (!_mIsCanLeftOrRight)
        {
            return;
        }
        AudioMgr.Instance.PlayClickButton();

        switch(_mFromInfo.FromWhich)
        {
            case FromWhichPanel.WuJiangPanel:
            case FromWhichPanel.ShangZhenPanel:
                var maxPosOrder = FormationMgr.Instance.MaxHeroNum;
                for(int i = _mCurShowHeroNum + 1; i <= maxPosOrder; i++)
                {
                    long id = FormationMgr.Instance.FormationTroopDic[i];
                    HeroInfo hero = Singleton<HeroMgr>.Instance.GetHero(id);
                    if(hero != null)
                    {
                        _mFromInfo.BaseInfo = hero;
                        _mCurShowHeroNum = _mFromInfo.HeroNum = i;
                        ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.GetComponent<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                        Init(_mFromInfo);
                        _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();
                        break;
                    }
                }
                break;
            case FromWhichPanel.FuJiangPanel:
                OnClick_RightOneFuJiang();
                break;
        }
    }

    /// <summary>
    /// The mirror of OnClick_LeftOneFuJiang. It looks up the servant at HeroNum + 1 and moves only
    /// when one exists.
    /// </summary>
    private void OnClick_RightOneFuJiang()
    {
        EnumServantType servantType = (EnumServantType)(_mFromInfo.HeroNum + 1);
        HeroInfo info = null;
        _mFromInfo.ZhuInfo.Servants.TryGetValue(servantType, out info);
        if (info != null)
        {
            _mFromInfo.BaseInfo = info;
            _mCurShowHeroNum = _mFromInfo.HeroNum = _mFromInfo.HeroNum + 1;
            ViewManager.Ins.GetView<FuJiangQiangHuaPanel>().gameObject.GetComponent<FuJiangQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
            Init(_mFromInfo);
            _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();
        }
    }

    /// <summary>
    /// Depth -1 leaves the depth choice to ViewManager, unlike OnClickSkillInfo, which passes an
    /// explicit depth.
    /// </summary>
    private void OnClick_JueZhaoDetails()
    {
        AudioMgr.Instance.PlayClickButton();

        ViewManager.Ins.ShowView<JiNengMiaoShuPanel>(-1, _mFromInfo.BaseInfo);
    }

    /// <summary>
    /// Compares the hero's level with MinLevel from JinJieLimitCfg, keyed by the next quality. For
    /// example, a quality 3 hero is checked against the entry for key 4.
    /// </summary>
    private bool IsLevelCanJinJie()
    {
        return _mFromInfo.BaseInfo.Level >= CfgGenericity<JinJieLimitCfg>.Get(_mFromInfo.BaseInfo.Cfg.Quality + 1).MinLevel;//下一级品质需要的最低等级
    }

    /// <summary>
    /// Fills the left column first. CheckToShowMaxPinZhiLimit then decides whether to fill or hide
    /// the right column.
    /// </summary>
    private void ShowJinJieInfos()
    {
        ShowJinJieInfo();

        CheckToShowMaxPinZhiLimit();
        ShowHeroDNA();
    }

    /// <summary>
    /// Returns early at max quality or when no next config exists, which leaves the previous DNA
    /// display in place. The bar value is CurNum / DNANum, with a divisor of 1 when DNANum is 0.
    /// For example, 12 owned and 30 needed give the text "12/30" and a value of 0.4.
    /// </summary>
    private void ShowHeroDNA()
    {
        if (_mFromInfo.BaseInfo.Cfg.Quality + 1 > MaxHeroQuality)
        {
            return;
        }
        var heroCfg = Common.GetAdvanceCfg((int)_mFromInfo.BaseInfo.CfgId, _mFromInfo.BaseInfo.Cfg.Quality + 1);
        if (heroCfg == null)
        {
            return;
        }
        _mHeroIcon.GetComponent<UISprite>().spriteName = _mFromInfo.BaseInfo.Cfg.HeroModelCfg.headSprite;
        int dnaNum = heroCfg.DNANum;
        var pair = Singleton<HeroMgr>.Instance.GetDnaCurNumNeedNumPair(_mFromInfo.BaseInfo.CfgId);
        _mHeroDNANum.GetComponent<UILabel>().text = string.Format("{0}/{1}", pair.CurNum, dnaNum);
        float value = dnaNum == 0 ? 1 : dnaNum;
        _mHeroDNANum.transform.Find("Progress").GetComponent<UIProgressBar>().value = (pair.CurNum / value);
        // The frame sprite uses the current quality, not the next one.
        _mHeroQuality.GetComponent<UISprite>().spriteName = "WuJiang" + _mFromInfo.BaseInfo.Cfg.Quality;
    }

    /// <summary>
    /// Below max quality, the level tip is switched on first; CheckToShowLevelLimit then hides it
    /// again if the level is already high enough.
    /// </summary>
    private void CheckToShowMaxPinZhiLimit()
    {
        if (_mFromInfo.BaseInfo.Cfg.Quality < MaxHeroQuality)
        {
            _mMaxPinZhiTipsObj.SetActive(false);
            _mLevelLimitTipsObj.SetActive(true);
            CheckToShowLevelLimit();
        }
        else//满品质
        {
            _mMaxPinZhiTipsObj.SetActive(true);
            _mLevelLimitTipsObj.SetActive(false);
            SetRightJinJieInfoVisible(false);
        }
    }

    /// <summary>
    /// Fills the right column from the next config before the level check. Only when the level
    /// passes does it show the stat differences and recompute the cost.
    /// </summary>
    private void CheckToShowLevelLimit()
    {
        ShowJinJieInfo(true);

        if (IsLevelCanJinJie())
        {
            _mLevelLimitTipsObj.SetActive(false);
            SetRightJinJieInfoVisible(true);
            ShowAddValues();
            ShowJinJieCost();
        }
        else
        {
            _mLevelLimitTipsObj.SetActive(true);
            SetRightJinJieInfoVisible(false);
            string tips = CfgGenericity<JinJieLimitCfg>.Get(_mFromInfo.BaseInfo.Cfg.Quality + 1).MinLevel.ToString();//下一级品质需要的最低等级
            _mLevelLimitTipsObj.GetComponent<UILabel>().text = string.Format("英雄{0}级后可继续进阶", tips);
        }
    }

    /// <summary>
    /// Also toggles the DNA row and the button collider. When the panel is at max quality or below
    /// the level limit, the button therefore cannot be clicked.
    /// </summary>
    private void SetRightJinJieInfoVisible(bool visible)
    {
        _mAnimationObj.SetActive(visible);
        _mRightTrans.gameObject.SetActive(visible);
        _mAddValueTrans.gameObject.SetActive(visible);
        _mJinJieCostLabel.gameObject.SetActive(visible);
        _mJinJieBtnObj.SetActive(visible);

        _mHeroDNA.SetActive(visible);
        EnableJinJieBtn(visible);
    }

    /// <summary>
    /// With isRight, the stats come from a clone at CfgId + 1 that keeps the same id and level.
    /// This shows the next step's stats at the hero's current level.
    /// </summary>
    private void ShowJinJieInfo(bool isRight = false)
    {
        HeroInfo heroInfo = _mFromInfo.BaseInfo;
        Transform trans = _mLeftTans;
        if (isRight)
        {
            heroInfo = HeroInfo.Clone(heroInfo.Id, (int)heroInfo.CfgId + 1, heroInfo.Level);
            trans = _mRightTrans;
        }
        string heroName = heroInfo.Name;
        var skillId = heroInfo.Cfg.Skills[0];
        // Only an ActiveSkillCfg supplies a name. For any other skill config type, the skill name
        // line stays empty.
        var skillCfg = SkillCfgs.Get(skillId) as ActiveSkillCfg;
        string jueZhaoName = string.Empty;
        if(skillCfg != null)
        {
            jueZhaoName = Utils.GetString(11902) + skillCfg.Name + Utils.GetString(11903);
        }
        int quality = heroInfo.Cfg.Quality;
        // Property values are truncated to int for display.
        int gongJi = (int)heroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.ATK);
        int fangYu = (int)heroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.ARMOR);
        int xueLiang = (int)heroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.MAXHP);

        ShowInfos(trans, heroName, quality, gongJi, fangYu, xueLiang, jueZhaoName);
    }

    /// <summary>
    /// Each difference is next minus current, with both computed at the same level. For example,
    /// ATK going from 120 to 150 shows "(+30)" and stores 30 in _mAddGongJi.
    /// </summary>
    private void ShowAddValues()
    {
        HeroInfo heroInfo = _mFromInfo.BaseInfo;
        HeroInfo nextHeroInfo = HeroInfo.Clone(heroInfo.Id, (int)heroInfo.CfgId + 1, heroInfo.Level);
        int quality = heroInfo.Cfg.Quality;
        int gongJi = (int)heroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.ATK);
        int fangYu = (int)heroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.ARMOR);
        int xueLiang = (int)heroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.MAXHP);

        int nextQuality = nextHeroInfo.Cfg.Quality;
        int nextGongJi = (int)nextHeroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.ATK);
        int nextFangYu = (int)nextHeroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.ARMOR);
        int nextXueLiang = (int)nextHeroInfo.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.MAXHP);

        _mAddPinZhi = nextQuality - quality;
        _mAddGongJi = nextGongJi - gongJi;
        _mAddFangYu = nextFangYu - fangYu;
        _mAddXueLiang = nextXueLiang - xueLiang;

        _mAddValueTrans.Find("PinZhi").GetComponent<UILabel>().text = "(+" + _mAddPinZhi + ")";
        _mAddValueTrans.Find("GongJi").GetComponent<UILabel>().text = "(+" + _mAddGongJi + ")";
        _mAddValueTrans.Find("FangYu").GetComponent<UILabel>().text = "(+" + _mAddFangYu + ")";
        _mAddValueTrans.Find("XueLiang").GetComponent<UILabel>().text = "(+" + _mAddXueLiang + ")";
    }

    /// <summary>
    /// ShrinkContent scales long text down so it fits the label. The name and skill name are
    /// coloured by quality through Common.ShowTextAsPinZhi.
    /// </summary>
    private void ShowInfos(Transform trans, string heroName, int quality, int gongJi, int fangYu, int xueLiang, string jueZhaoName)
    {
        trans.Find("Name").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        Common.ShowTextAsPinZhi(trans.Find("Name").GetComponent<UILabel>(), heroName, quality);

        trans.Find("PinZhi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        trans.Find("PinZhi").GetComponent<UILabel>().text = quality.ToString();

        trans.Find("GongJi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        trans.Find("GongJi").GetComponent<UILabel>().text = gongJi.ToString();

        trans.Find("FangYu").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        trans.Find("FangYu").GetComponent<UILabel>().text = fangYu.ToString();

        trans.Find("XueLiang").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        trans.Find("XueLiang").GetComponent<UILabel>().text = xueLiang.ToString();

        trans.Find("JueZhaoName").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
        Common.ShowTextAsPinZhi(trans.Find("JueZhaoName").GetComponent<UILabel>(), jueZhaoName, quality);
    }
    
    /// <summary>
    /// Looks up the cost by StarLevel * StarLevelMul + Quality + 1, which is keyed by the quality
    /// the hero would reach.
    /// </summary>
    private void GetJinJieCost()
    {
        var type = _mFromInfo.BaseInfo.Cfg.StarLevel * StarLevelMul + _mFromInfo.BaseInfo.Cfg.Quality + 1;
        _mJinJieCost = CfgGenericity<WuJiangShengPinCfg>.Get(type).CurrencyCost;
        
    }

    /// <summary>
    /// The difference is taken in long. A balance exactly equal to the cost counts as enough.
    /// </summary>
    private void SetIsEnoughMoney()
    {
        long cost = Singleton<RoleMgr>.Instance.LiangShi - _mJinJieCost;
        if(cost >= 0)
        {
            _mIsEnoughMoney = true;
            _mJinJieCostLabel.color = _costColorEnough;
        }
        else
        {
            _mIsEnoughMoney = false;
            _mJinJieCostLabel.color = _costColorNotEnough;
        }
    }

    /// <summary>
    /// Cost must be fetched before the money check, because SetIsEnoughMoney reads _mJinJieCost.
    /// </summary>
    private void ShowJinJieCost()
    {
        GetJinJieCost();
        SetIsEnoughMoney();
        _mJinJieCostLabel.text = _mJinJieCost.ToString();

    }
    #region 武将进阶相关回调
    /// <summary>
    /// Stores the caller's list by reference rather than copying it.
    /// </summary>
    public void ShowAfterSelect(List<HeroWidgetInfo> card3InfosList)
    {
        _mWidget3InfosList = card3InfosList;

        SetIfCanJinJie();
    }

    /// <summary>
    /// With more than three entries, neither branch runs and the collider keeps its previous state.
    /// </summary>
    private void SetIfCanJinJie()
    {
        if (_mWidget3InfosList.Count == MaxCostCardNum)
        {
            EnableJinJieBtn(true);
        }
        else if (_mWidget3InfosList.Count < MaxCostCardNum)
        {
            EnableJinJieBtn(false);
        }
    }

    /// <summary>
    /// Only the collider is toggled, so the button stays visible but ignores clicks.
    /// </summary>
    private void EnableJinJieBtn(bool enable)
    {
        _mJinJieBtnObj.GetComponent<BoxCollider>().enabled = enable;
    }

    private void HideCard3Heads()
    {
    }

    /// <summary>
    /// Hides the Model3D child of HeroQiangHuaPanel before opening JinJieSelect3Panel with the
    /// shared info.
    /// </summary>
    private void OnClick_JinJieCard(GameObject clickObj)
    {
        if (_mFromInfo.BaseInfo.Cfg.Quality < MaxHeroQuality)
        {
            HideCard3Heads();
            ViewManager.Ins.GetView<HeroQiangHuaPanel>().transform.Find("Model3D").gameObject.SetActive(false);
            ViewManager.Ins.ShowView<JinJieSelect3Panel>(-1, _mFromInfo);
        }
    }

    /// <summary>
    /// Picks idle heroes, other than the one on show, that share its StarLevel and Quality. It
    /// orders them by IRONVALUE ascending and takes up to three. It shows a tip when fewer than
    /// three are found.
    /// </summary>
    private void OnClick_FastSelect()
    {
        AudioMgr.Instance.PlayClickButton();

        if (_mFromInfo.BaseInfo.Cfg.Quality >= MaxHeroQuality)
        {
            return;
        }

        var usefulList = Singleton<HeroMgr>.Instance.GetAllList().FindAll(t => t.Status == GameServer.Proto.Commom.EnumHeroStatus.Idel);

        usefulList.RemoveAll(t => t.Id == _mFromInfo.BaseInfo.Id);

        //首先落实 品质 优先
        var selectList = usefulList.Where(t => t.Cfg.StarLevel == _mFromInfo.BaseInfo.Cfg.StarLevel).Where(s => s.Cfg.Quality == _mFromInfo.BaseInfo.Cfg.Quality).OrderBy(
            i => i.getValue((GameServer.Proto.Commom.ArmyPropertyType)ArmyPropertyType.IRONVALUE));

        List<HeroInfo> selectList3 = selectList.ToList().Take(3).ToList();

        // Clear empties the stored list in place, which also empties the list a caller passed to
        // ShowAfterSelect.
        _mWidget3InfosList.Clear();      
        for (var num = 0; num < selectList3.Count; num++)
        {
            HeroWidgetInfo info = new HeroWidgetInfo();
            info.BaseInfo = selectList3[num];
            info.IsSelect = true;
            info.OrderNum = -3;
            // SelectNum runs 1, 2, 3 in IRONVALUE order.
            info.SelectNum = num + 1;

            _mWidget3InfosList.Add(info);
        }

        ShowAfterSelect(_mWidget3InfosList);

        if (selectList3.Count < MaxCostCardNum)
        {
            List<string> tips = new List<string>();
            tips.Add("进阶所需材料卡牌不足");
            Common.ShowMany(tips);
        }
    }

    /// <summary>
    /// The checks run in order: money, next config, DNA, pending flag, max quality. Only when all
    /// pass is the request sent. A money shortage opens the crystal shop prompt instead.
    /// </summary>
    private void OnClick_JinJieBtn()
    {
        AudioMgr.Instance.PlayClickButton();

        if (!_mIsEnoughMoney)
        {
            MessageBoxShort.Show("水晶不足，是否购买？", delegate() {
                ViewManager.Ins.ShowView<UIShopBuyCurrency>(500,UIShopBuyCurrency.CurrencyType.Crystal);

            });
            return;
        }

        cfg.HeroCfg heroCfg = Common.GetAdvanceCfg((int)_mFromInfo.BaseInfo.CfgId, _mFromInfo.BaseInfo.Cfg.Quality + 1);
        if (heroCfg == null)
        {
            return;
        }
        int dnaNum = heroCfg.DNANum;
        //拥有的dna
        var pair = Singleton<HeroMgr>.Instance.GetDnaCurNumNeedNumPair(_mFromInfo.BaseInfo.CfgId);
        // For example, owning 12 DNA when 30 are needed shows the alert and sends nothing.
        if (pair.CurNum < dnaNum)
        {
            AlertBox.Show("没有足够的DNA", 54, 54, 54, 255);
            return;
        }

        //进阶中
        if (!_mIsJinJieOver)
        {
            return;
        }
        _mIsJinJieOver = false;

        _mIsCanLeftOrRight = false;//点击了进阶 禁止左右
        long cardId = _mFromInfo.BaseInfo.Id;
        // Fetches the hero again from HeroMgr by id instead of using BaseInfo.
        HeroInfo baseInfo = Singleton<HeroMgr>.Instance.GetHero(cardId);
        int srcCfgId = (int)baseInfo.CfgId;
        HeroCfg curHeroCfg = CfgGenericity<HeroCfg>.Get(srcCfgId);
        if (curHeroCfg.Quality >= MaxHeroQuality)
        {
            AlertBox.Show("已经达到最高品质", 54, 54, 54, 255);
            return;
        }
        // The next config is CfgId + 1, the same rule the right column uses. Its DNAId and DNANum
        // are sent with the request.
        curHeroCfg = CfgGenericity<HeroCfg>.Get((int)(srcCfgId + 1));
        Singleton<HeroMgr>.Instance.JinJieHero(cardId, curHeroCfg.DNAId, curHeroCfg.DNANum);
    }

    private void OnClick_ConfirmBuyGrain()
    {
        ShopContext context = new ShopContext();
        context.Parent = transform.parent.gameObject;
        context.Type = ShopType.LiangShi;
        ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1, UIShopBuyCurrency.CurrencyType.Crystal);

        if (_mFromInfo.FromWhich == FromWhichPanel.FuJiangPanel)
        {
            ViewManager.GetInstance().HideView<FuJiangQiangHuaPanel>();
        }
        else
        {
            ViewManager.GetInstance().HideView<HeroQiangHuaPanel>();
        }
    }

    /// <summary>
    /// The pending flag is reset even when the panel is inactive, so a later click can send a new
    /// request. The UI is refreshed only while the panel is active.
    /// </summary>
    private void OnSCardShengPin(GameServer.Proto.Protocol.SCardShengPin msg)
    {
        _mIsJinJieOver = true;
        if (gameObject.activeSelf)
        {
            _mIsCanLeftOrRight = true;
            if (!msg.IsSuccess)
            {
                GameDebug.LogError("HeroJinJiePanel.OnSCardShengPin Fail!");
            }
            else if (msg.IsSuccess)
            {
                HideCard3Heads();

                // Plays before RefreshAfterJinJie, because the refresh reruns ShowAddValues and
                // overwrites the difference fields with the next step's values.
                PlayPiaoZhiEfx();

                // BaseInfo is re-read from HeroMgr so that it reflects the raised config.
                _mFromInfo.BaseInfo = Singleton<HeroMgr>.Instance.GetHero(_mFromInfo.BaseInfo.Id);
                RefreshAfterJinJie();
                if (_mFromInfo.FromWhich == FromWhichPanel.WuJiangPanel)
                {
                    // The slot is looked up from the hero id again rather than kept from the
                    // earlier value.
                    _mCurShowHeroNum = _mFromInfo.HeroNum = FormationMgr.Instance.GetPostionIdByHeroId(_mFromInfo.BaseInfo.Id);
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.GetComponent<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                }
                else if (_mFromInfo.FromWhich == FromWhichPanel.ShangZhenPanel)
                {
                    //刷新上阵界面
                    ViewManager.Ins.GetView<ShangZhenPanel>().RefreshHerosData();
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.GetComponent<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                }

                _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowAfterJinJieSuccese();
            }
        }
    }

    /// <summary>
    /// Builds the four lines from the stored differences and shows them in UIWordsTips at depth
    /// 800.
    /// </summary>
    private void PlayPiaoZhiEfx()
    {
        string pinzhi = string.Format("品质 + {0}", _mAddPinZhi);
        string gongji = string.Format("攻击 + {0}", _mAddGongJi);
        string fangyu = string.Format("防御 + {0}", _mAddFangYu);
        string xueliang = string.Format("血量 + {0}", _mAddXueLiang);

        UIWordsTips.InParam inParam = new UIWordsTips.InParam();
        inParam.title = UIWordsTips.TitleEnum.Advance;
        inParam.values = new string[] { pinzhi, gongji, fangyu, xueliang };
        ViewManager.Ins.ShowView<UIWordsTips>(800, inParam);

    }

    /// <summary>
    /// Waits the given number of seconds, then sets the object's active state.
    /// </summary>
    private IEnumerator DelayObjState(GameObject obj, float delayTime, bool setActive)
    {
        yield return new WaitForSeconds(delayTime);
        obj.SetActive(setActive);
    }

    /// <summary>
    /// Waits the given number of seconds, then destroys the object through Main.DestroyImmediate1.
    /// </summary>
    private IEnumerator DelayObjStateAndDetroy(GameObject obj, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        Main.DestroyImmediate1(obj, false); //销毁本身
    }
    #endregion

    private void OnDestroy()
    {
        RemoveDelegate();
    }

    private void RemoveDelegate()
    {
        RoleEvent.FoodChanged -= OnCrystalChange;
        Singleton<HeroMgr>.Instance.SCardShengPinEvent -= OnSCardShengPin;
        StopCoroutine("DelayObjState");
        StopCoroutine("Begin");
    }

   

    /// <summary>
    /// The argument is ignored. A full refresh recomputes the cost and its colour against the new
    /// balance.
    /// </summary>
    private void OnCrystalChange(long arg)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        RefreshAfterJinJie();
    }

    /// <summary>
    /// Sets both arrows together. The next Init applies the per-source rules again through
    /// SetLeftRightBtnBk.
    /// </summary>
    internal void EnableArrow(bool p)
    {
        _mLeftOneBtn.SetActive(p);
        _mRightOneBtn.SetActive(p);
    }
}
