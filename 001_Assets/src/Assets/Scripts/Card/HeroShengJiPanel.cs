/*
 * Drives a hero level-up panel: it reads the player's grain count and the role's hero level cap,
 * lets the user pick how many levels to add on a stepped slider, previews current against
 * resulting level and stats, and sends a level-up request to the server. Init must run with a
 * HeroQiangHuaInfo before the slider or buttons are used, because it fills the shared fields
 * (_mFromInfo, _mGrainCount, _mLevelAddNum, _mUpgradeCost) that the preview, cost label and send
 * path all read. The server reply handler reloads the hero from HeroMgr, shows floating gain text
 * from values captured at send time, and unlocks navigation after a short delay. The left and
 * right arrows switch to a neighbouring hero according to which panel opened this one, and a food
 * change re-runs the refresh while the panel is active.
 */
using Assets.Scripts.BuZhen;
using Assets.Scripts.Guide;
using Assets.Scripts.Role;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using static Assets.Scripts.Public.Utils;
using MessageBoxShort = Assets.Scripts.MsgAlert.MessageBoxShort;
using GameServer.Proto.Cfg.Servant;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using cfg;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.NetMsg.Hero;
using Assets.Scripts.NetMsg.Online;
using SCardShengJi = GameServer.Proto.Protocol.SCardShengJi;
using CCardShengJi = Assets.Scripts.NetMsg.Hero.CCardShengJi;

namespace Assets.Scripts.Card
{
    public class HeroShengJiPanel : MonoBehaviour
    {
        /// <summary>
        /// Absolute level ceiling for any hero: at or above it GetMaxCanAddLevel shows the
        /// top-level tip, and ShowShengJiInfos skips the right-hand preview.
        /// </summary>
        private const int MMaxLevelNum = 100;
        private const float MLevelDelayTime = 0f;
        private const float MGongDelayTime = 0.4f;
        private const float MFangDelayTime = 0.8f;
        private const float MXueDelayTime = 0.12f;

        /// <summary>
        /// Index of the shown hero, mirrored into _mFromInfo.HeroNum and -1 until InitData runs.
        /// For WuJiang and ShangZhen it is a formation position; for FuJiang it is cast to
        /// EnumServantType.
        /// </summary>
        private int _mCurShowHeroNum = -1;
        private bool _mIsCanShengJi = true;
        /// <summary>
        /// Cleared when a level-up request is sent, so both arrows are ignored while a reply is
        /// pending; only DelayTeXiaoCoroutine sets it back, and that runs after a successful reply.
        /// </summary>
        private bool _mIsCanLeftOrRight = true;

        private GameObject _mLeftOneBtn;
        private GameObject _mRightOneBtn;

        /// <summary>
        /// Context shared with the parent panels: navigation and the reply handler rewrite its
        /// HeroNum and BaseInfo, then assign the same object to the parent's QiangHuaInfo.
        /// </summary>
        private HeroQiangHuaInfo _mFromInfo;

        private Transform _mCurPanelTrans;
        private Transform _mLeftTans;
        private Transform _mRightTrans;
        private UILabel _mUpgradeCostLabel;
        /// <summary>
        /// Cost of the currently selected _mLevelAddNum levels, set in ShowShengJiInfos and
        /// compared with _mGrainCount for both the label tint and the send check.
        /// </summary>
        private int _mUpgradeCost;

        /// <summary>
        /// Number of levels selected on the slider. When derived from the slider, a zero is raised
        /// to 1, and GetMaxCanAddLevel resets it to 1 on every refresh.
        /// </summary>
        private int _mLevelAddNum;

        private GameObject _mShengJiBtnObj;

        private long _mGrainCount;

        private GameObject _mMaxLevelTipsObj;

        private GameObject _mGuanQiaLimitObj;

        private Transform _mAddValueTrans;

        private UILabel _mAddDengJiLabel;
        private UILabel _mAddGongJiLabel;
        private UILabel _mAddFangYuLabel;
        private UILabel _mAddXueLiangLabel;

        /// <summary>
        /// Last previewed gains, written by ShowAddedValue and copied into the Temp fields when a
        /// request is sent.
        /// </summary>
        private int _mAddDengJi;
        private int _mAddGongJi;
        private int _mAddFangYu;
        private int _mAddXueLiang;

        private UISlider _mShengJiBar;
        private UISprite _mShengJiBarSprite;
        /// <summary>
        /// _mMaxCanAdd is the number of levels left before the role's hero cap; _mRealMaxCanAdd is
        /// how many of those the current grain can pay for, and it sets the slider's step count.
        /// </summary>
        private int _mMaxCanAdd;
        private int _mRealMaxCanAdd;

        private Camera _ui2DCam;

        private GameObject _mShengJiTeXiao;
        private GameObject _mBarMoveTeXiao;

        /// <summary>
        /// True from the frame a click ray hits the "Slider" collider until the bar reports drag
        /// finished; DelayTeXiaoState skips its change while this is set.
        /// </summary>
        private bool _mIsMouseDown;

        private GameObject _mPiaoZhiPrefab;

        /// <summary>
        /// Snapshot of the gains taken at send time. PlayPiaoZhiEfx reads these because any refresh
        /// that runs between send and reply, such as the food-change handler, overwrites the live
        /// _mAdd fields.
        /// </summary>
        private int _mAddDengJiTemp;
        private int _mAddGongJiTemp;
        private int _mAddFangYuTemp;
        private int _mAddXueLiangTemp;

        #region Function

        /// <summary>
        /// Lookups must come first, because AddDelegate attaches handlers to the objects found
        /// here.
        /// </summary>
        void Awake()
        {
            FindObjs();
            AddDelegate();
        }

        /// <summary>
        /// Every child path here must exist under the panel; a missing one makes Find return null,
        /// and the following .gameObject or GetComponent call then throws.
        /// </summary>
        void FindObjs()
        {
            _mCurPanelTrans = transform;
            _mLeftTans = _mCurPanelTrans.Find("Left");
            _mRightTrans = _mCurPanelTrans.Find("Right");

            _mShengJiBtnObj = _mCurPanelTrans.Find("ShengJiBtn").gameObject;
            _mUpgradeCostLabel = _mCurPanelTrans.Find("LiangShiDi/Cost").GetComponent<UILabel>();

            _mLeftOneBtn = _mCurPanelTrans.Find("ZuoJianTou").gameObject;
            _mRightOneBtn = _mCurPanelTrans.Find("YouJianTou").gameObject;

            _mShengJiBar = _mCurPanelTrans.Find("LevelAddBar/Slider").GetComponent<UISlider>();
            // The slider object carries both the UISlider and the UISprite whose box collider
            // SetShengJiBarCollider freezes.
            _mShengJiBarSprite = _mCurPanelTrans.Find("LevelAddBar/Slider").GetComponent<UISprite>();
            _mBarMoveTeXiao = _mCurPanelTrans.Find("LevelAddBar/Slider/Thumb/BarMoveTeXiao").gameObject;

            _mAddValueTrans = _mCurPanelTrans.Find("Add");
            _mAddDengJiLabel = _mAddValueTrans.Find("DengJi").GetComponent<UILabel>();
            _mAddGongJiLabel = _mAddValueTrans.Find("GongJi").GetComponent<UILabel>();
            _mAddFangYuLabel = _mAddValueTrans.Find("FangYu").GetComponent<UILabel>();
            _mAddXueLiangLabel = _mAddValueTrans.Find("XueLiang").GetComponent<UILabel>();

            _mMaxLevelTipsObj = _mCurPanelTrans.Find("MaxLevelTips").gameObject;

            _mGuanQiaLimitObj = _mCurPanelTrans.Find("GuanQiaLimit").gameObject;

            // The scene's UI Root camera is the one ControlTeXiao casts rays from, so clicks on
            // the bar are tested in UI space.
            _ui2DCam = GameObject.Find("UI Root").transform.FindChild("Camera").GetComponent<Camera>();

            _mPiaoZhiPrefab = Resources.Load("UI/ShengJiPiaoZhi") as GameObject;
        }

        void AddDelegate()
        {
            PublicFunExt.AttachButtonAnimation(_mShengJiBtnObj, new List<EventDelegate> { new EventDelegate(OnClick_ShengJiBtn) });
            // The reply subscription is static, so it is removed in RemoveDelegate; otherwise a
            // destroyed panel would still receive replies.
            MsgEx<SCardShengJi>.handler += OnSCardShengJi;

            PublicFunExt.AttachButtonAnimation(_mLeftOneBtn, new List<EventDelegate> { new EventDelegate(OnClick_LeftOneBtn) });
            PublicFunExt.AttachButtonAnimation(_mRightOneBtn, new List<EventDelegate> { new EventDelegate(OnClick_RightOneBtn) });

            // Replaces any existing onChange list. The handler also fires when code sets the
            // value, as SetBarSteps does.
            _mShengJiBar.onChange = new List<EventDelegate> { new EventDelegate(OnMove_ShengJiBar) };
            _mShengJiBar.onDragFinished += OnBarDragFinised;
            UIEventListener.Get(_mShengJiBar.gameObject).onPress += OnShengJiBarPressUp;

            // Grain changes from anywhere in the game re-run the refresh through OnCrystalChange.
            RoleEvent.FoodChanged += OnCrystalChange;
        }

        /// <summary>
        /// The amount passed in is ignored, because InitData re-reads grain from RoleMgr.
        /// activeSelf checks only this object's own flag, not whether its parents are active.
        /// </summary>
        void OnCrystalChange(long arg)
        {
            if (!gameObject.activeSelf)
            {
                return;
            }
            RefreshAfterShengJi();
        }

        void Start()
        {
        }

        #endregion

        #region Logic

        /// <summary>
        /// Public entry point. The navigation methods call it again after swapping BaseInfo and
        /// HeroNum, so every switch rebuilds the whole view.
        /// </summary>
        public void Init(HeroQiangHuaInfo shengJiInfo)
        {
            _mFromInfo = shengJiInfo;
            Begin();
        }

        /// <summary>
        /// InitData must run first because GetMaxCanAddLevel reads _mGrainCount. ShowShengJiInfos
        /// sets _mUpgradeCost before SetUpgradeCostLabelColor compares against it.
        /// </summary>
        void Begin()
        {
            InitData();
            InitShow();
            SetUpgradeCostLabelColor();
            SetLeftRightBtnBk();
        }

        /// <summary>
        /// Same sequence as Begin but without the collider step, used after a level-up succeeds and
        /// on food changes. It keeps _mFromInfo and only re-reads grain and the hero's level.
        /// </summary>
        void RefreshAfterShengJi()
        {
            InitData();
            GetMaxCanAddLevel(_mFromInfo.BaseInfo.Level);
            ShowShengJiInfos();
            SetUpgradeCostLabelColor();
            SetLeftRightBtnBk();
        }

        void InitData()
        {
            _mGrainCount = RoleMgr.Instance.LiangShi;
            _mCurShowHeroNum = _mFromInfo.HeroNum;
        }

        void InitShow()
        {
            SetShengJiBarCollider();
            GetMaxCanAddLevel(_mFromInfo.BaseInfo.Level);
            ShowShengJiInfos();
        }

        private void Update()
        {
            ControlTeXiao();
        }

        /// <summary>
        /// Acts only on the frame the left button goes down. The 3D raycast reaches 200 units from
        /// the UI camera and matches the bar by its object name "Slider", which is the name
        /// FindObjs looks up.
        /// </summary>
        private void ControlTeXiao()
        {
            if (!_mIsMouseDown && Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Input.mousePosition;
                mousePos.z = 0f;
                Ray ray = _ui2DCam.ScreenPointToRay(mousePos);
                RaycastHit hitInfo;
                var hit = Physics.Raycast(ray, out hitInfo, 200f);
                if (hit && hitInfo.collider.name.Equals("Slider"))
                {
                    _mIsMouseDown = true;
                }
            }
        }

        /// <summary>
        /// The arrows are shown only where a neighbour can exist. Formation positions run from 1 to
        /// the last placed position, so HeroNum 1 hides the left arrow. Servant slots run from 0 to
        /// 3, so 0 hides left and 3 hides right. Backpack and HeroInfo entries get no arrows.
        /// </summary>
        void SetLeftRightBtnBk()
        {
            switch (_mFromInfo.FromWhich)
            {
                case FromWhichPanel.WuJiangPanel:
                    int lastPostionId1 = FormationMgr.Instance.GetLastPlacePosId();
                    _mRightOneBtn.SetActive(_mCurShowHeroNum < lastPostionId1);
                    _mLeftOneBtn.SetActive(_mCurShowHeroNum > 1);
                    break;
                case FromWhichPanel.ShangZhenPanel:
                    int lastPostionId2 = FormationMgr.Instance.GetLastPlacePosId();
                    _mRightOneBtn.SetActive(_mFromInfo.HeroNum < lastPostionId2);
                    _mLeftOneBtn.SetActive(_mFromInfo.HeroNum > 1);
                    break;
                case FromWhichPanel.FuJiangPanel:
                    _mLeftOneBtn.SetActive(_mFromInfo.HeroNum > 0);
                    _mRightOneBtn.SetActive(_mFromInfo.HeroNum < 3);
                    break;
                case FromWhichPanel.BackpackPanel:
                    _mLeftOneBtn.SetActive(false);
                    _mRightOneBtn.SetActive(false);
                    break;
                case FromWhichPanel.HeroInfoPanel:
                    _mLeftOneBtn.SetActive(false);
                    _mRightOneBtn.SetActive(false);
                    break;
                default:
                    Debug.LogError("wrong from");
                    break;
            }
        }

        void SetUpgradeCostLabelColor()
        {
            // The cost label is tinted when grain is below the selected cost, for example 300
            // grain against a 450 cost, and white otherwise.
            _mUpgradeCostLabel.color = ((long)_mGrainCount - _mUpgradeCost) < 0 ? new Color(0.9411765f, 0.25882354f, 0.23529412f) : Color.white;
        }

        void OnClick_LeftOneBtn()
        {
            if (!_mIsCanLeftOrRight)
            {
                return;
            }

            AudioMgr.Instance.PlayClickButton();

            // There is no default branch, so Backpack and HeroInfo entries do nothing here;
            // SetLeftRightBtnBk hides their arrows anyway.
            switch (_mFromInfo.FromWhich)
            {
                case FromWhichPanel.WuJiangPanel:
                    LeftOneFromWuJiang();
                    break;
                case FromWhichPanel.ShangZhenPanel:
                    LeftOneFromShangZhen();
                    break;
                case FromWhichPanel.FuJiangPanel:
                    LeftOneFromFuJiang();
                    break;
            }
        }

        /// <summary>
        /// Steps exactly one position down. If that position holds no hero, GetHero yields null and
        /// the view stays where it is, unlike the ShangZhen variant, which scans past gaps.
        /// </summary>
        private void LeftOneFromWuJiang()
        {
            int postionId = _mCurShowHeroNum - 1;
            long heroId = FormationMgr.Instance.GetHeroIdByPostionId(postionId);
            HeroInfo heroInfo = HeroMgr.Instance.GetHero(heroId);
            if (heroInfo != null)
            {
                _mCurShowHeroNum = _mFromInfo.HeroNum = postionId;
                _mFromInfo.BaseInfo = heroInfo;
                ViewManager.Ins.GetView<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                Init(_mFromInfo);
                ViewManager.Ins.GetView<HeroQiangHuaPanel>().ShowLeft();
            }
        }

        private void LeftOneFromShangZhen()
        {
            // Scans down from the previous position to 1 and stops at the first occupied one. For
            // example, from 4 with 3 empty and 2 filled, it lands on 2.
            for (int postionId = _mCurShowHeroNum - 1; postionId >= 1; postionId--)
            {
                HeroInfo heroInfo = HeroMgr.Instance.GetHero(FormationMgr.Instance.FormationTroopDic[postionId]);
                if (heroInfo != null)
                {
                    _mFromInfo.BaseInfo = heroInfo;
                    _mCurShowHeroNum = _mFromInfo.HeroNum = postionId;
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                    Init(_mFromInfo);
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().ShowLeft();
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the servant one slot lower by casting HeroNum - 1 to EnumServantType. For
        /// HeroNum 2 it asks for type 1; if TryGetValue finds nothing, hero stays null and nothing
        /// changes.
        /// </summary>
        void LeftOneFromFuJiang()
        {
            EnumServantType type = (EnumServantType)(_mFromInfo.HeroNum - 1);
            HeroInfo hero = null;
            _mFromInfo.ZhuInfo.Servants.TryGetValue(type, out hero);
            if (hero != null)
            {
                _mFromInfo.BaseInfo = hero;
                _mCurShowHeroNum = _mFromInfo.HeroNum = _mFromInfo.HeroNum - 1;
                FuJiangQiangHuaPanel mFuJiangQiangHuaPanel =ViewManager.Ins.GetView<FuJiangQiangHuaPanel>();
                mFuJiangQiangHuaPanel.QiangHuaInfo = _mFromInfo;
                Init(_mFromInfo);
                // ShowLeft is called on the HeroQiangHuaPanel component of this panel's parent,
                // not on the view fetched from ViewManager.
                _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();
            }
        }

        void OnClick_RightOneBtn()
        {
            if (!_mIsCanLeftOrRight)
            {
                return;
            }

            AudioMgr.Instance.PlayClickButton();

            switch (_mFromInfo.FromWhich)
            {
                case FromWhichPanel.WuJiangPanel:
                    RightOneFromWuJiang();
                    break;
                case FromWhichPanel.ShangZhenPanel:
                    RightOneFromShangZhen();
                    break;
                case FromWhichPanel.FuJiangPanel:
                    RightOneFromFuJiang();
                    break;
                default:
                    Debug.LogError("wrong from");
                    break;
            }
        }

        /// <summary>
        /// Mirror of LeftOneFromWuJiang: it tries only the next position and stays put if that
        /// position has no hero.
        /// </summary>
        void RightOneFromWuJiang()
        {
            int postionId = _mCurShowHeroNum + 1;
            long heroId = FormationMgr.Instance.GetHeroIdByPostionId(postionId);
            HeroInfo heroInfo = HeroMgr.Instance.GetHero(heroId);
            if (heroInfo != null)
            {
                _mCurShowHeroNum = _mFromInfo.HeroNum = postionId;
                _mFromInfo.BaseInfo = heroInfo;
                ViewManager.Ins.GetView<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                Init(_mFromInfo);
                ViewManager.Ins.GetView<HeroQiangHuaPanel>().ShowLeft();
            }
        }

        private void RightOneFromShangZhen()
        {
            var totalNum = FormationMgr.Instance.MaxHeroNum;
            // Scans upward through MaxHeroNum inclusive and selects the first occupied position.
            for (int postionId = _mCurShowHeroNum + 1; postionId <= totalNum; postionId++)
            {
                HeroInfo heroInfo = HeroMgr.Instance.GetHero(FormationMgr.Instance.FormationTroopDic[postionId]);
                if (heroInfo != null)
                {
                    _mFromInfo.BaseInfo = heroInfo;
                    _mCurShowHeroNum = _mFromInfo.HeroNum = postionId;
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                    Init(_mFromInfo);
                    ViewManager.Ins.GetView<HeroQiangHuaPanel>().ShowLeft();
                    break;
                }
            }
        }

        /// <summary>
        /// Mirror of LeftOneFromFuJiang, using servant type HeroNum + 1.
        /// </summary>
        private void RightOneFromFuJiang()
        {
            EnumServantType type = (EnumServantType)(_mFromInfo.HeroNum + 1);
            HeroInfo hero = null;
            _mFromInfo.ZhuInfo.Servants.TryGetValue(type, out hero);
            if (hero != null)
            {
                _mFromInfo.BaseInfo = hero;
                _mCurShowHeroNum = _mFromInfo.HeroNum = _mFromInfo.HeroNum + 1;
                FuJiangQiangHuaPanel mFuJiangQiangHuaPanel = ViewManager.Ins.GetView<FuJiangQiangHuaPanel>();
                mFuJiangQiangHuaPanel.gameObject.GetComponent<FuJiangQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
                Init(_mFromInfo);
                _mCurPanelTrans.parent.GetComponent<HeroQiangHuaPanel>().ShowLeft();
            }
        }

        /// <summary>
        /// Example: the hero is at 30 and the role's cap is 35, so _mMaxCanAdd is 5. The controls
        /// are shown, the selection resets to +1, and the slider is rebuilt only if +1 is
        /// affordable. If +1 is not affordable, the bar keeps its previous steps. At the cap,
        /// _mMaxCanAdd is 0 or less and the cap tip replaces the controls.
        /// </summary>
        void GetMaxCanAddLevel(int curLevel)
        {
            if (curLevel < MMaxLevelNum)
            {
                // This reveals the preview and controls before the cap check, so the ShowLimitTips
                // branch below has to hide them again.
                HideLimitTips(isTopLevel: true);

                int leve = RoleMgr.Instance.Level;
                int heroLimitLevel = CfgGenericity<RoleUpLevelCfg>.Get(leve).HeroLevelLimit;
                _mMaxCanAdd = heroLimitLevel - curLevel;

                if (_mMaxCanAdd > 0)
                {
                    HideLimitTips(isTopLevel: false);

                    _mLevelAddNum = 1;

                    int cost = CountUpgradeCost(_mFromInfo.BaseInfo, 1);
                    if (((long)_mGrainCount - cost) >= 0)
                    {
                        SetBarSteps();
                    }
                }
                else
                {
                    _mLevelAddNum = 1;

                    ShowLimitTips(isTopLevel: false);
                }
            }
            else
            {
                ShowLimitTips(isTopLevel: true);
            }
        }

        /// <summary>
        /// Walks i upward from 1 and stops at the first level count grain cannot cover. Because
        /// each cost is measured from the current level, later counts cost more. Example: grain 500
        /// with +1, +2 and +3 costing 100, 250 and 600 gives _mRealMaxCanAdd 2 and 3 steps.
        /// </summary>
        void SetBarSteps()
        {
            // The value is reset to 0 so the check below always moves the thumb onto step 1, which
            // is +1 rather than +0.
            _mShengJiBar.value = 0;
            _mRealMaxCanAdd = 0;
            for (int i = 1; i <= _mMaxCanAdd; i++)
            {
                int cost = CountUpgradeCost(_mFromInfo.BaseInfo, i);
                if (((long)_mGrainCount - cost) >= 0)
                {
                    _mRealMaxCanAdd = i;
                }
                else
                {
                    break;
                }
            }

            _mShengJiBar.numberOfSteps = _mRealMaxCanAdd + 1;
            if (_mShengJiBar.numberOfSteps >= 2 && _mShengJiBar.value == 0)
            {
                // With 3 steps this sets 1/2, and OnMove_ShengJiBar maps that back to 0.5 * 2 = 1
                // level. Setting the value fires onChange, which refreshes the preview.
                _mShengJiBar.value = (float)1 / (_mShengJiBar.numberOfSteps - 1);
            }
            SetShengJiBarCollider();
        }

        /// <summary>
        /// The left side shows current stats. The right side comes from a HeroInfo cloned at the
        /// target level. The int casts truncate the property values before the differences are
        /// taken.
        /// </summary>
        void ShowShengJiInfos()
        {
            int id = _mFromInfo.BaseInfo.CfgId;
            int curLevel = _mFromInfo.BaseInfo.Level;
            int gongJi = (int)_mFromInfo.BaseInfo.getValue(ArmyPropertyType.ATTACK_VALUE);
            int fangYu = (int)_mFromInfo.BaseInfo.getValue(ArmyPropertyType.PHYSICS_DEFENCE);
            int xueLiang = (int)_mFromInfo.BaseInfo.getValue(ArmyPropertyType.MAX_MORALE);

            ShowInfos(_mLeftTans, curLevel, gongJi, fangYu, xueLiang);

            int leve = RoleMgr.Instance.Level;
            int heroLimitLevel = CfgGenericity<RoleUpLevelCfg>.Get(leve).HeroLevelLimit;

            // Skipped for heroes at the absolute ceiling, so the right side, cost and gains keep
            // their previous text; ShowLimitTips hides them in that case.
            if (_mLevelAddNum > 0 && _mFromInfo.BaseInfo.Level < MMaxLevelNum)
            {
                HeroInfo heroInfoCopy = HeroInfo.Clone(_mFromInfo.BaseInfo.Id, id, curLevel + _mLevelAddNum);

                int nextLevel = heroInfoCopy.Level;
                int nextGongJi = (int)heroInfoCopy.getValue(ArmyPropertyType.ATTACK_VALUE);
                int nextFangYu = (int)heroInfoCopy.getValue(ArmyPropertyType.PHYSICS_DEFENCE);
                int nextXueLiang = (int)heroInfoCopy.getValue(ArmyPropertyType.MAX_MORALE);

                ShowInfos(_mRightTrans, nextLevel, nextGongJi, nextFangYu, nextXueLiang);

                _mUpgradeCost = CountUpgradeCost(_mFromInfo.BaseInfo, _mLevelAddNum);
                _mUpgradeCostLabel.text = _mUpgradeCost.ToString();

                ShowAddedValue(_mLevelAddNum, nextGongJi - gongJi, nextFangYu - fangYu, nextXueLiang - xueLiang);
            }
        }

        /// <summary>
        /// Stores the gains as well as displaying them, so OnClick_ShengJiBtn can snapshot exactly
        /// what the user saw.
        /// </summary>
        void ShowAddedValue(int addDengJi, int addGongJi, int addFangYu, int addXueLiang)
        {
            _mAddDengJi = addDengJi;
            _mAddGongJi = addGongJi;
            _mAddFangYu = addFangYu;
            _mAddXueLiang = addXueLiang;

            _mAddDengJiLabel.text = "(+" + addDengJi + ")";
            _mAddGongJiLabel.text = "(+" + addGongJi + ")";
            _mAddFangYuLabel.text = "(+" + addFangYu + ")";
            _mAddXueLiangLabel.text = "(+" + addXueLiang + ")";
        }

        /// <summary>
        /// All three tip objects are hidden first, so only the branch taken decides which one
        /// shows. In both branches the cost block, slider block and level-up button end up hidden.
        /// </summary>
        void ShowLimitTips(bool isTopLevel)
        {
            UILabel guanQiaLimit = _mGuanQiaLimitObj.transform.Find("NeedPass").GetComponent<UILabel>();

            _mGuanQiaLimitObj.SetActive(false);
            guanQiaLimit.gameObject.SetActive(false);
            _mMaxLevelTipsObj.SetActive(false);

            if (isTopLevel)
            {
                _mMaxLevelTipsObj.SetActive(true);
                _mMaxLevelTipsObj.transform.GetComponent<UILabel>().text = "已达最大等级";
                _mRightTrans.gameObject.SetActive(false);
                _mAddValueTrans.gameObject.SetActive(false);
            }
            else
            {
                _mRightTrans.gameObject.SetActive(true);
                _mAddValueTrans.gameObject.SetActive(true);

                int leve = RoleMgr.Instance.Level;
                int heroLimitLevel = CfgGenericity<RoleUpLevelCfg>.Get(leve).HeroLevelLimit;
                // The role-level requirement appears only when the hero sits exactly on the cap.
                // Example: role level 10 makes the message name level 11.
                if (heroLimitLevel == _mFromInfo.BaseInfo.Level)
                {
                    _mGuanQiaLimitObj.SetActive(true);
                    guanQiaLimit.gameObject.SetActive(true);
                    var roleLevel = Singleton<RoleMgr>.Instance.Level + 1;

                    string tips = string.Format("指挥官达到{0}级才可继续升级", roleLevel);
                    guanQiaLimit.text = tips;
                }
                else
                {
                    _mGuanQiaLimitObj.SetActive(false);
                }
            }

            _mUpgradeCostLabel.transform.parent.gameObject.SetActive(false);
            _mShengJiBar.transform.parent.gameObject.SetActive(false);
            _mShengJiBtnObj.SetActive(false);
        }

        /// <summary>
        /// Hides only the tip type named by the flag, but always re-shows the preview, gains, cost,
        /// slider and button.
        /// </summary>
        void HideLimitTips(bool isTopLevel)
        {
            if (isTopLevel)
            {
                _mMaxLevelTipsObj.SetActive(false);
            }
            else
            {
                _mGuanQiaLimitObj.SetActive(false);
            }

            _mRightTrans.gameObject.SetActive(true);
            _mAddValueTrans.gameObject.SetActive(true);
            _mUpgradeCostLabel.transform.parent.gameObject.SetActive(true);
            _mShengJiBar.transform.parent.gameObject.SetActive(true);
            _mShengJiBtnObj.SetActive(true);
        }

        /// <summary>
        /// The transform must have children named DengJi, GongJi, FangYu and XueLiang.
        /// ShrinkContent makes long numbers scale down to fit the label instead of overflowing.
        /// </summary>
        void ShowInfos(Transform trans, int level, int gongJi, int fangYu, int xueLiang)
        {
            trans.FindChild("DengJi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
            trans.FindChild("DengJi").GetComponent<UILabel>().text = level.ToString();

            trans.FindChild("GongJi").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
            trans.FindChild("GongJi").GetComponent<UILabel>().text = gongJi.ToString();

            trans.FindChild("FangYu").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
            trans.FindChild("FangYu").GetComponent<UILabel>().text = fangYu.ToString();

            trans.FindChild("XueLiang").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
            trans.FindChild("XueLiang").GetComponent<UILabel>().text = xueLiang.ToString();
        }

        /// <summary>
        /// Config CurrencyCost is treated as a running total per level, so the price is the total
        /// at the target level minus the total at the current one. Example: level 5 plus 3 with
        /// totals 400 at level 5 and 1000 at level 8 costs 600. From level 1, the target's total is
        /// returned whole.
        /// </summary>
        int CountUpgradeCost(HeroInfo curHeroInfo, int addLevel)
        {
            if (curHeroInfo.Level == 1)
            {
                int Level = curHeroInfo.Level + addLevel;

                int id = WuJiangShengJiCfg.GetConfigID(curHeroInfo.Cfg.GroupId, Level);

                var item = CfgGenericity<WuJiangShengJiCfg>.Get(id);

                return item.CurrencyCost;
            }
            else
            {
                int curConfigId = WuJiangShengJiCfg.GetConfigID(curHeroInfo.Cfg.GroupId, curHeroInfo.Level);
                int nextConfigId = WuJiangShengJiCfg.GetConfigID(curHeroInfo.Cfg.GroupId, curHeroInfo.Level + addLevel);

                return CfgGenericity<WuJiangShengJiCfg>.Get(nextConfigId).CurrencyCost - CfgGenericity<WuJiangShengJiCfg>.Get(curConfigId).CurrencyCost;
            }
        }

        /// <summary>
        /// Guarded because onChange can fire before Init has set _mFromInfo. The value is converted
        /// to a level count, with 0 raised to 1. The preview updates only while at least +1 is
        /// affordable.
        /// </summary>
        private void OnMove_ShengJiBar()
        {
            if (_mFromInfo == null)
            {
                return;
            }

            int cost = CountUpgradeCost(_mFromInfo.BaseInfo, 1);
            if (((long)_mGrainCount - cost) >= 0)
            {
                int newLevel = (int)(_mShengJiBar.value * (_mShengJiBar.numberOfSteps - 1));
                newLevel = newLevel == 0 ? 1 : newLevel;
                _mLevelAddNum = newLevel;
                ShowShengJiInfos();
                SetUpgradeCostLabelColor();
                SetShengJiBarCollider();
            }
        }

        /// <summary>
        /// Acts only on release. It recomputes the same level count as OnMove_ShengJiBar and
        /// notifies the guide when a level-1 hero has +4 selected, which is a target of level 5.
        /// </summary>
        private void OnShengJiBarPressUp(GameObject clickObj, bool isDown)
        {
            if (isDown)
            {
                return;
            }

            int newLevel = (int)(_mShengJiBar.value * (_mShengJiBar.numberOfSteps - 1));
            newLevel = newLevel == 0 ? 1 : newLevel;
            _mLevelAddNum = newLevel;

            if (_mFromInfo.BaseInfo.Level == 1 && _mLevelAddNum == 4)
            {
                GuideEvent.Instance.ShengJiMoveTo5();
            }
        }

        void OnBarDragFinised()
        {
            _mIsMouseDown = false;
        }

        /// <summary>
        /// Applies the visibility change only if the user is not holding the bar when the delay
        /// ends.
        /// </summary>
        private IEnumerator DelayTeXiaoState(GameObject whichTeXiao, float delayTime, bool setActive)
        {
            yield return new WaitForSeconds(delayTime);
            if (!_mIsMouseDown)
            {
                whichTeXiao.SetActive(setActive);
            }
        }

        /// <summary>
        /// Turns off automatic collider resizing once and forces one sprite update, so the bar's
        /// collider keeps its current size across later changes.
        /// </summary>
        void SetShengJiBarCollider()
        {
            if (_mShengJiBarSprite.autoResizeBoxCollider)
            {
                _mShengJiBarSprite.autoResizeBoxCollider = false;
                _mShengJiBarSprite.Update();
            }
        }

        void EnableShengJiButton(bool bEnable)
        {
            // The button's child objects are looked up again on every call, so the
            // Animation/UISlicedSprite/Word hierarchy must stay in place.
            UISprite button = _mShengJiBtnObj.transform.Find("Animation/UISlicedSprite").GetComponent<UISprite>();
            UILabel label = _mShengJiBtnObj.transform.Find("Animation/UISlicedSprite/Word").GetComponent<UILabel>();
            BoxCollider boxCollider = _mShengJiBtnObj.transform.GetComponent<BoxCollider>();
            Common.EnableButton2(bEnable, button, label, boxCollider);
        }

        /// <summary>
        /// Example: a hero at 30 with +5 selected under a cap of 34 gives 35 &gt; 34, so the click
        /// returns silently. When grain is short, a dialog offers the currency shop instead of
        /// sending.
        /// </summary>
        void OnClick_ShengJiBtn()
        {
            AudioMgr.Instance.PlayClickButton();

            int heroLimitLevel = CfgGenericity<RoleUpLevelCfg>.Get(RoleMgr.Instance.Level).HeroLevelLimit;
            if (_mFromInfo.BaseInfo.Level + _mLevelAddNum > heroLimitLevel)
            {
                return;
            }

            if ((long)_mGrainCount - _mUpgradeCost < 0)
            {
                MessageBoxShort.Show("水晶不足，是否购买？", () =>
                {
                    ViewManager.Ins.ShowView<UIShopBuyCurrency>(500, UIShopBuyCurrency.CurrencyType.Crystal, false);
                }, true, null);
                return;
            }

            _mIsCanLeftOrRight = false;

            CCardShengJi data = new CCardShengJi();
            // The wrapper exposes its protocol message, which is filled in place before the
            // wrapper is sent. Lv carries the number of levels to add, not the target level.
            GameServer.Proto.Protocol.CCardShengJi msg = (GameServer.Proto.Protocol.CCardShengJi)data.GetData();
            msg.Id = _mFromInfo.BaseInfo.Id;
            msg.Lv = _mLevelAddNum;
            OnlineMgr.Ins.Send(data, true);

            // The button stays disabled until OnSCardShengJi re-enables it, whether or not the
            // request succeeded.
            EnableShengJiButton(false);

            _mAddDengJiTemp = _mAddDengJi;
            _mAddGongJiTemp = _mAddGongJi;
            _mAddFangYuTemp = _mAddFangYu;
            _mAddXueLiangTemp = _mAddXueLiang;
        }

        /// <summary>
        /// Opens the currency shop, then hides whichever parent panel matches the entry point:
        /// FuJiangQiangHuaPanel for servant entries and HeroQiangHuaPanel for all others.
        /// </summary>
        void OnClick_ConfirmBuyGrain()
        {
            ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1, UIShopBuyCurrency.CurrencyType.Crystal, false);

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
        /// The button is re-enabled first so it is usable on failure too. On success, the hero is
        /// reloaded from HeroMgr by id before refreshing, so the left side shows the new level.
        /// </summary>
        void OnSCardShengJi(SCardShengJi msg)
        {
            EnableShengJiButton(true);

            if (!msg.IsSuccess)
            {
                Debug.LogError("--->HeroShengJiPanel.OnSCardShengJi Fail!");
                return;
            }

            StartCoroutine(DelayTeXiaoCoroutine(0.1f));
            // The floating text reads the Temp snapshot, so it reports the gains of the request
            // that was sent.
            PlayPiaoZhiEfx();

            _mFromInfo.BaseInfo = HeroMgr.Instance.GetHero(_mFromInfo.BaseInfo.Id);
            RefreshAfterShengJi();

            if (_mFromInfo.FromWhich == FromWhichPanel.WuJiangPanel)
            {
                // For WuJiang entries the position is recomputed from the hero id after the
                // refresh, and the updated context is pushed to the parent panel.
                _mCurShowHeroNum = _mFromInfo.HeroNum = FormationMgr.Instance.GetPostionIdByHeroId(_mFromInfo.BaseInfo.Id);
                ViewManager.Ins.GetView<HeroQiangHuaPanel>().QiangHuaInfo = _mFromInfo;
            }
            
            if (_mFromInfo.FromWhich == FromWhichPanel.ShangZhenPanel)
            {
                ViewManager.Ins.GetView<ShangZhenPanel>().RefreshHerosData();
            }
        }

        /// <summary>
        /// Runs 0.1 seconds after a successful reply. It unlocks the arrows and tells the guide the
        /// effect has finished.
        /// </summary>
        private IEnumerator DelayTeXiaoCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);

            _mIsCanShengJi = true;
            _mIsCanLeftOrRight = true;

            GuideEvent.Instance.ShengJiTeXiaoFinish();

            yield return true;
        }

        /// <summary>
        /// Formats the four snapshot gains as separate lines and hands them to a UIWordsTips view
        /// with the upgrade title.
        /// </summary>
        void PlayPiaoZhiEfx()
        {
            var add_dengji = string.Format("等级 + {0}", _mAddDengJiTemp);
            var add_gongji = string.Format("攻击 + {0}", _mAddGongJiTemp);
            var add_fangyu = string.Format("防御 + {0}", _mAddFangYuTemp);
            var add_xueliang = string.Format("血量 + {0}", _mAddXueLiangTemp);

            UIWordsTips.InParam param = new UIWordsTips.InParam();
            param.title = UIWordsTips.TitleEnum.Upgrade;
            param.values = new string[] { add_dengji, add_gongji, add_fangyu, add_xueliang };
            ViewManager.Ins.ShowView<UIWordsTips>(800, param);
        }

        /// <summary>
        /// Generic helper that sets an object's active state after a delay, regardless of the mouse
        /// state.
        /// </summary>
        private IEnumerator DelayObjState(GameObject obj, float delayTime, bool setActive)
        {
            yield return new WaitForSeconds(delayTime);
            obj.SetActive(setActive);
        }

        /// <summary>
        /// Destroys the object after the delay through Main.DestroyImmediate1.
        /// </summary>
        private IEnumerator DelayDestroyObj(GameObject obj, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            Main.DestroyImmediate1(obj, false);
        }

        #endregion

        #region Life Cycle

        /// <summary>
        /// Cleanup runs only on destroy, not on disable, so the static subscriptions stay live
        /// while the panel is merely hidden.
        /// </summary>
        void OnDestroy()
        {
            RemoveDelegate();
        }

        /// <summary>
        /// Unhooks every external and static subscription made in AddDelegate and stops pending
        /// delays, so none of them call into a destroyed panel. The onChange list and the button
        /// delegates belong to child objects of the panel.
        /// </summary>
        void RemoveDelegate()
        {
            RoleEvent.FoodChanged -= OnCrystalChange;
            MsgEx<SCardShengJi>.handler -= OnSCardShengJi;
            _mShengJiBar.onDragFinished -= OnBarDragFinised;
            UIEventListener.Get(_mShengJiBar.gameObject).onPress -= OnShengJiBarPressUp;

            StopAllCoroutines();
        }

        #endregion Life Cycle
    }
}
