/*
 * Runs the formation screen shown before a battle: it lays out the player's troops, and the
 * enemy's where the caller supplies them, as 3D models. Awake binds the widgets from BuZhenJieMian
 * and subscribes to hero, equipment and formation events, each of which recomputes the player's
 * power label. onShow reads a BuZhenContext and decides per type whether fighting is allowed. It
 * attaches either a stage id (read back as int) or a player id (read back as long) to the fight
 * button, and later handlers read that id back. RushAllItem then builds the model camera and
 * warrior items. The close and fight buttons both switch on MBuZhenType: if SetFlagChange marked
 * the layout dirty, positions are saved first, then the panel navigates away or sends a
 * type-specific CBtStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.BackUp;
using Assets.Scripts.BattleView;
using Assets.Scripts.Card;
using Assets.Scripts.Chapter;
using Assets.Scripts.Friend;
using Assets.Scripts.Guide;
using Assets.Scripts.JJC;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Battle;
using Assets.Scripts.NetMsg.Formation;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Factory;
using UnityEngine;
using EnumBattleType = GameServer.Proto.Commom.EnumBattleType;
using Troop = GameServer.Proto.Protocol.Troop;
using ZhanYi = GameServer.Proto.Protocol.ZhanYi;
using Assets.Scripts.Audio;
using Assets.Scripts.Chat;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Equipment;
using Assets.Scripts.Role;
using Assets.Scripts.Load;
using Assets.Scripts.Resource;
using Assets.Scripts.Factory;
using KuangChangPanel = Assets.Scripts.KuangChang.KuangChangPanel;
using MsgEx = Assets.Scripts.NetMsg.Battle.MsgEx;

namespace Assets.Scripts.BuZhen
{
    public class BuZhenJieMianPanel : UI.View
    {
        public class PosHeroIdPair
        {
            public int Pos; //玩家选择的位置	取值范围：0开始的三个数
            public long HeroId; // 武将的唯一标识
        }

        /// <summary>
        /// SortModelsDepth gives the item at sorted index i a depth of DepthBase - i *
        /// DepthInterval, so with 500 and 10 the first item gets 500, the fourth 470 and the eighth
        /// 430.
        /// </summary>
        private const int DepthInterval = 10;//深度间隔
        private const int DepthBase = 500;

        private GameObject _mLianMengZhanCountDowm;
        /// <summary>
        /// Time of the last accepted fight click. It starts at -1000 so the first click always
        /// passes the 2-second check in OnFightClick. It is put back to -1000 when the backup panel
        /// opens, so the next click is not throttled.
        /// </summary>
        float _mLastClickTime;

        GameObject _mBgBtn;
        GameObject _mFightBtn;
        GameObject _mBuDuiBtn;

        /// <summary>
        /// Countdown widget, shown only for ClansBattle and hidden again on every onShow that
        /// receives a context.
        /// </summary>
        GameObject _mGoCountDown;


        
        
        GameObject _mWarriorItem;
        GameObject[] _mZhanfaBtns;
        GameObject _mCloseBtn;
        GameObject _mMeFightValue_Yellow;
        GameObject _mMeFightValue_Red;
        GameObject _mEnemyFightValue;
        /// <summary>
        /// Public because InitArmys reads it back through ViewManager when initialising each
        /// warrior item.
        /// </summary>
        public BuZhenContext.BuZhenType MBuZhenType;
        /// <summary>
        /// Opponent power taken from the context. It picks the red or yellow player label in
        /// FillPlayerZhanLi and is the numerator of the strength ratio in CheckBeginWar.
        /// </summary>
        int _mOppZhanLi;
        /// <summary>
        /// Chosen per type in onShow. It decides whether the fight button and the enemy power label
        /// are visible.
        /// </summary>
        bool _mCanFight;

        GameObject _mAutoSelect;//自动添加 选择框


        /// <summary>
        /// Cleared on every show and set to true only for the ZhanYi type.
        /// </summary>
        bool _mIsShowHeroBlood;//是否显示武将的血量

        private BuZhenJieMian _mBuZhenJieMian;


        /// <summary>
        /// Created lazily by RushAllItem and destroyed in both onHide and onDestroy, so each show
        /// that rebuilds the items gets a fresh camera.
        /// </summary>
        private BuZhenModelCam _buZhenModelCam;
        /// <summary>
        /// Filled by InitArmys with own troops first and enemy troops after them. SortModelsDepth
        /// reorders it in place, so after a sort the own-then-enemy order no longer holds.
        /// </summary>
        UIBuZhenWarriorItem[] _mUiWarriors;
        /// <summary>
        /// False while InitArmys is replacing _mUiWarriors, so SortModelsDepth skips the array
        /// until every slot is filled.
        /// </summary>
        private bool _initArmysFinished = false;

        /// <summary>
        /// Turns the background collider on or off, which decides whether OnBuZhenPanelClick can
        /// fire.
        /// </summary>
        public void EnableBgMove(bool enable)
        {
            _mBgBtn.GetComponent<BoxCollider>().enabled = enable;
        }

        /// <summary>
        /// Dirty flag for the layout. SetFlagChange sets it and RushAllItem clears it; while it is
        /// set, closing or fighting sends RequestSaveTroopsPosition first.
        /// </summary>
        bool _isChange = false;

        /// <summary>
        /// Resets the click throttle before base.Awake, then pulls every widget reference from
        /// BuZhenJieMian. These fields must be assigned before AddDelegate runs, because it looks
        /// up listeners on them.
        /// </summary>
        protected override void Awake()
        {
            _mLastClickTime = -1000;
            base.Awake();

            _mBuZhenJieMian = new BuZhenJieMian();
            _mBuZhenJieMian.Init(gameObject);
            _mBgBtn = _mBuZhenJieMian.bkBkkuang;
            _mGoCountDown = _mBuZhenJieMian.DaoJiShi;
            _mFightBtn = _mBuZhenJieMian.btn_KaiZhan;
            _mBuDuiBtn = _mBuZhenJieMian.btn_HuanRen;
            _mLianMengZhanCountDowm = _mBuZhenJieMian.txt_DaoJiShiZhi;

            // Template item: it gets a UIBuZhenWarriorItem and is hidden. InitArmys clones it as
            // siblings under the same parent and reads the BuZhenContext attached to it.
            _mWarriorItem = transform.Find("Bk/BuZhenItem").gameObject;
            AddComponentIfNotExist<UIBuZhenWarriorItem>(_mWarriorItem);
            _mWarriorItem.SetActive(false);

            // Slot order is 0 for the left button, 1 for the normal button and 2 for the right
            // button, not the order in which they are assigned. All three start hidden.
            _mZhanfaBtns = new GameObject[3];//占法
            _mZhanfaBtns[1] = _mBuZhenJieMian.btn_PuTong;
            _mZhanfaBtns[0] = _mBuZhenJieMian.btn_ZuoCeBaoChao;
            _mZhanfaBtns[2] = _mBuZhenJieMian.btn_YouCeBaoChao;
            foreach (var zhanFa1 in _mZhanfaBtns)
            {
                zhanFa1.SetActive(false);
            }

            _mCloseBtn = _mBuZhenJieMian.btn_Close;
            _mMeFightValue_Yellow = _mBuZhenJieMian.txt_WoFangZhi_Yellow;
            _mMeFightValue_Red = _mBuZhenJieMian.txt_WoFangZhi_Red;
            _mEnemyFightValue = _mBuZhenJieMian.txt_DiFangZhi;

            _mAutoSelect = _mBuZhenJieMian.ckb_Checkbox;

            // Registers with ViewManager, which is how GetView<BuZhenJieMianPanel>() in InitArmys
            // and the upgrade handlers finds this instance.
            ViewManager.GetInstance().addView(this);//把自己加入viewmgr

            AddDelegate();
        }

        /// <summary>
        /// Button handlers are assigned with =, replacing any earlier listener, while manager
        /// events are added with +=; RemoveDelegate undoes each one. The auto-select checkbox click
        /// is wired separately in ShowAutoSelectFriend.
        /// </summary>
        void AddDelegate()
        {
            UIEventListener.Get(_mCloseBtn).onClick = OnClickClose;
            UIEventListener.Get(_mFightBtn).onClick = OnFightClick;
            UIEventListener.Get(_mBuDuiBtn).onClick = OnBuduiClick;
            UIEventListener.Get(_mBgBtn).onClick = OnBuZhenPanelClick;

            HeroMgr.Instance.SCardShengPinEvent += OnSCardShengPin;
            HeroMgr.Instance.SCardShengJiEvent += OnSCardShengJi;

            FormationEvent.OnFormationChanged += OnFormationChanged;

            FormationMgr.Instance.STakeOnEquipHandler += OnSTakeOnEquip;
            FormationMgr.Instance.STakeOffEquipHandler += OnSTakeOffEquip;

            EquipmentMgr.Instance.OnSEquipUpgradeEvent += OnSEquipUpgrade;
            EquipmentMgr.Instance.OnSEquipAdvanceEvent += OnSEquipAdvance;
        }

        /// <summary>
        /// Also clears the auto-select click and the YuanJunSystemOpen handler, which are assigned
        /// in ShowAutoSelectFriend and onInit rather than in AddDelegate. The handler is only
        /// removed when that delegate field is non-null.
        /// </summary>
        void RemoveDelegate()
        {
            UIEventListener.Get(_mCloseBtn).onClick = null;
            UIEventListener.Get(_mFightBtn).onClick = null;
            UIEventListener.Get(_mBuDuiBtn).onClick = null;
            UIEventListener.Get(_mBgBtn).onClick = null;
            UIEventListener.Get(_mAutoSelect).onClick = null;

            FormationEvent.OnFormationChanged -= OnFormationChanged;

            if (GuideEvent.Instance.YuanJunSystemOpen != null)
            {
                GuideEvent.Instance.YuanJunSystemOpen -= OnYuanJunSystemOpen;
            }

            HeroMgr.Instance.SCardShengPinEvent -= OnSCardShengPin;
            HeroMgr.Instance.SCardShengJiEvent -= OnSCardShengJi;

            FormationMgr.Instance.STakeOnEquipHandler -= OnSTakeOnEquip;
            FormationMgr.Instance.STakeOffEquipHandler -= OnSTakeOffEquip;

            EquipmentMgr.Instance.OnSEquipUpgradeEvent -= OnSEquipUpgrade;
            EquipmentMgr.Instance.OnSEquipAdvanceEvent -= OnSEquipAdvance;
        }

        /// <summary>
        /// Equipment upgrade and advance refresh the power label unconditionally.
        /// </summary>
        private void OnSEquipUpgrade(SEquipUpgrade msg)
        {
            FillPlayerZhanLi();
        }

        private void OnSEquipAdvance(SEquipAdvance msg)
        {
            FillPlayerZhanLi();
        }

        /// <summary>
        /// Taking equipment on or off, and card ShengPin or ShengJi, refresh the label only when
        /// the reply reports success.
        /// </summary>
        private void OnSTakeOffEquip(STakeOffEquip msg)
        {
            if (msg.Result)
            {
                FillPlayerZhanLi();
            }
        }

        private void OnSTakeOnEquip(STakeOnEquip msg)
        {
            if (msg.Result)
            {
                FillPlayerZhanLi();
            }
        }

        private void OnSCardShengPin(SCardShengPin msg)
        {
            if (msg.IsSuccess)
            {
                FillPlayerZhanLi();
            }
        }

        private void OnSCardShengJi(SCardShengJi msg)
        {
            if (msg.IsSuccess)
            {
                FillPlayerZhanLi();
            }
        }


        /// <summary>
        /// The camera is created with Instantiate and no parent, so it sits at the scene root and
        /// is not destroyed along with the panel; it has to be destroyed here explicitly.
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();

            if (_buZhenModelCam != null)
            {
                Destroy(_buZhenModelCam.gameObject);
                _buZhenModelCam = null;
            }
        }

        /// <summary>
        /// Hiding also destroys the camera and stops coroutines, including a ReOpenFactoryPanel
        /// that is still waiting. Within this class, RushAllItem, which recreates the camera, runs
        /// from onShow only when a param is passed.
        /// </summary>
        protected override void onHide(System.Type childView = null)
        {
            if (_buZhenModelCam)
            {
                Destroy(_buZhenModelCam.gameObject);
                _buZhenModelCam = null;
            }

            StopAllCoroutines();
        }

        public BuZhenModelCam GetBuZhenModelCam()
        {
            return _buZhenModelCam;
        }

        /// <summary>
        /// While the YuanJun system is closed, onInit assigns (with =) a handler that reveals the
        /// auto-select checkbox once the guide opens that system.
        /// </summary>
        protected override void onInit()
        {
            mHideSceneOnShow = false;

            if (GuideEvent.Instance.IsYuanJunNotOpen())
            {
                GuideEvent.Instance.YuanJunSystemOpen = OnYuanJunSystemOpen;
            }
        }

        void OnYuanJunSystemOpen()
        {
            ShowAutoSelectFriend();
        }

        /// <summary>
        /// The overview-level flow: reset blood display and hide BeiTelvarel, then apply the
        /// context by type and rebuild the items. After that come the power labels, the auto-select
        /// checkbox, the guide hook and the red point.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            _mIsShowHeroBlood = false;

            ViewManager.GetInstance().SetBeiTelvarelVisible(false);

            // With a null param, the type, opponent power and fight flag keep their previous
            // values; only the labels, the checkbox and the red point are refreshed.
            if (param != null)
            {
                BuZhenContext context = (BuZhenContext) param;
                MBuZhenType = context.Type;
                _mOppZhanLi = context.ZhanLi;
                _mGoCountDown.SetActive(false);
                // Chapter, DifficultChapter and ZhanYi attach the whole context to the template
                // item (InitArmys reads enemy troops from it, SetZhanYiData reads stageIndex) and
                // the int StageId to the fight button. JJC, Friend, Chat, RobFactory and
                // ClansBattle attach the PlayerId, which later handlers read back as long.
                switch (MBuZhenType)
                {
                    case BuZhenContext.BuZhenType.None:
                        _mCanFight = false;
                        break;

                    case BuZhenContext.BuZhenType.Chapter:
                        UIContext.Attach(_mWarriorItem, context);
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.StageId);
                        break;

                    case BuZhenContext.BuZhenType.JJC:
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.PlayerId);
                        break;

                    case BuZhenContext.BuZhenType.Friend:
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.PlayerId);
                        break;

                    case BuZhenContext.BuZhenType.DifficultChapter:
                        UIContext.Attach(_mWarriorItem, context);
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.StageId);
                        break;

                    case BuZhenContext.BuZhenType.ZhanYi:
                        UIContext.Attach(_mWarriorItem, context);
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.StageId);
                        _mIsShowHeroBlood = true;
                        break;

                    case BuZhenContext.BuZhenType.Chat:
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.PlayerId);
                        break;
                    case BuZhenContext.BuZhenType.RobFactory:
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.PlayerId);
                        break;
                    case BuZhenContext.BuZhenType.ClansBattle:
                        _mCanFight = true;
                        UIContext.Attach(_mFightBtn, context.PlayerId);
                        // Only ClansBattle starts a countdown. When it reaches zero, SetCountDown
                        // fires OnFightClick itself.
                        _mGoCountDown.SetActive(true);
                        SetCountDown();
                        break;

                    default:
                        GameDebug.LogError("--->BuZhenJieMianPanel.onShow.BuZhenType Error! type: " + MBuZhenType);
                        break;
                }

                // Rebuilds the camera and items only after the type and context are attached,
                // because InitArmys reads both.
                RushAllItem();
            }

            // Runs after _mOppZhanLi is set, so the red or yellow choice compares against the
            // current opponent.
            FillPlayerZhanLi();
            if (!_mCanFight)
            {
                _mFightBtn.SetActive(false);
                _mEnemyFightValue.SetActive(false);
            }
            else
            {
                _mFightBtn.SetActive(true);
                _mEnemyFightValue.SetActive(true);
                FillEnymyZhanLi(_mOppZhanLi);
            }

            // Below the YuanJun unlock level, auto backup is forced off and the checkbox row
            // hidden. Above it, the row appears only once the guide reports the system open; until
            // then, the handler set in onInit covers that moment.
            if (RoleMgr.Instance.Level < (int) SysOpenMgr.EnumSysOpenLevelType.YuanJunSystem)
            {
                BackUpMgr.Instance.IsAutoAddBackUp = false;
                _mAutoSelect.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                if (GuideEvent.Instance.IsYuanJunNotOpen())
                {
                    _mAutoSelect.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    ShowAutoSelectFriend();
                }
            }

            GuideEvent.Instance.BuZhenOnShow();

            RefreshRedPoint();
        }

        /// <summary>
        /// The red flag under the Budui button shows when any hero has an available option or
        /// another hero can be added.
        /// </summary>
        void RefreshRedPoint()
        {
            _mBuDuiBtn.transform.Find("redFlag").gameObject.SetActive(HeroMgr.Instance.IsAnyHeroOptAvailable()
                || HeroMgr.Instance.IsCanAddHero());
        }

        /// <summary>
        /// Clears the load group and reinitialises the camera before InitArmys adds models, and
        /// calls StartGroupLoad only after every model has been added. Resetting _isChange here
        /// means a freshly built layout counts as unchanged.
        /// </summary>
        public void RushAllItem()
        {
            if (_buZhenModelCam == null)
            {
                var camGo = Resources.Load("HeroModel/BuZhenModelCam");
                var go = Instantiate(camGo) as GameObject;
                _buZhenModelCam = go.GetComponent<BuZhenModelCam>();
            }
            LoadMgr.Instance.ClearLoadGroup();
            _buZhenModelCam.Init();
            _isChange = false;
            
            InitArmys(_mWarriorItem, _buZhenModelCam);
            _buZhenModelCam.StartGroupLoad();
            
            RefreshRedPoint();
        }
        
        /// <summary>
        /// The duration in seconds comes from the Consts entry 60001 through int.Parse, which
        /// throws if its content is not an integer. The timer is keyed "BuZhenCountDown" on this
        /// gameObject and writes the remaining seconds to the label on each tick. On completion it
        /// removes itself, shows 0 and calls OnFightClick(null), which still passes through the
        /// 2-second throttle and the other checks.
        /// </summary>
        void SetCountDown()
        {
            Action ActionComplete = () =>
            {
                CDTimer.RemoveCDTime(gameObject, "BuZhenCountDown");
                _mLianMengZhanCountDowm.GetComponent<UILabel>().text = "0";
                OnFightClick(null);
            };

            Action<int> actionTimeUpdate = (t) =>
            {
                _mLianMengZhanCountDowm.GetComponent<UILabel>().text = t.ToString();
            };

            int time = int.Parse(CfgGenericity<Consts>.Get(60001).content);
            CDTimer.AddCDTime(gameObject, "BuZhenCountDown", time, t => actionTimeUpdate(t), ActionComplete);
        }

        /// <summary>
        /// While the guide is on and its auto-select step has not opened, the flag is forced off
        /// and stored in PlayerPrefs under "IsAutoAddBackUp" as the bool's string form, "False".
        /// </summary>
        void SetIsAutoSelectYuanJun()
        {
            if (Main.Ins.IsOpenGuide && (!GuideEvent.Instance.IsAutoSelectYuanJunOpened()))
            {
                BackUpMgr.Instance.IsAutoAddBackUp = false;
                PlayerPrefs.SetString("IsAutoAddBackUp", BackUpMgr.Instance.IsAutoAddBackUp.ToString());
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Hides the row first, so only Chapter and DifficultChapter end up showing it. The toggle
        /// is set to true when auto backup is on, but is never set to false here.
        /// </summary>
        void ShowAutoSelectFriend()
        {
            _mAutoSelect.transform.parent.gameObject.SetActive(false);

            if (MBuZhenType == BuZhenContext.BuZhenType.Chapter
                || MBuZhenType == BuZhenContext.BuZhenType.DifficultChapter)
            {
                _mAutoSelect.transform.parent.gameObject.SetActive(true);

                UIEventListener.Get(_mAutoSelect).onClick = OnClickAutoSelect;

                if (BackUpMgr.Instance.IsAutoAddBackUp)
                {
                    _mAutoSelect.GetComponent<UIToggle>().value = true;
                }
            }
        }

        /// <summary>
        /// Flips the manager flag and mirrors it into the toggle so the two stay equal; nothing is
        /// written to PlayerPrefs here.
        /// </summary>
        void OnClickAutoSelect(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            BackUpMgr.Instance.IsAutoAddBackUp = !BackUpMgr.Instance.IsAutoAddBackUp;
            _mAutoSelect.GetComponent<UIToggle>().value = BackUpMgr.Instance.IsAutoAddBackUp;
        }

        void FillEnymyZhanLi(int zhanLi)
        {
            SetLabelText(_mEnemyFightValue, zhanLi.ToString());
        }

        /// <summary>
        /// Both labels are hidden first and exactly one is shown again. The red label appears when
        /// player power is below the opponent's, otherwise the yellow one; for example, 9000
        /// against 10000 is red, while 10000 against 10000 is yellow.
        /// </summary>
        void FillPlayerZhanLi()
        {
            _mMeFightValue_Red.gameObject.SetActive(false);
            _mMeFightValue_Yellow.gameObject.SetActive(false);

            if (RoleMgr.Instance.GetZhanli() < _mOppZhanLi)
            {
                SetLabelText(_mMeFightValue_Red, RoleMgr.Instance.GetZhanli().ToString());
                _mMeFightValue_Red.gameObject.SetActive(true);
            }
            else
            {
                SetLabelText(_mMeFightValue_Yellow, RoleMgr.Instance.GetZhanli().ToString());
                _mMeFightValue_Yellow.gameObject.SetActive(true);
            }
        }
        
        /// <summary>
        /// Linear search of _mUiWarriors by AutoIdentity, returning null when nothing matches. It
        /// iterates the array directly, so InitArmys must have run first.
        /// </summary>
        public UIBuZhenWarriorItem GetItem(int AutoIdentity)
        {
            foreach(var item in _mUiWarriors)
            {
                if (item.GetResInfo().AutoIdentity == AutoIdentity)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Destroys the previous item objects, then sizes the array for own troops plus enemy
        /// troops and fills it. For example, 5 own and 3 enemy troops give 8 slots, with enemies at
        /// indices 5 to 7.
        /// </summary>
        void InitArmys(GameObject kItem, BuZhenModelCam buZhenModelCam)
        {
            _initArmysFinished = false;

            //clear children
            if (_mUiWarriors != null)
            {
                foreach (var v in _mUiWarriors)
                {
                    Destroy(v.gameObject);
                }
            }
            
			var troops = FormationMgr.Instance.GetMainTroops();
            var len = troops.Count;
            // onShow attaches a BuZhenContext to the template only for Chapter, DifficultChapter
            // and ZhanYi; with no context, only own troops are built.
            var context = UIContext.Get<BuZhenContext>(kItem);
            int len2 = 0;
            if(context != null)
            	len2 = context.EnemyTroops.Count;
            _mUiWarriors = new UIBuZhenWarriorItem[len + len2];

            //自己阵营
            for (int i = 0; i < len; i++)
            {
                // Each troop first gets a model from the camera; the returned info is then bound
                // to a clone of the template.
                var info = buZhenModelCam.AddModels(troops[i]);
                var go = NGUITools.AddChild(kItem.transform.parent.gameObject, kItem);
                _mUiWarriors[i] = go.GetComponent<UIBuZhenWarriorItem>();
                // The type is read through the view registered with ViewManager in Awake rather
                // than from this instance directly.
                _mUiWarriors[i].Init(info, ViewManager.Ins.GetView<BuZhenJieMianPanel>().MBuZhenType, this);
                go.SetActive(true);
            }

            if (context != null)
            {
                //敌方
                for (int i = 0; i < len2; i++)
                {
                    var troop = context.EnemyTroops[i];
                    var info = buZhenModelCam.AddModels(troop);
                    var go = NGUITools.AddChild(kItem.transform.parent.gameObject, kItem);
                    var item = go.GetComponent<UIBuZhenWarriorItem>();
                    _mUiWarriors[i + len] = go.GetComponent<UIBuZhenWarriorItem>();
                    _mUiWarriors[i + len].Init(info, ViewManager.Ins.GetView<BuZhenJieMianPanel>().MBuZhenType, this);
                    go.SetActive(true);
                }
            }
            _initArmysFinished = true;
        }

        /// <summary>
        /// A formation change can alter both the player's power and whether a hero option is
        /// available, so both are refreshed.
        /// </summary>
        void OnFormationChanged()
        {
            FillPlayerZhanLi();

            RefreshRedPoint();
        }

        /// <summary>
        /// Sends the hero id, BuzhenIndex and ZhanFa for attacker items only, so enemy items are
        /// skipped. The request expects an SFormation reply, and it is sent even when the list ends
        /// up empty.
        /// </summary>
        public void RequestSaveTroopsPosition()
        {
            var msg = new NetMsg.Formation.CChangePosition();
            var cpos = new GameServer.Proto.Protocol.CChangePosition();
            cpos.Data = new List<Detail>();

            foreach (var item in _mUiWarriors)
            {
                if (!item.GetResInfo().IsAttacker)
                {
                    continue;
                }

                var detail = new Detail();
                detail.Id = item.GetResInfo().HeroId;
                detail.PositionBuZhen = item.GetResInfo().BuzhenIndex;
                detail.ZhanFa = (int)item.GetResInfo().ZhanFa;
                cpos.Data.Add(detail);

                GameDebug.Log("--->BuZhenJieMianPanel.ResuestSaveTroopsPosition. id: " + detail.Id + ", pos: " + detail.PositionBuZhen + ", zhanFa: " + detail.ZhanFa);
            }

            msg.SetData(cpos);
            var cb = new[]
            {
                typeof (NetMsg.Formation.SFormation)
            };
            OnlineMgr.Ins.Send(msg, true, cb);
        }

        /// <summary>
        /// If the layout was changed, it is saved before navigating. Most types then restore the
        /// previous screen and destroy this panel right away. JJC and RobFactory first show a
        /// confirmation, because leaving is reported as a loss; the panel stays until the player
        /// confirms.
        /// </summary>
        void OnClickClose(GameObject kGo)
        {
            if (IsWarriorsMovedOrZhanFaChanged())
            {
                RequestSaveTroopsPosition();
            }
            switch (MBuZhenType)
            {
                case BuZhenContext.BuZhenType.None:
                    ViewManager.Ins.ShowView<MainUIPanel>();
                    ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
                    break;
                case BuZhenContext.BuZhenType.Chapter:
                case BuZhenContext.BuZhenType.DifficultChapter:
                    // The stage id is read back from the fight button and mapped to its chapter
                    // through StageCfg. An already open GuanQiaJieMianPanel is reused and pointed
                    // at that stage; otherwise a new one opens on the chapter.
                    int stageId = UIContext.Get<int>(_mFightBtn);
                    int chapterId = CfgGenericity<StageCfg>.Get(stageId).chapterId;
                    if (null == ViewManager.Ins.GetView<GuanQiaJieMianPanel>())
                    {
                        GuanQiaJieMianPanel.InParam parment = new GuanQiaJieMianPanel.InParam();
                        parment.fromWhich = FromWhichPanel.MainUIPanel;
                        parment.chapterId = chapterId;
                        ViewManager.Ins.ShowView<GuanQiaJieMianPanel>(-1, parment, false);
                    }
                    else
                    {
                        ViewManager.Ins.GetView<GuanQiaJieMianPanel>().SetVisible(true);
                        ViewManager.Ins.GetView<GuanQiaJieMianPanel>().ShowChapter(chapterId, stageId);
                    }
                    
                    ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
                    break;
                case BuZhenContext.BuZhenType.JJC:
                    string exitJjcMsg = Utils.GetString(13093).Replace("\\n", "\n") + "[-]";
                    MessageBoxShort.Show(exitJjcMsg, OnJjcConfirm);
                    break;
                case BuZhenContext.BuZhenType.Friend:
                    ViewManager.Ins.GetView<UIFriendMainPanel>().SetVisible(true);
                    ViewManager.Instance.SetBeiTelvarelVisible(true);
                    ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
                    break;
                case BuZhenContext.BuZhenType.ZhanYi:
                    UIBeginWar.InParam inParamWarBegin = new UIBeginWar.InParam();
                    inParamWarBegin.fromWhich = FromWhichPanel.BuZhenJieMainPanel;
                    inParamWarBegin.isAutoNext = false;
                    ViewManager.Ins.ShowView<UIBeginWar>(-1, inParamWarBegin, false);

                    ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
                    break;
                case BuZhenContext.BuZhenType.ClansBattle:
                    ViewManager.Ins.ShowView<UILeagueWarMap>(LAYER_ALERT);

                    ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
                    break;
                case BuZhenContext.BuZhenType.Chat:
                    // Depending on whether FindObj on the parent holds an object, either the
                    // friend panel and BeiTelvarel are restored alongside chat, or the main UI is.
                    if (transform.parent.GetComponent<FindObj>().Obj != null)
                    {
                        ViewManager.Ins.GetView<UIChatPanel>().SetVisible(true);
                        ViewManager.Ins.GetView<UIFriendMainPanel>().SetVisible(true);
                        ViewManager.Instance.SetBeiTelvarelVisible(true);
                    }
                    else
                    {
                        ViewManager.Ins.GetView<UIChatPanel>().SetVisible(true);
                        ViewManager.Ins.GetView<MainUIPanel>().SetVisible(true);
                    }
                    ViewManager.Ins.GetView<UIChatPanel>().RefreshData();
                    ViewManager.Ins.Destroy<BuZhenJieMianPanel>();
                    break;
                case BuZhenContext.BuZhenType.RobFactory:
                    string exitRobFactoryMsg = Utils.GetString(StringsConst.EXIT_ROB_FACTORY_AS_FAILURE).Replace("\\n", "\n") + "[-]";
                    MessageBoxShort.Show(exitRobFactoryMsg, OnRobFactoryExitConfirm);
                    break;
                default:
                    GameDebug.LogError("--->BuZhenJieMianPanel.OnTitleClickClose.BuZhenType Error!");
                    break;
            }
        }

        /// <summary>
        /// Reports a JJC result with AttackerWin false against the opponent id stored on the fight
        /// button. BattleMgr's UserData must already hold a JJCBattleContext, or the cast throws.
        /// The arena panel opens and this panel is destroyed without waiting for the SBtResult
        /// reply.
        /// </summary>
        void OnJjcConfirm()
        {
            var jjcfs = UIContext.Get<long>(_mFightBtn);
            var einfo = (JJCBattleContext)BattleMgr.Instance.Context.UserData;
            var info = new CBtResult();
            info.RunSkillInfos = new List<RunSkillInfo>();
            info.BattleType = EnumBattleType.BT_JJC;
            info.JjcBattleType = einfo.JjcBattleType;
            info.AttackerWin = false;
            info.OpponentId = jjcfs;
            var msg = new MsgEx.CBtResult();
            msg.SetData(info);
            var cb = new[]
            {
                typeof (MsgEx.SBtResult)
            };
            OnlineMgr.Ins.Send(msg, cb);

            //退出战斗布阵界面需要刷新竞技场界面
            JjcMgr.Instance.RefreshOpps = false;
            ViewManager.GetInstance().ShowView<TelvarelJiChangPanel>();
            ViewManager.GetInstance().Destroy<BuZhenJieMianPanel>();
        }

        /// <summary>
        /// Reports a lost rob battle in the same way, using the RobFactoryBattleContext already
        /// stored as UserData. It leaves the panel open until ReOpenFactoryPanel gets fresh factory
        /// data.
        /// </summary>
        void OnRobFactoryExitConfirm()
        {
            var rId = UIContext.Get<long>(_mFightBtn);
            var einfo = (RobFactoryBattleContext)BattleMgr.Instance.Context.UserData;
            var info = new CBtResult();
            info.RunSkillInfos = new List<RunSkillInfo>();
            info.BattleType = EnumBattleType.BT_FactoryRobBt;
            info.RobFactoryType = einfo.RobFactoryType;
            info.AttackerWin = false;
            info.RobeeId = rId;
            var msg = new MsgEx.CBtResult();
            msg.SetData(info);
            var cb = new[]
            {
                typeof (MsgEx.SBtResult)
            };
            OnlineMgr.Ins.Send(msg, cb);
            StartCoroutine(ReOpenFactoryPanel());
            
        }

	    /// <summary>
	    /// Waits 0.01 seconds, requests a factory sync for this role, and then subscribes to the
	    /// reply. Because onHide stops all coroutines, hiding the panel during the wait cancels the
	    /// request.
	    /// </summary>
	    IEnumerator ReOpenFactoryPanel()
	    {
	        yield return new WaitForSeconds(0.01f);
            var msg = new CFactorySync();
            msg.RoleId = (int)RoleMgr.Instance.RoleId;
            FactoryMgr.Instance.GetFactorySyncInfo(msg);
	        FactoryMgr.Instance.SFactorySyncEvent += OnOpenKuangChangPenal;
	    }

	    /// <summary>
	    /// Unsubscribes first, so it handles one reply only. On success it opens KuangChangPanel
	    /// and destroys this panel; on failure it shows an alert and leaves the panel in place.
	    /// </summary>
	    void OnOpenKuangChangPenal(SFactorySync obj)
	    {
            FactoryMgr.Instance.SFactorySyncEvent -= OnOpenKuangChangPenal;
	        if (obj.IsSuceess)
	        {
	            ViewManager.GetInstance().ShowView<KuangChangPanel>();
	            ViewManager.GetInstance().Destroy<BuZhenJieMianPanel>();
	        }
	        else
	        {
	            AlertBox.Show("获取矿场信息失败");
	        }
	        
	    }

	    void OnHelpClick(GameObject kGo)
        {
            ViewManager.GetInstance().ShowModalView<UIWideTip>(LAYER_ALERT, (int)WIDETIP_TYPE.BUZHEN_JIEMIAN);
        }
        
        /// <summary>
        /// The background click passes -1 to OnBuZhenObjClick, and only when someone has
        /// subscribed.
        /// </summary>
        public void OnBuZhenPanelClick(GameObject kGo)
        {
            if (BattleEvent.OnBuZhenObjClick != null)
            {
                BattleEvent.OnBuZhenObjClick(-1);
            }
        }

        /// <summary>
        /// None, JJC, Friend and Chat return true at once. Chapter, DifficultChapter and ZhanYi
        /// take the cost from the stage on the fight button. RobFactory and ClansBattle match no
        /// case, so their cost stays 0 and is still checked through CheckJunLingCost. On failure,
        /// the not-enough-energy dialog is shown.
        /// </summary>
        bool CheckIsJunLingEnough()
        {
            bool result;
            int engergyCost = 0;

            switch (MBuZhenType)
            {
                case BuZhenContext.BuZhenType.None:
                case BuZhenContext.BuZhenType.JJC:
                case BuZhenContext.BuZhenType.Friend:
                case BuZhenContext.BuZhenType.Chat:
                    return true;

                case BuZhenContext.BuZhenType.Chapter:
                    int stageId = UIContext.Get<int>(_mFightBtn);
                    StageCfg stageInfo = CfgGenericity<StageCfg>.Get(stageId);
                    engergyCost = stageInfo.cost;
                    break;

                case BuZhenContext.BuZhenType.DifficultChapter:
                    int stageId2 = UIContext.Get<int>(_mFightBtn);
                    StageCfg stageInfo2 = CfgGenericity<StageCfg>.Get(stageId2);
                    engergyCost = stageInfo2.cost;
                    break;

                case BuZhenContext.BuZhenType.ZhanYi:
                    int stageId3 = UIContext.Get<int>(_mFightBtn);
                    StageCfg stageInfo3 = CfgGenericity<StageCfg>.Get(stageId3);
                    engergyCost = stageInfo3.cost;
                    break;
            }

            if (!RoleMgr.Instance.CheckJunLingCost(engergyCost))
            {
                result = false;
                View.ShowNotEnoughEnergy(engergyCost);
            }
            else
            {
                result = true;
            }

            return result;
        }

        public void OnBuyJunLingConfirm()
        {
            ViewManager.Ins.ShowView<UIShopBuyCurrency>(-1, UIShopBuyCurrency.CurrencyType.Engergy);
        }

        /// <summary>
        /// Clicks within 2 seconds of the last accepted one are dropped; for example, clicks at
        /// 10.0, 11.5 and 12.1 give accept, drop, accept. The timestamp is updated before the
        /// battle-started check, so a click rejected there still restarts the window. Positions are
        /// saved before the energy check, even if no battle then starts.
        /// </summary>
        public void OnFightClick(GameObject go)
        {
            if (Time.time - _mLastClickTime < 2f)
            {
                GameDebug.Log("repeat click OnFightClick");
                return;
            }
            _mLastClickTime = Time.time;

            if (BattleMgr.Instance.IsBattleStarted())
            {
                //战斗已经开始，不允许重复点击
                return;
            }


            AudioMgr.Instance.PlayClickButton();

            if (IsWarriorsMovedOrZhanFaChanged())
            {
                RequestSaveTroopsPosition();
            }
            
            if (CheckIsJunLingEnough())
            {
                StartWar();
            }
        }

        public bool IsWarriorsMovedOrZhanFaChanged()
        {
            return _isChange;
        }
        
        public void SetFlagChange()
        {
            _isChange = true;
        }

        /// <summary>
        /// Asks for confirmation when opponent power is more than twice the player's: 21000 against
        /// 10000 gives 2.1 and warns, while 20000 against 10000 gives exactly 2.0 and starts. The
        /// division is in float, so a player power of 0 with a positive opponent gives Infinity and
        /// warns.
        /// </summary>
        void CheckBeginWar(Action actionStarWar)
        {
            if ((_mOppZhanLi / (float)(RoleMgr.Instance.GetZhanli())) > 2.0f)
            {
                string warning = string.Format("敌军军力强势，切勿以卵击石, \n是否强行开战?", new object[0]).Replace("\\n", "\n");
                MessageBoxShort.Show(warning,
                    () =>
                    {
                        actionStarWar();
                    });
            }
            else
            {
                actionStarWar();
            }
        }

        /// <summary>
        /// Only Chapter and ZhanYi go through the strength warning; the other types start directly,
        /// and None does nothing.
        /// </summary>
        void StartWar()
        {
            switch (MBuZhenType)
            {
                case BuZhenContext.BuZhenType.None:
                    break;
                case BuZhenContext.BuZhenType.Chapter:
                    CheckBeginWar(StartChapterBattle);
                    break;
                case BuZhenContext.BuZhenType.JJC:
                    StartJjcBattle();
                    break;
                case BuZhenContext.BuZhenType.Friend:
                    StartFriendBattle();
                    break;
                case BuZhenContext.BuZhenType.DifficultChapter:
                    StartDifficultChapterBattle();
                    break;

                case BuZhenContext.BuZhenType.ZhanYi:
                    CheckBeginWar(StartZhanYiBattle);
                    break;

                case BuZhenContext.BuZhenType.Chat:
                    StartChatBattle();
                    break;
                //抢矿
                case BuZhenContext.BuZhenType.RobFactory:
                    StartRobFactoryBattle();
                    break;
                case BuZhenContext.BuZhenType.ClansBattle:
                    StartClansBattle();
                    break;

                default:
                    GameDebug.LogError("--->BuZhenJieMianPanel.OnFightClick.BuZhenType ERROR! BuZhenType: " + MBuZhenType);
                    break;
            }
        }

        /// <summary>
        /// The save ID is the selected war index plus one, and IndexCur comes from the context on
        /// the template item. Each formation hero is stored under its CfgId together with its
        /// in-war blood progress.
        /// </summary>
        void SetZhanYiData(MsgTBattleStageSave save)
        {
            var cont = _mWarriorItem.GetComponent<UIContext>().context as BuZhenContext;
            save.ID = Singleton<DungeonMgr>.Instance.CurSelWarIndex + 1;
            save.IndexCur = cont.stageIndex;

            //载入参战武将数据
            var heros = HeroMgr.Instance.GetFormationHeroIds();
            foreach (var heroId in heros)
            {
                MsgTBattleHeroSnapshoot heroDetail = new MsgTBattleHeroSnapshoot();
                var heroInfo = HeroMgr.Instance.GetHero(heroId);
                heroDetail.HeroID = heroInfo.CfgId;
                heroDetail.Blood = HeroMgr.GetHeroInWarBloodProgress(heroInfo.CfgId);
                
                save.heros.Add(heroDetail.HeroID, heroDetail);
            }
        }

        /// <summary>
        /// The panel is hidden rather than destroyed, so onHide drops the camera and the formation
        /// remains registered for return.
        /// </summary>
        public void OnBuduiClick(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            var parment = new ShangZhenPanel.InParam() { fromWhich = FromWhichPanel.BuZhenJieMianPanel };
            ViewManager.GetInstance().ShowView<ShangZhenPanel>(-1, parment);
            ViewManager.GetInstance().HideView<BuZhenJieMianPanel>();
        }

        /// <summary>
        /// Deactivates this gameObject directly so the upgrade prompt does not reopen the formation
        /// behind it, then re-enables the fight button through the registered view.
        /// </summary>
        public void OnUpgradeWuJiangLevelOrNumConfirm()
        {
            var parment = new ShangZhenPanel.InParam() { fromWhich = FromWhichPanel.BuZhenJieMianPanel };
            ViewManager.GetInstance().ShowView<ShangZhenPanel>(-1, parment);
            
            //避免弹窗后面再弹跳转布阵的窗口
            gameObject.SetActive(false);
            ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SetFightBtnEnable(true);

        }

        public void OnUpgradeWuJiangLevelOrNumCancel()
        {
            //避免取消升级按钮还是无效的问题
            ViewManager.GetInstance().GetView<BuZhenJieMianPanel>().SetFightBtnEnable(true);
        }

        /// <summary>
        /// Sends a friend request for the current FriendAmry's role, then runs the upgrade
        /// coroutine with (true, true); the cancel path runs it with (false, true).
        /// </summary>
        public void SendRequstFriendConfirm()
        {
            FriendMgr.Instance.AddFriend(BattleMgr.Instance.FriendAmry.RoleId);//增加好友请求
            Utils.StartConroutine(ChapterMgr.Instance.HandleWuJiangLevelOrNumUpgradeConroutine(true, true));
        }

        public void SendRequstFriendCancel()
        {
            Utils.StartConroutine(ChapterMgr.Instance.HandleWuJiangLevelOrNumUpgradeConroutine(false, true));
        }

        /// <summary>
        /// Disables only the collider, so the button stays visible but stops taking clicks.
        /// </summary>
        public void SetFightBtnEnable(bool enable)
        {
            _mFightBtn.GetComponent<BoxCollider>().enabled = enable;
        }

        /// <summary>
        /// Records the chapter, battle type, stage context and monster id before choosing a path.
        /// While YuanJun is closed, it sends with no backup and IsAuto false. With auto backup off,
        /// it hands the unsent request to YuanJunJieMianPanel and clears the click throttle.
        /// Otherwise it sends with IsAuto true.
        /// </summary>
        private void StartChapterBattle()
        {
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();

            int stageId = UIContext.Get<int>(_mFightBtn);
            StageCfg cfg = CfgGenericity<StageCfg>.Get(stageId);
            ChapterMgr.Instance.CurFightChapter = cfg.chapterId;
            info.StageBt = new StageBt();
            info.StageBt.StageId = stageId;
            BattleMgr.Instance.Context.Type = BattleContext.BattleType.Chapter;
            var einfo = new ChapterBattleContext();
            einfo.StageId = stageId;
            BattleMgr.Instance.Context.UserData = einfo;
            BattleMgr.Instance.BattleId = cfg.monsterId;
            if (GuideEvent.Instance.IsYuanJunNotOpen())
            {
                BattleMgr.Instance.FriendAmry = null;
                info.StageBt.BackUpId = 0;
                info.StageBt.IsAuto = false;
                var cb = new[]
                {
                    typeof (MsgEx.SBtStart)
                };
                OnlineMgr.Ins.Send(msg, cb);
            }
            else if (!BackUpMgr.Instance.IsAutoAddBackUp)
            {
                ViewManager.GetInstance().ShowModalView<YuanJunJieMianPanel>(102, info);
                _mLastClickTime = -1000;
            }
            else
            {
                BattleMgr.Instance.FriendAmry = null;
                info.StageBt.BackUpId = 0;
                info.StageBt.IsAuto = true;
                var cb = new[]
                {
                    typeof (MsgEx.SBtStart)
                };
                OnlineMgr.Ins.Send(msg, cb);
            }
        }

        /// <summary>
        /// Reads the JJC battle type from UserData prepared before this panel opened, and the
        /// opponent id from the fight button.
        /// </summary>
        private void StartJjcBattle()
        {
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();
            JJCBattleContext einfo = (JJCBattleContext)BattleMgr.Instance.Context.UserData;
            info.JjcBt = new JjcBt();
            info.JjcBt.OpponentId = UIContext.Get<long>(_mFightBtn);
            info.JjcBt.Type = einfo.JjcBattleType;
            var cb = new[]
            {
                typeof (MsgEx.SBtStart)
            };
            OnlineMgr.Ins.Send(msg, cb);
        }

        /// <summary>
        /// Destroys the friend panel before sending. Chat battles send the same FriendBt payload
        /// but leave the chat panel in place.
        /// </summary>
        private void StartFriendBattle()
        {
            ViewManager.GetInstance().Destroy<UIFriendMainPanel>();
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();
            info.FriendBt = new FriendBt();
            info.FriendBt.FriendId = UIContext.Get<long>(_mFightBtn);
            var cb = new[]
            {
                typeof (MsgEx.SBtStart)
            };
            OnlineMgr.Ins.Send(msg, cb);
        }

        private void StartChatBattle()
        {
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();
            info.FriendBt = new FriendBt();
            info.FriendBt.FriendId = UIContext.Get<long>(_mFightBtn);
            var cb = new[]
            {
                typeof (MsgEx.SBtStart)
            };
            OnlineMgr.Ins.Send(msg, cb);
        }

        /// <summary>
        /// Follows the same three backup paths as the chapter battle but fills DifficultStage, and
        /// it does not set CurFightChapter.
        /// </summary>
        private void StartDifficultChapterBattle()
        {
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();

            int stageId = UIContext.Get<int>(_mFightBtn);
            StageCfg cfg = CfgGenericity<StageCfg>.Get(stageId);
            info.DifficultStage = new DifficultStage();
            info.DifficultStage.StageId = stageId;
            BattleMgr.Instance.Context.Type = BattleContext.BattleType.DifficultChapter;
            var einfo = new ChapterBattleContext();
            einfo.StageId = stageId;
            BattleMgr.Instance.Context.UserData = einfo;
            BattleMgr.Instance.BattleId = cfg.monsterId;
            if (GuideEvent.Instance.IsYuanJunNotOpen())
            {
                BattleMgr.Instance.FriendAmry = null;
                info.DifficultStage.BackUpId = 0;
                info.DifficultStage.IsAuto = false;
                var cb = new[]
                {
                    typeof (MsgEx.SBtStart)
                };
                OnlineMgr.Ins.Send(msg, cb);
            }
            else if (!BackUpMgr.Instance.IsAutoAddBackUp)
            {
                ViewManager.GetInstance().ShowModalView<YuanJunJieMianPanel>(102, info);
                _mLastClickTime = -1000;
            }
            else
            {
                BattleMgr.Instance.FriendAmry = null;
                info.DifficultStage.BackUpId = 0;
                info.DifficultStage.IsAuto = true;
                var cb = new[]
                {
                    typeof (MsgEx.SBtStart)
                };
                OnlineMgr.Ins.Send(msg, cb);
            }
        }

        /// <summary>
        /// ZhanYi never uses backup. The same stage-save object is both sent in the request and
        /// stored in the battle context.
        /// </summary>
        private void StartZhanYiBattle()
        {

            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();
            int stageId = UIContext.Get<int>(_mFightBtn);
            info.ZhanYi = new ZhanYi();
            info.ZhanYi.SelStage = new CDungeonSelStage();
            info.ZhanYi.SelStage.StageInfo = new MsgTBattleStageSave();
            SetZhanYiData(info.ZhanYi.SelStage.StageInfo);
            BattleMgr.Instance.Context.Type = BattleContext.BattleType.ZhanYi;
            var einfo = new ChapterBattleContext();
            einfo.BattleStageSave = info.ZhanYi.SelStage.StageInfo;
            einfo.StageId = stageId;
            BattleMgr.Instance.Context.UserData = einfo;
            BattleMgr.Instance.BattleId = CfgGenericity<StageCfg>.Get(stageId).monsterId;
            BattleMgr.Instance.FriendAmry = null;
            info.ZhanYi.BackUpId = 0;
            info.ZhanYi.IsAutoBackUp = false;
            var cb = new[]
            {
                typeof (MsgEx.SBtStart)
            };
            OnlineMgr.Ins.Send(msg, cb);
        }

        /// <summary>
        /// For this type, UserData holds the target id itself as a boxed long rather than a context
        /// object.
        /// </summary>
        private void StartClansBattle()
        {
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();
            long id = UIContext.Get<long>(_mFightBtn);
            info.CBBt = new MsgCBtStartCB();
            info.CBBt.IDTarget = id;
            BattleMgr.Instance.Context.Type = BattleContext.BattleType.ClansBattle;
            BattleMgr.Instance.Context.UserData = id;
            var cb = new[]
                {
                    typeof (MsgEx.SBtStart)
                };
            OnlineMgr.Ins.Send(msg, cb);
        }

        private void StartRobFactoryBattle()
        {
            MsgEx.CBtStart msg = new MsgEx.CBtStart();
            CBtStart info = (CBtStart)msg.GetData();
            var einfo = (RobFactoryBattleContext)BattleMgr.Instance.Context.UserData;
            info.RobFactory = new FactoryRobBt();
            info.RobFactory.RobeeId = UIContext.Get<long>(_mFightBtn);
            info.RobFactory.RobFactoryType = einfo.RobFactoryType;
            var cb = new[]
            {
                typeof (MsgEx.SBtStart)
            };
            OnlineMgr.Ins.Send(msg, cb);
        }


        void LateUpdate()
        {
        }

        /// <summary>
        /// Runs only after InitArmys has finished. It sorts the items with BuZhenModelDepthCompare
        /// and then hands out descending depths in array order.
        /// </summary>
        public void SortModelsDepth()
        {
            if (_initArmysFinished && _mUiWarriors != null)
            {
                Array.Sort(_mUiWarriors, new BuZhenModelDepthCompare());

                for (var i = 0; i < _mUiWarriors.Count(); i++)
                {
                    var info = _mUiWarriors[i];
                    info.SortShowDepth(DepthBase - i * DepthInterval);
                }
            }
        }
    }
}
