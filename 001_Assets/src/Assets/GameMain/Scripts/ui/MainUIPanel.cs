/*
 * Runs the main-city screen: Awake builds a map from scene building names to click handlers, wires
 * the UI buttons and the manager and role events, and every show refreshes player info and badges
 * and binds the 3D building colliders found in the scene. Update turns a short left click that
 * misses the UI layer into a scene raycast, and a hit on a known collider starts a coroutine that
 * plays the click effect and runs that building's handler chain. Each building handler first
 * applies a level gate read from config and sets _canShowView false when it refuses, so the
 * coroutine leaves the main panel visible; otherwise it opens its panel a frame later or once a
 * server reply arrives. Incoming chat pushes floating bubbles into a capped list, and a one-second
 * repeating timer counts down an online-reward label. onDestroy stops the timer and removes what
 * AddDelegate attached.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Activities;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Card;
using Assets.Scripts.Chapter;
using Assets.Scripts.Chat;
using Assets.Scripts.Public;
using Assets.Scripts.Factory;
using Assets.Scripts.Friend;
using Assets.Scripts.Guide;
using Assets.Scripts.JJC;
using Assets.Scripts.JiYiSuo;
using Assets.Scripts.League;
using Assets.Scripts.Mail;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.Setting;
using Assets.Scripts.Audio;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts;
using Assets.Scripts.Avatar;
using Assets.Scripts.KuangChang;
using Assets.Scripts.UI;
using UnityEngine;

public class MainUIPanel : View
{
    /// <summary>
    /// Signature shared by every building click handler; InitBuildingInfos combines two of these
    /// into one multicast delegate per building.
    /// </summary>
    public delegate void OnClickBuilding(GameObject go);

    /// <summary>
    /// Indexes mArrayDataForRedDot, one slot per reason the friend button may show its dot; Num
    /// equals 2, the array's length.
    /// </summary>
    private enum RedDotReason
    {
        Merriage = 0, //婚礼
        Friend, //好友
        Num,
    };

    /// <summary>
    /// Bubble cap: once adding a bubble leaves more than two children under the bubble parent, the
    /// child at index 1 is destroyed at once.
    /// </summary>
    private const int MaxChatConentShowCount = 2;
    /// <summary>
    /// Label width in pixels past which a bubble stops growing sideways and wraps at 800 wide
    /// instead.
    /// </summary>
    private const float MaxWidthPerLine = 800;
    /// <summary>
    /// Height of one text line, used to shift older bubbles; a label 40 high wraps to
    /// Mathf.CeilToInt(40/18) = 3 lines, a shift of 54.
    /// </summary>
    private const float ChatContnetHeightPerLine = 18f;
    /// <summary>
    /// Extra spacing per wrapped line; at 0 it adds nothing to the shift.
    /// </summary>
    private const float ChatContentShiftGap = 0;

    private GameObject _mAvatarFrame;
    private GameObject _mAvatarIcon;
    private GameObject _mVipLevel;
    private GameObject _mPlayerLevel;
    private GameObject _mPlayerProgressBar;
    private GameObject _mModelObj;
    private GameObject _mActivityObj;
    private GameObject _mFriendObj;
    private GameObject _mFriendTiShi;
    private GameObject _mChatObj;
    private GameObject _mChatContentRoot;
    private GameObject _mChatContentParent;
    private GameObject _mChatTiShiObj;
    private GameObject _mChatTiShiLabel;
    private GameObject _mChatContent;

    /// <summary>
    /// Fade tween and play trigger on the bubble root, both restarted for each new bubble so the
    /// bubbles show fully again before fading.
    /// </summary>
    private TweenAlpha _mChatContentRoot_TA;
    private UIPlayTween _mChatContentRoot_PT;

    private GameObject _mChongZhiBtn;
    private GameObject _mShangChengBtn;
    private GameObject _mShouChongBtn;
    private GameObject _mZaiXianBtn;
    private GameObject _mZaiXianShiJian;

    /// <summary>
    /// Id of the repeating countdown call; -1 means none is running, which StartRefreshTimer
    /// requires before it starts one.
    /// </summary>
    private int _mRefreshTimerId;
    /// <summary>
    /// Seconds left on the online countdown, lowered by one on each timer tick.
    /// </summary>
    private int _mRefreshStartTime;
    private GameObject _mChongZhiTiShi;
    private GameObject _mHuoDongTiShi;
    private GameObject _mShangChengTiShi;

    /// <summary>
    /// Building key to handler chain; each key must match a child name under ObjColliders and, for
    /// all keys except zhucheng_kj, under UIpaizi and dianji_zc as well, because GetBuildings finds
    /// objects by these keys.
    /// </summary>
    private Dictionary<string, OnClickBuilding> _buildingBaseInfos;
    public Dictionary<string, OnClickBuilding> BuildingBaseInfos { get { return _buildingBaseInfos; } }
    /// <summary>
    /// Screen position at the last left press, compared against the release position to tell a
    /// click from a drag.
    /// </summary>
    private Vector3 _mMouseDownPosition = Vector3.zero;
    public Rect ClampRect = new Rect(-620f, -300f, 690f, 600f);
    /// <summary>
    /// Cleared by a building handler that refuses to open, such as a failed level gate; the click
    /// coroutine reads it to decide whether to hide the main panel, and it is set back to true
    /// afterwards.
    /// </summary>
    private bool _canShowView = true;
    private MainUI _mMainUI;
    /// <summary>
    /// Whether the last press hit the UI layer; captured on press and checked on release so a click
    /// that started on UI never reaches the scene.
    /// </summary>
    private bool _isUiProcess = false;
    /// <summary>
    /// Cached ObjColliders transform; GetBuildings rebuilds _buildingInfos only when the scene's
    /// collider root differs from this one.
    /// </summary>
    private Transform _colliderRoot;
    /// <summary>
    /// Filled by GetBuildings under the name of each building's sign object, which in every case
    /// equals the building key, so Update can look entries up by the hit collider's name.
    /// </summary>
    private readonly Dictionary<string, buildingInfo> _buildingInfos = new Dictionary<string, buildingInfo>();
    /// <summary>
    /// Local position where each new chat bubble appears inside the bubble parent.
    /// </summary>
    private readonly Vector3 _mInitLocalPos = new Vector3(-378f, 0f, 0f);
    private Dictionary<string, GameObject> _mRedFlagObjsDic = new Dictionary<string, GameObject>();
    private static bool _mOpenActivities = false;

    public void SetActivitiyAnimation()
    {
        bool isChange = false;
        if (!Singleton<ActivitiesMgr>.Instance.IsDailyLoginRewardPicked || Singleton<ActivitiesMgr>.Instance.SvDaysLoginRewardCanPickList.Count > 0) isChange = true;
    }

    public MainUIPanel() 
    {
    }

    /// <summary>
    /// Order matters here: _mMainUI must be initialized before FindObjs reads its fields, and
    /// FindObjs must run before AddDelegate because the listeners attach to the objects it stores.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        InitBuildingInfos();
        _mMainUI = new MainUI();
        _mMainUI.Init(gameObject);
        Singleton<AudioMgr>.Instance.PlayMainMusic();
        AddComponentIfNotExist<UITitlePanel>(gameObject).SetMenuVisible(true);
        ViewManager.GetInstance().addView(this);
        _mMouseDownPosition = Vector3.zero;
        // Also hides the template bubble, the optional buttons and every badge, so they start
        // hidden until data turns them on.
        FindObjs();
        AddDelegate();
        if (Main.Ins.IsOpenGuide)
        {
            GetGuideTargetTransDic();
        }
        // Marks no countdown as running, so a later StartRefreshTimer call can start one.
        _mRefreshTimerId = -1;
		_mMainUI.DebugRoot.SetActive(false);
    }

    /// <summary>
    /// Each entry runs the building's own handler first and then OnClickBuildFinish, because the
    /// shared delegate is appended after it.
    /// </summary>
    private void InitBuildingInfos()
    {
        var a = new OnClickBuilding(OnClickBuildFinish);

        _buildingBaseInfos = new Dictionary<string, OnClickBuilding>
            {
                {"zhucheng_kj", OnClick_kj + a},
                {"zhucheng_xkzy", OnClick_xkzy + a},
                {"zhucheng_jjc", OnClick_jjc + a},
                {"zhucheng_cz", OnClick_cz + a},
                {"zhucheng_zy", OnClick_zy + a},
                {"zhucheng_sd", OnClick_jxsd + a},
                {"zhucheng_kc", OnClick_KuangChang + a},
                {"zhucheng_xjlm", OnClick_UILeague + a},
            };
    }

    /// <summary>
    /// Broadcasts a ClickMainBuilding event keyed by the clicked object's name; as the second part
    /// of each multicast chain it runs even when the building's own handler returned early on a
    /// failed level gate.
    /// </summary>
    private void OnClickBuildFinish(GameObject go)
    {
        if (go == null)
        {
            GameDebug.LogError("Can't Get Building GameObject");
            return;
        }
        GameDebug.Log(Utils.GetColorLog("Dispatch Event, Building Name:" + go.name, Color.yellow));
        Singleton<EventCenter>.Instance.DispatchEvent(EventCenter.GetEventCode(eCodeType.ClickMainBuilding, go.name), go);
    }

    /// <summary>
    /// Copies widget references out of the MainUI layout; the avatar collider is added right after
    /// the icon reference is set because it reads the icon's sprite size.
    /// </summary>
    private void FindObjs()
    {
        _mAvatarFrame = _mMainUI.PlayerIcon; 
        _mAvatarIcon = _mMainUI.HeadIcon; 
        AddBoxColliderToAvatarIcon();
        _mVipLevel = _mMainUI.txt_VIP; 
        _mPlayerLevel = _mMainUI.txt_DengJi; 
        _mPlayerProgressBar = _mMainUI.pgsb_ProgressBar;

        _mActivityObj = _mMainUI.btn_HuoDong; 
        SetActivitiyAnimation();

        _mFriendObj = _mMainUI.btn_Friends; 
        _mFriendTiShi = _mMainUI.FriendTiShiDian;
        _mChatObj = _mMainUI.btn_Chat; 
        _mChatTiShiObj = _mMainUI.TiShiShuLiang; 
        _mChatTiShiLabel = _mMainUI.txt_ShuLiang;
        _mChatContentRoot = _mMainUI.XiTongTiShiLow;
        // Both components are read from the bubble root and used by ShowChatData to replay the
        // fade on every new message.
        _mChatContentRoot_TA = _mChatContentRoot.GetComponent<TweenAlpha>(); 
        _mChatContentRoot_PT = _mChatContentRoot.GetComponent<UIPlayTween>();
        _mChatContentParent = _mMainUI.XiTongTiShiRoot; 
        _mChatContent = _mMainUI.XiTongTiShi; 
        // The bubble object is kept hidden as a template; ShowChatData clones it and activates
        // each clone.
        _mChatContent.SetActive(false);

        _mChongZhiBtn = _mMainUI.btn_ChongZhi; 
        _mShangChengBtn = _mMainUI.btn_ShangCheng; 
        _mZaiXianBtn = _mMainUI.btn_ZX; _mShouChongBtn = _mMainUI.btn_SC; 
        _mZaiXianShiJian = _mMainUI.txt_Time;
        _mZaiXianBtn.SetActive(false); 
        _mShouChongBtn.SetActive(false); 
        _mZaiXianShiJian.SetActive(false);

        _mChongZhiTiShi = _mMainUI.CZTiShiDian; 
        _mHuoDongTiShi = _mMainUI.HDTiShiDian; 
        _mShangChengTiShi = _mMainUI.SCTiShiDian;
        HideTiShiDian();
    }

    /// <summary>
    /// Sizes a box collider to the sprite so the whole avatar icon takes clicks; a 96 by 96 sprite
    /// gets a 96 by 96 by 0 box, centered 0.05 deep along z.
    /// </summary>
    private void AddBoxColliderToAvatarIcon()
    {
        UISprite sp = _mAvatarIcon.GetComponent<UISprite>();
        BoxCollider bc = AddComponentIfNotExist<BoxCollider>(_mAvatarIcon);
        bc.size = new Vector3(sp.width, sp.height, 0);
        bc.center = new Vector3(0, 0, 0.05f);
    }

    /// <summary>
    /// Hides the friend, top-up, activity and shop badges; friend and chat badges come back on in
    /// onShow if their data calls for it.
    /// </summary>
    private void HideTiShiDian()
    {
        _mFriendTiShi.SetActive(false);
        _mChongZhiTiShi.SetActive(false);
        _mHuoDongTiShi.SetActive(false);
        _mShangChengTiShi.SetActive(false);
    }

    //获取引导对应的目标位置的Transform信息
    private static readonly Dictionary<int, Transform> _mGuideTargetTranDic = new Dictionary<int, Transform>();
    /// <summary>
    /// Clears the static guide-target map, which is shared across instances, so entries from an
    /// earlier panel instance are dropped.
    /// </summary>
    private void GetGuideTargetTransDic()
    {
        _mGuideTargetTranDic.Clear();
    }

    /// <summary>
    /// Looks up the transform for a guide item id; an id with no entry, or one mapped to null, logs
    /// an error and returns null.
    /// </summary>
    public static Transform GetGuideTargetTrans(int itemCfgId)
    {
        Transform tran;
        _mGuideTargetTranDic.TryGetValue(itemCfgId, out tran);
        if (tran != null)
        {
            return tran;
        }
        Debug.LogError("错误:找不对该引导项对应的目标位置");
        return null;
    }

    /// <summary>
    /// The activity button's listener is assigned with = and so replaces any earlier one, while the
    /// rest are added with +=; every subscription here has a matching removal in RemoveDelegate.
    /// </summary>
    private void AddDelegate()
    {
        UIEventListener.Get(_mActivityObj).onClick = OnClickActivity;
        UIEventListener.Get(_mFriendObj).onClick += OnClick_Friend;
        UIEventListener.Get(_mChatObj).onClick += OnClick_Chat;
        UIEventListener.Get(_mChatContentRoot).onClick += OnChatClick;
        UIEventListener.Get(_mAvatarIcon).onClick += OnHeroIconClick;
        UIEventListener.Get(_mChongZhiBtn).onClick += OnClickChongZhi;
        UIEventListener.Get(_mShangChengBtn).onClick += OnClick_sd;
        UIEventListener.Get(_mShouChongBtn).onClick += OnClickShouChong;
        UIEventListener.Get(_mZaiXianBtn).onClick += OnClickZaiXian;
        Singleton<ChatMgr>.Instance.OnSChatData += OnSChatDataEvent;
        Singleton<ChatMgr>.Instance.OnSAddFriend += OnAddFriend;
        Singleton<ChatMgr>.Instance.OnSNewFriend += OnNewFriend;
        Singleton<GuideEvent>.Instance.GuideItemFinished += OnGuideItemFinished;
        Singleton<FriendMgr>.Instance.SFriendAskEvent += FriendAskChange;
        Singleton<FriendMgr>.Instance.SAgreeFriendEvent += AgreeOrDeclineFriendAsk;
        Singleton<AvatarMgr>.Instance.SChangeNameEvent += OnChangeName;
        Singleton<AvatarMgr>.Instance.SChangeAvatarEvent += OnChangeAvatar;
        RoleEvent.ExpChanged += OnExpChanged;
        RoleEvent.LevelChanged += OnLevelChanged;
        RoleEvent.VipChanged += OnVipChanged;
        Singleton<MailMgr>.Instance.OnSReadMail += SReadMailResult;  //监听阅读邮件回复
        Singleton<MailMgr>.Instance.OnSDelMail += SDelMailResult;   //监听删除邮件回复
        Singleton<MailMgr>.Instance.OnSNewMail += SNewMailResult;  ////监听服务器新邮件提示回复
        Singleton<MarriageMgr>.Instance.ActionNotifyRedDotTipChange += OnMarriageDataChange;    //婚姻模块里面的红点提示变化
    }

    protected override void Start()
    {
    }

    /// <summary>
    /// Binds the building colliders, signs and click effects from the loaded scene; every
    /// GameObject.Find result is dereferenced straight away, so a missing path throws.
    /// </summary>
    private void GetBuildings()
    {
        if ((GameObject.Find("scenes/scene/ObjColliders").gameObject.transform == _colliderRoot)) return;
        _buildingInfos.Clear();
        _colliderRoot = GameObject.Find("scenes/scene/ObjColliders").gameObject.transform;
        Transform paiziRoot = GameObject.Find("scenes/scene/UIpaizi").gameObject.transform;
        Transform scenesTran = GameObject.Find("scenes/scene").gameObject.transform;
        Transform clickEffectRoot = scenesTran.Find("dianji_zc").gameObject.transform;
        // The effect root is switched on so each child effect can then be toggled on its own;
        // every child is switched off at once further down.
        clickEffectRoot.gameObject.SetActive(true);
        foreach (var pair in _buildingBaseInfos)
        {
            // buildingInfo is a struct, so its fields are all set on this local before a copy is
            // stored in the dictionary.
            buildingInfo buildingInfo;
            buildingInfo.OnClick = pair.Value;
            GameObject buildingObj = _colliderRoot.FindChild(pair.Key).gameObject;
            buildingInfo.Collider = buildingObj;
            // The science building's sign sits under scenes/effects and its click effect under a
            // nested zhucheng/keji path, unlike the others, whose children share the building key
            // under fixed roots.
            if (pair.Key.Equals("zhucheng_kj"))
            {
                buildingObj = GameObject.Find("scenes/effects/zhucheng_kj").gameObject;
                buildingInfo.Paizi = buildingObj;
                Transform tmpScenesTran = GameObject.Find("scenes/scene").transform;
                GameObject clickEffectObj = PublicFunExt.FindChildGameObject(tmpScenesTran, "zhucheng/keji/zhucheng_kj");
                buildingInfo.ClickEffect = clickEffectObj;
            }
            else
            {
                buildingObj = paiziRoot.FindChild(pair.Key).gameObject;
                buildingInfo.Paizi = buildingObj;
                GameObject clickEffectObj = clickEffectRoot.FindChild(pair.Key).gameObject;
                buildingInfo.ClickEffect = clickEffectObj;

            }
            buildingInfo.ClickEffect.SetActive(false);
            // buildingObj now holds the sign object, whose name equals pair.Key, so the entry is
            // stored under the building key.
            _buildingInfos[buildingObj.name] = buildingInfo;
        }
    }

    protected override void onInit()
    {
        
    }

    /// <summary>
    /// Stops the countdown and detaches every listener so the singletons and role events keep no
    /// references to a destroyed panel.
    /// </summary>
    protected override void onDestroy()
    {
        Singleton<AudioMgr>.Instance.StopMainMusic();
        StopRefreshTimer();
        RemoveDelegate();
    }

    /// <summary>
    /// Scene clicks count only while the main panel is shown and none of the listed mail, chat or
    /// login-reward panels is open over it.
    /// </summary>
    private bool IsEnableClickScene()
    {
        if (ViewManager.Ins.IsShow<MainUIPanel>() &&
            !ViewManager.Ins.IsShow<MailPanel>() &&
            !ViewManager.Ins.IsShow<MailContentPanel>() &&
            !ViewManager.Ins.IsShow<UIChatPanel>() &&
            !ViewManager.Ins.IsShow<SevenDaysLoginUIPanel>() &&
            !ViewManager.Ins.IsShow<DailyLoginRewardUIPanel>())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Press records the position and whether it hit UI; release counts as a scene click only when
    /// the pointer moved 10 pixels or less, e.g. a move of (6,8) gives 36+64 = 100 and passes,
    /// while (8,7) gives 113 and is dropped.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _mMouseDownPosition = Input.mousePosition;
            _isUiProcess = IsUiProcess();
        }
        if (Input.GetMouseButtonUp(0) && IsEnableClickScene())
        {
            Vector3 sub = _mMouseDownPosition - Input.mousePosition;
            if (sub.sqrMagnitude > 100) return;
            if (_isUiProcess == true)
            {
                return;
            }
            // The ray uses the main camera on every layer; only the nearest hit counts, and it
            // must be a registered building collider.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                GameObject go = hit.collider.gameObject;
                GameDebug.Log(Utils.GetColorLog("MainUiPanel----Model---- > click. " + go.name, Color.cyan));
                if (_buildingInfos.ContainsKey(go.name))
                {
                    var buildingInfo = _buildingInfos[go.name];
                    // The click is handled over several frames by CoroutineClickEffect rather than
                    // right here.
                    StartCoroutine(CoroutineClickEffect(buildingInfo));
                }
            }
        }
    }

    /// <summary>
    /// Casts from the UI camera against the TITAN_UI layer alone (mask 1 shifted by that layer's
    /// index) out to a distance of 1,000,000, so any UI widget under the pointer counts.
    /// </summary>
    private static bool IsUiProcess()
    {
        Camera uiCam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        Ray ray = uiCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit uiHit;
        LayerMask uiLayer = 1 << LayerMask.NameToLayer("TITAN_UI");
        if (Physics.Raycast(ray, out uiHit, 1000000, uiLayer.value))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the click effect, waits one frame, runs the handler chain, waits another. If the
    /// handler did not refuse, the science building waits a frame and the drunkery and mine
    /// buildings exit with the effect still on, since their reply handlers call HideMainUIPanel
    /// later; every other building hides the main panel. If the handler refused, the effect is
    /// switched off and the flag is reset for the next click.
    /// </summary>
    private IEnumerator CoroutineClickEffect(buildingInfo buildingInfo)
    {
        buildingInfo.ClickEffect.SetActive(true);
        // Yielding a plain value such as true makes Unity resume the coroutine on the next frame.
        yield return true;
        buildingInfo.OnClick(buildingInfo.Collider.gameObject);
        yield return true;

        //由于点击了建筑造成当前界面被隐藏
        //这个时候调用隐藏点击特效，特效对象没有被隐藏，会导致特效一直停留不隐藏
        if (_canShowView)
        {
            if (buildingInfo.Collider.name.Equals("zhucheng_kj")) yield return true;
            else if (buildingInfo.Collider.name.Equals("zhucheng_xkzy")) yield break;
            else if (buildingInfo.Collider.name.Equals("zhucheng_kc")) yield break;
            else HideMainUIPanel(buildingInfo);
        }

        // Reached after HideMainUIPanel, after the science-building wait, and after a refused
        // click; in each case the effect is switched off and the flag reset.
        buildingInfo.ClickEffect.SetActive(false);
        _canShowView = true;
    }

    private void OnClick_Feedback()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();      
        Singleton<AndroidSDKInterface>.Instance.StartFeedbackAgent();
    }

    /// <summary>
    /// Plays the click sound and closes the activities panel.
    /// </summary>
    private void OnClick_ShowPortion()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        CloseActivitiesBtn();
    }

    private void OnClick_ShowAll()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        CloseActivitiesBtn();
    }

    //活动
    private void OnClickActivity(GameObject go)
    {
        AlertBox.Show("暂不开放充值，敬请期待", 0x36, 0x36, 0x36, 0xff);
    }

    /// <summary>
    /// Destroys the activities panel; most handlers call this before opening their own panel so the
    /// two do not overlap.
    /// </summary>
    public static void CloseActivitiesBtn()
    {
        ViewManager.Ins.Destroy<ActivitiesUiPanel>();
    }

    /// <summary>
    /// Switches the click effect off and resets the flag; the zhucheng_sd building keeps the main
    /// panel visible, every other building hides it through the view manager.
    /// </summary>
    private void HideMainUIPanel(buildingInfo Info)
    {
        Info.ClickEffect.SetActive(false);
        _canShowView = true;
        if (Info.Collider.name.Equals("zhucheng_sd"))
        {
            return;
        }
        ViewManager.GetInstance().HideView<MainUIPanel>();
    }

    //设置
    private void OnClick_Setting(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowSettingConroutine());
    }

    private IEnumerator ShowSettingConroutine()
    {
        yield return true;
        ViewManager.Ins.ShowModalView<SettingPanel>(LAYER_ALERT);
        yield return true;
    }

    //右下角邮件按钮唤醒信邮界面
    private void OnClick_Mail(GameObject go)
    {
        if (Singleton<GuideEvent>.Instance.IsMailOpen())
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            CloseActivitiesBtn();
            Utils.StartConroutine(ShowYouJianConroutine());
        }
        else
        {
            ShowGuideTips();
        }
    }

    private IEnumerator ShowYouJianConroutine()
    {
        yield return true;
        ViewManager.Ins.ShowView<MailPanel>();
        yield return true;
    }

    //右下角好友按钮唤醒好友窗口
    private void OnClick_Friend(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowHaoYouConroutine());
    }

    //军需商店
    private void OnClick_jxsd(GameObject go)
    {
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80006)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放军需商店", true);
                _canShowView = false;
                return;
            }
        }
        // Opens the military shop on the waiting layer and passes the main panel as where the shop
        // was opened from.
        var param = new UIShopMilitary.InParam()
        {
            fromWhich = FromWhichPanel.MainUIPanel,
        };
        ViewManager.Ins.ShowView<UIShopMilitary>(LAYER_WAITTING, param);
    }

    /// <summary>
    /// Opens the medal shop as a modal on layer 0.
    /// </summary>
    private void OnClickHuiZhangShop(GameObject go)
    {
        var param = new UIShop.InParam()
        {
            fromWhich = FromWhichPanel.MainUIPanel,
            shopType = GameServer.Proto.Public.EnumShopType.EnumShopTypeMedal,
        };
        ViewManager.Ins.ShowModalView<UIShop>(0, param);
    }

    /// <summary>
    /// Opens the friend building panel on layer 100 one frame later.
    /// </summary>
    private IEnumerator ShowHaoYouConroutine()
    {
        yield return true;
        ViewManager.Ins.ShowView<UIFriendBuilding>(100);
        yield return true;
    }

    //右下角聊天按钮唤醒聊天窗口
    private void OnClick_Chat(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowLiaoTianConroutine());
    }

    /// <summary>
    /// If the unread badge is showing, chat opens on the private tab and the badge is hidden;
    /// otherwise it opens on the channel tab, as a modal on layer 3, not from a friend and with
    /// friend id -1.
    /// </summary>
    private IEnumerator ShowLiaoTianConroutine()
    {
        yield return true;
        var context = new ChatContext();
        context.IsFromFriend = false;
        context.FriendId = -1;
        if (_mChatTiShiObj.activeInHierarchy)
        {
            context.Chat = EnumChat.SiLiao;
            _mChatTiShiObj.SetActive(false);
        }
        else
        {
            context.Chat = EnumChat.PinDao;
        }
        ViewManager.Ins.ShowModalView<UIChatPanel>(3, context);
        yield return true;
    }

    //武将
    private void OnClick_Card(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        if (Singleton<GuideEvent>.Instance.IsWuJiangOpen())
        {
            CloseActivitiesBtn();
            Utils.StartConroutine(ShowWuJiangCorountine());
        }
        else
        {
            ShowGuideTips();
        }
    }

    private IEnumerator ShowWuJiangCorountine()
    {
        yield return true;
    }

    //星空折越(封建的酒馆)
    private void OnClick_xkzy(GameObject go)
    {
        GameDebug.Log("OnClick_xkzy");
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80001)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放星空折越", true);
                _canShowView = false;
                return;
            }
        }
        if (Singleton<GuideEvent>.Instance.IsDrunkeryOpen())
        {
            // The local name c2s shadows nothing here; c above holds the config string and is no
            // longer needed.
            GameServer.Proto.Protocol.Drunkery.CDrunkeryData c2s = new GameServer.Proto.Protocol.Drunkery.CDrunkeryData();

            c2s.RoleId = Singleton<RoleMgr>.Instance.RoleId;

            Singleton<DrunkeryMgr>.Instance.RequestDrunkeryData(c2s);

            Singleton<DrunkeryMgr>.Instance.SDrunkeryDataEvent += OnGetDrunkeryData;
        }
        else
        {
            ShowGuideTips();
        }
    }

    /// <summary>
    /// Detaches itself on the first reply, so each subscription opens the panel at most once.
    /// </summary>
    private void OnGetDrunkeryData(GameServer.Proto.Protocol.Drunkery.SDrunkeryData msg)
    {
        Singleton<DrunkeryMgr>.Instance.SDrunkeryDataEvent -= OnGetDrunkeryData;
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowJiuGuanConroutine());
    }

    /// <summary>
    /// Shows the drunkery panel, then hides the main panel through the xkzy entry, which also
    /// switches off the click effect that the click coroutine left running for this building.
    /// </summary>
    private IEnumerator ShowJiuGuanConroutine()
    {
        yield return true;
        ViewManager.GetInstance().ShowView<DrunkeryPanel>();
        HideMainUIPanel(_buildingInfos["zhucheng_xkzy"]);
        yield return true;
    }

    //科技（封建的技艺所）
    private void OnClick_kj(GameObject go)
    {
        GameDebug.Log("OnClick_kj");
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80008)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放科技中心", true);
                _canShowView = false;
                return;
            }
        }
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowJiYiSuoConroutine());
    }

    /// <summary>
    /// Sends the request first and then attaches the reply handler, which removes itself and opens
    /// the panel on layer 22.
    /// </summary>
    private void RequestJiYiSuoInfo()
    {
        var req = new GameServer.Proto.Protocol.JiYiSuo.CJiYiData();
        req.RoleId = Singleton<RoleMgr>.Instance.RoleId;
        Singleton<JiYiSuoMgr>.Instance.GetJiYiSuoInfo(req);

        Singleton<JiYiSuoMgr>.Instance.SJiYiSuoInfoEvent += OnSJiYiSuoInfo;
    }

    private void OnSJiYiSuoInfo(GameServer.Proto.Protocol.JiYiSuo.SJiYiData msg)
    {
        Singleton<JiYiSuoMgr>.Instance.SJiYiSuoInfoEvent -= OnSJiYiSuoInfo;
        ViewManager.Ins.ShowView<JiYiSuoPanel>(22);
    }

    private IEnumerator ShowJiYiSuoConroutine()
    {
        yield return true;

        RequestJiYiSuoInfo();
        yield return true;
    }

    //征讨（封建的战役殿）
    private void OnClick_cz(GameObject go)
    {
        GameDebug.Log("OnClick_cz");
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80003)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放出征", true);
                _canShowView = false;
                return;
            }
        }
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowGuanQiaConroutine());
    }

    /// <summary>
    /// Normal difficulty is set before reading the current chapter, because CurChapterId is asked
    /// for the chapter of the current difficulty setting.
    /// </summary>
    private IEnumerator ShowGuanQiaConroutine()
    {
        yield return true;

        Singleton<ChapterMgr>.Instance.IsDiff = false;
        var chapterId = Singleton<ChapterMgr>.Instance.CurChapterId(Singleton<ChapterMgr>.Instance.IsDiff);
        GuanQiaJieMianPanel.InParam Param = new GuanQiaJieMianPanel.InParam();
        Param.fromWhich = FromWhichPanel.MainUIPanel;
        Param.chapterId = chapterId;
        ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, Param);

        yield return true;
    }

    //竞技场
    private void OnClick_jjc(GameObject go)
    {
        GameDebug.Log("OnClick_jjc");
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80007)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放竞技场", true);
                _canShowView = false;
                return;
            }
        }
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowTelvarelJiChangConroutine());
    }

    private IEnumerator ShowTelvarelJiChangConroutine()
    {
        yield return true;
        // Clears the opponent refresh flag before the arena panel is shown.
        Singleton<JjcMgr>.Instance.RefreshOpps = false;
        ViewManager.Ins.ShowView<TelvarelJiChangPanel>();
        yield return true;
    }

    //战役
    private void OnClick_zy(GameObject go)
    {
        GameDebug.Log("OnClick_zy");
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80005)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放战役", true);
                _canShowView = false;
                return;
            }
        }
        CloseActivitiesBtn();
        Utils.StartConroutine(ShowZhanYiConroutine());
    }

    private IEnumerator ShowZhanYiConroutine()
    {
        yield return true;

        // The battle panel is told it came from the main panel and not to advance on its own.
        var param = new UIBeginWar.InParam()
        {
            fromWhich = FromWhichPanel.MainUIPanel,
            isAutoNext = false,
        };
        ViewManager.Ins.ShowView<UIBeginWar>(param: param);

        yield return true;
    }

    /// <summary>
    /// Opens hard-mode stages only once the guide unlocks them; otherwise it shows the locked tip.
    /// </summary>
    private void OnClick_Elite(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        if (Singleton<GuideEvent>.Instance.IsTelvarelYingOpen())
        {
            CloseActivitiesBtn();
            Utils.StartConroutine(ShowTelvarelYingConroutine());
        }
        else
        {
            ShowGuideTips();
        }
    }

    /// <summary>
    /// Same as the normal stage route but with hard difficulty set first, and with no origin panel
    /// passed.
    /// </summary>
    private IEnumerator ShowTelvarelYingConroutine()
    {
        yield return true;

        Singleton<ChapterMgr>.Instance.IsDiff = true;
        var chapterId = Singleton<ChapterMgr>.Instance.CurChapterId(Singleton<ChapterMgr>.Instance.IsDiff);
        GuanQiaJieMianPanel.InParam Param = new GuanQiaJieMianPanel.InParam();
        Param.fromWhich = FromWhichPanel.None;
        Param.chapterId = chapterId;
        ViewManager.GetInstance().ShowView<GuanQiaJieMianPanel>(-1, Param);

        yield return true;
    }

    //矿场
    private void OnClick_KuangChang(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80002)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放矿场", true);
                _canShowView = false;
                return;
            }
        }
        var req = new GameServer.Proto.Protocol.Factory.CFactorySync();
        req.RoleId = (int)Singleton<RoleMgr>.Instance.RoleId;
        Singleton<FactoryMgr>.Instance.GetFactorySyncInfo(req);
        Singleton<FactoryMgr>.Instance.SFactorySyncEvent += Singleton<FactoryMgr>.Instance.OnOpenKuangChangPenal;
        Singleton<FactoryMgr>.Instance.SFactorySyncEvent += OnOpenKuangChang;
    }

    /// <summary>
    /// Hides the main panel via the mine entry, switching off its click effect, and detaches only
    /// itself from the sync event.
    /// </summary>
    private void OnOpenKuangChang(GameServer.Proto.Protocol.Factory.SFactorySync obj)
    {
        HideMainUIPanel(_buildingInfos["zhucheng_kc"]);
        Singleton<FactoryMgr>.Instance.SFactorySyncEvent -= OnOpenKuangChang;
    }

    /// <summary>
    /// Level gate with const 80004; the league view opens at once with no coroutine, and the click
    /// coroutine then hides the main panel, since zhucheng_xjlm is not among the buildings it
    /// skips.
    /// </summary>
    private void OnClick_UILeague(GameObject go)
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        string c;
        if (!string.IsNullOrEmpty(c = cfg.Consts.GetString(80004)))
        {
            int needLv;
            int.TryParse(c, out needLv);
            if (needLv == -1)
            {
                AlertBox.Show(Utils.GetString(14414), true);
                _canShowView = false;
                return;
            }
            else if (needLv != 0 && Singleton<RoleMgr>.Instance.Level < needLv)
            {
                AlertBox.Show("指挥官" + needLv + "级时开放联盟", true);
                _canShowView = false;
                return;
            }
        }
        CloseActivitiesBtn();
        LeagueMainView.ShowView();
    }

    private IEnumerator ShowKuangChangConroutine()
    {
        yield return true;
        // Opens the mine panel one frame later.
        ViewManager.GetInstance().ShowView<KuangChangPanel>();
        yield return true;
    }

    /// <summary>
    /// Wraps localized string 11907 in an NGUI colour tag and shows it as a small tip; used
    /// whenever the guide has not unlocked a feature yet.
    /// </summary>
    private void ShowGuideTips()
    {
        string s = "[ff3a00]" + Utils.GetString(11907) + "[-]";
        Common.ShowSmallTips(s);
    }

    #region 聊天气泡信息控制
    /// <summary>
    /// Clicking the bubble area turns camera rotation off and opens chat through this component's
    /// own coroutine runner.
    /// </summary>
    private void OnChatClick(GameObject go)
    {
        CameraRotate.SetActive(false);
        StartCoroutine(ShowLiaoTianConroutine());
    }
    /// <summary>
    /// A friend acceptance recounts unread whispers, this time counting messages sent by the player
    /// too.
    /// </summary>
    private void OnAddFriend(GameServer.Proto.Protocol.Friends.SAgreeFriend mgr)
    {
        if (mgr != null)
        {
            ShowAgreeFriendMsgTiShi();
        }
    }

    private void OnNewFriend(GameServer.Proto.Protocol.Friends.SNewFriend mgr)
    {
        if (mgr != null)
        {
            ShowChatTiShi();
        }
    }

    /// <summary>
    /// Whispers become a bubble with the sender's name inserted; plain messages only update the
    /// unread badge; system messages go through the broadcast formatter; broadcasts are ignored;
    /// unknown types log an error. A bubble appears only when the text ended up non-empty.
    /// </summary>
    private void OnSChatDataEvent(GameServer.Proto.Protocol.Chat.SChatData chatData)
    {
        if (chatData != null)
        {
            string text = string.Empty;

            switch (chatData.Type)
            {
                case GameServer.Proto.Commom.EnumChatType.EnumChatTypeWhisper:
                    text = Utils.GetString(Utils.GetString(14402) + "[ff7701]" + chatData.FromName + "[-]:" + chatData.Content);
                    break;
                case GameServer.Proto.Commom.EnumChatType.EnumChatTypeMsg:
                    ShowChatTiShi();
                    break;
                case GameServer.Proto.Commom.EnumChatType.EnumChatTypeSys:
                    text = Singleton<ChatMgr>.Instance.MakeBroadcastStr(chatData.SysMsg, false, true);
                    break;
                case GameServer.Proto.Commom.EnumChatType.EnumChatTypeBroadcast:
                    break;
                default:
                    GameDebug.LogError("--->MainUIPanel.OnSChatDataEvent.EnumChatType ERROR! EnumChatType: " + chatData.Type);
                    break;
            }

            if (!string.IsNullOrEmpty(text)) ShowChatData(text);
        }
    }

    /// <summary>
    /// Clones the hidden template, lets the label grow freely to measure the text, and if it comes
    /// out wider than 800 switches to a fixed 800 width with auto height to count wrapped lines.
    /// Every existing bubble then has its y lowered by that many line heights, the new one is
    /// placed at the start position, the child at index 1 is destroyed if the cap is exceeded, and
    /// the fade is replayed.
    /// </summary>
    private void ShowChatData(string chatStr)
    {
        var newChatContent = Instantiate(_mChatContent) as GameObject;
        if (newChatContent == null) return;
        UILabel chatLabel = PublicFunExt.FindChildGameObject(newChatContent, "txt_XiTongTiShi").GetComponent<UILabel>();
        chatLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        chatLabel.text = chatStr;
        // Default shift for a one-line bubble: -18.
        var scrollY = -ChatContnetHeightPerLine;
        if (chatLabel.localSize.x > MaxWidthPerLine)
        {
            chatLabel.overflowMethod = UILabel.Overflow.ResizeHeight;
            chatLabel.width = 800;
            chatLabel.MakePixelPerfect();
            // A wrapped label 50 high gives Mathf.CeilToInt(50/18) = 3 lines, so older bubbles
            // move by -54.
            var lineCount = Mathf.CeilToInt(chatLabel.localSize.y / ChatContnetHeightPerLine);
            scrollY = -(ChatContnetHeightPerLine * lineCount + ChatContentShiftGap * (lineCount - 1)); ;
        }
        // Runs before the new bubble is parented, so only older bubbles are shifted.
        for (int i = 0, len = _mChatContentParent.transform.childCount; i < len; i++)
        {
            var child = _mChatContentParent.transform.GetChild(i);
            child.localPosition = new Vector3(child.localPosition.x,
                child.localPosition.y + scrollY,
                child.localPosition.z);
        }
        newChatContent.transform.parent = _mChatContentParent.transform;
        newChatContent.layer = _mChatContentParent.layer;
        newChatContent.transform.localScale = Vector3.one;
        newChatContent.transform.localPosition = _mInitLocalPos;
        newChatContent.transform.localRotation = Quaternion.identity;
        newChatContent.SetActive(true);
        // DestroyImmediate lowers the child count at once, so the next message sees the trimmed
        // list within the same frame.
        if (_mChatContentParent.transform.childCount > MaxChatConentShowCount)
        {
            DestroyImmediate(_mChatContentParent.transform.GetChild(1).gameObject);
        }
        _mChatContentRoot_TA.ResetToBeginning();
        _mChatContentRoot_PT.Play(true);
    }

    /// <summary>
    /// Sums unread whispers not sent by the player across all conversations, caps the sum at
    /// ChatMgr.MaxChatTiShiCount, and shows it on the badge; a sum of zero hides the badge. For
    /// example, 3 and 2 unread in two conversations show 5 unless the cap is lower.
    /// </summary>
    public void ShowChatTiShi()
    {
		var count = 0;
		foreach (var whisper in Singleton<ChatMgr>.Instance.AllWhisperDatas.Values)
		{
			if (whisper.ChatDatas == null) continue;
			count += whisper.ChatDatas.Count(s => !s.IsRead && s.FromUserId != Singleton<RoleMgr>.Instance.RoleId);
		}
        if (count != 0)
        {
            if (count > Singleton<ChatMgr>.Instance.MaxChatTiShiCount) count = Singleton<ChatMgr>.Instance.MaxChatTiShiCount;
            _mChatTiShiObj.SetActive(true);
            View.SetLabelText(_mChatTiShiLabel, count.ToString());
        }
        else
        {
            _mChatTiShiObj.SetActive(false);
        }
    }

    /// <summary>
    /// Counts every unread whisper, the player's own included, with no cap; onShow calls this right
    /// after ShowChatTiShi, so its count is what the badge shows after a show.
    /// </summary>
    private void ShowAgreeFriendMsgTiShi()
    {
        var count = 0;
        foreach (var whisper in Singleton<ChatMgr>.Instance.AllWhisperDatas.Values)
        {
            if (whisper.ChatDatas == null) continue;
            count += whisper.ChatDatas.Count(s => !s.IsRead);
        }
        if (count != 0)
        {
            _mChatTiShiObj.SetActive(true);
            _mChatTiShiLabel.GetComponent<UILabel>().text = count.ToString();
        }
        else
        {
            _mChatTiShiObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the friend dot while any friend request is pending; UpdateFriendButtonRedPoint also
    /// sets this same dot, and whichever runs last decides.
    /// </summary>
    private void ShowFriendTiShi()
    {
        _mFriendTiShi.SetActive(Singleton<FriendMgr>.Instance.AllFriendsAskSort.Count > 0);
    }

    private void FriendAskChange(GameServer.Proto.Protocol.Friends.SFriendAsk mgr)
    {
        if (mgr != null)
        {
            ShowFriendTiShi();
        }
    }

    private void AgreeOrDeclineFriendAsk(GameServer.Proto.Protocol.Friends.SAgreeFriend msg)
    {
        if (msg != null)
        {
            ShowFriendTiShi();
        }
    }
    #endregion

    /// <summary>
    /// Re-runs the whole show routine with no parameters, so a refresh rebinds the scene buildings
    /// and recounts every badge.
    /// </summary>
    public override void RefreshData()
    {
        base.RefreshData();
        onShow();
    }

    #region 玩家数据
    /// <summary>
    /// Fills in the avatar, frame, VIP level, player level and exp bar from the current avatar and
    /// role data.
    /// </summary>
    private void ShowPlayerInfo()
    {
        //设置头像
        var avatarCfg = cfg.AvatarCfg.Get(Singleton<AvatarMgr>.Instance.AvatarId);
        View.SetUISpriteName(_mAvatarIcon, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
       
        var tmpCfg = cfg.AvatarCfg.Get(Singleton<AvatarMgr>.Instance.AvatarId);
        var tmpIconUrl = string.Empty;
        //设置头像框
        View.SetUISpriteName(_mAvatarFrame, tmpCfg.AtlasUrl, tmpIconUrl);
        View.SetLabelText(_mVipLevel, Singleton<RoleMgr>.Instance.VipLevel.ToString());
        View.SetLabelText(_mPlayerLevel, Singleton<RoleMgr>.Instance.Level.ToString());
        View.SetProgressBar(_mPlayerProgressBar, Singleton<RoleMgr>.Instance.GetExpPercent());
    }
    #endregion

    /// <summary>
    /// Attaches the camera rotation component to the scene root once, and only if the root exists.
    /// </summary>
    private void AddMainRotateCamera()
    {
        GameObject scene = GameObject.Find("scenes/scene");
        if (scene != null)
        {
            AddComponentIfNotExist<MainRotateCamera>(scene);
        }
    }

    /// <summary>
    /// Order matters: the model is shown and player data drawn first; guide buttons refresh only in
    /// guide mode; GetBuildings must run before InitShowRedFlags and ShowBuildItemsActive, which
    /// read _buildingInfos.
    /// </summary>
    protected override void onShow(object param = null, Type childView = null)
    {
        AddMainRotateCamera();
        ViewManager.GetInstance().SetBeiTelvarelVisible(false);
        Singleton<GuideEvent>.Instance.MainUIOnShow();
        Singleton<GuideEvent>.Instance.GoToJinJie();
        _mOpenActivities = false;

        FindAndShowModel(true);
        ShowPlayerInfo();
        ShowFriendTiShi();
        ShowChatTiShi();
        ShowAgreeFriendMsgTiShi();

        if (Main.Ins.IsOpenGuide)
        {
            ShowUiButton();
        }
        GetBuildings();
        InitShowRedFlags();
        //刷新引导时显示的内容
        if (Main.Ins.IsOpenGuide)
        {
            ShowBuildItemsActive();
        }
        SetShowPortion();
    }

//UI界面上按钮状态变化
    private void ShowUiButton()
    {
        foreach (var transPair in _mGuideTargetTranDic)
        {
            var transId = transPair.Key;
            var groupId = cfg.GuideItemCfg.Get(transId).GroupId;
            var uiSprite = transPair.Value.Find("Animation/UISlicedSprite").gameObject;
            if (Singleton<GuideMgr>.Instance.GuideGroupDic.ContainsKey(groupId) || (GuideGroup.GuideItemFinishedDic.ContainsKey(transId)) && GuideGroup.GuideItemFinishedDic[transId])
            {
                uiSprite.SetActive(true);
                uiSprite.GetComponent<UISprite>().Invalidate(true);
                transPair.Value.GetComponent<BoxCollider>().enabled = true;

            }
            else
            {
                uiSprite.SetActive(false);
                transPair.Value.GetComponent<BoxCollider>().enabled = false;
            }             
        }        
    }

    /// <summary>
    /// The first call looks up the scenes root and always activates it whatever show says; later
    /// calls reuse the cached object, which matters because GameObject.Find cannot find an object
    /// once it is inactive.
    /// </summary>
    private void FindAndShowModel(bool show)
    {
        if (_mModelObj == null)
        {
            GameObject model = GameObject.Find("scenes");
            _mModelObj = GameObject.Find("scenes").gameObject;
            _mModelObj.SetActive(true);
        }
        else
        {
            _mModelObj.SetActive(show);
        }
    }

    /// <summary>
    /// Hiding the panel stops camera rotation, hides the 3D city and stops the countdown so the
    /// timer stops firing while the panel is hidden.
    /// </summary>
    protected override void onHide(Type childView = null)
    {
        CameraRotate.SetActive(false);
        FindAndShowModel(false);

        //UI隐藏了，就关闭刷新计时器
        StopRefreshTimer();
    }

    /// <summary>
    /// Setting onClick to null clears every listener on these objects, not only the ones
    /// AddDelegate added.
    /// </summary>
    private void RemoveDelegate()
    {
        UIEventListener.Get(_mActivityObj).onClick = null;
        UIEventListener.Get(_mFriendObj).onClick = null;
        UIEventListener.Get(_mChatObj).onClick = null;
        UIEventListener.Get(_mChatContentRoot).onClick = null;
        UIEventListener.Get(_mAvatarIcon).onClick = null;
        UIEventListener.Get(_mChongZhiBtn).onClick = null;
        UIEventListener.Get(_mShangChengBtn).onClick = null;
        UIEventListener.Get(_mShouChongBtn).onClick = null;
        UIEventListener.Get(_mZaiXianBtn).onClick = null;
        Singleton<ChatMgr>.Instance.OnSChatData -= OnSChatDataEvent;
        Singleton<ChatMgr>.Instance.OnSAddFriend -= OnAddFriend;
        Singleton<ChatMgr>.Instance.OnSNewFriend -= OnNewFriend;
        Singleton<GuideEvent>.Instance.GuideItemFinished -= OnGuideItemFinished;
        Singleton<FriendMgr>.Instance.SFriendAskEvent -= FriendAskChange;
        Singleton<FriendMgr>.Instance.SAgreeFriendEvent -= AgreeOrDeclineFriendAsk;
        Singleton<AvatarMgr>.Instance.SChangeNameEvent -= OnChangeName;
        Singleton<AvatarMgr>.Instance.SChangeAvatarEvent -= OnChangeAvatar;
        RoleEvent.ExpChanged -= OnExpChanged;
        RoleEvent.LevelChanged -= OnLevelChanged;
        RoleEvent.VipChanged -= OnVipChanged;
        Singleton<MailMgr>.Instance.OnSReadMail -= SReadMailResult;
        Singleton<MailMgr>.Instance.OnSDelMail -= SDelMailResult;
        Singleton<MailMgr>.Instance.OnSNewMail -= SNewMailResult;
        Singleton<MarriageMgr>.Instance.ActionNotifyRedDotTipChange -= OnMarriageDataChange;    //婚姻模块里面的红点提示变化
    }

    /// <summary>
    /// The avatar icon opens the settings main panel on layer 100.
    /// </summary>
    private void OnHeroIconClick(GameObject go)
    {
        ViewManager.Ins.ShowView<SettingMainPanel>(100);
    }

    private void OnClickChongZhi(GameObject go)
    {
        AlertBox.Show("暂不开放充值，敬请期待", 0x36, 0x36, 0x36, 0xff);
    }

    /// <summary>
    /// The shop button opens the general store as a modal on layer 100; the zhucheng_sd building
    /// instead routes to the military shop through OnClick_jxsd.
    /// </summary>
    private void OnClick_sd(GameObject go)
    {
        GameDebug.Log("OnClick_sd");
        var param = new UIShop.InParam()
        {
            fromWhich = FromWhichPanel.MainUIPanel,
            shopType = GameServer.Proto.Public.EnumShopType.EnumShopTypeStore,
        };
        ViewManager.Ins.ShowModalView<UIShop>(100, param);
    }

    private void OnClickShouChong(GameObject go)
    {
        AlertBox.Show("暂不开放充值，敬请期待", 0x36, 0x36, 0x36, 0xff);
    }

    private void OnClickZaiXian(GameObject go)
    {
        AlertBox.Show("暂不开放充值，敬请期待", 0x36, 0x36, 0x36, 0xff);
    }

    /// <summary>
    /// The argument is ignored; the bar reads the current exp percentage from RoleMgr.
    /// </summary>
    private void OnExpChanged(int v)
    {
        View.SetProgressBar(_mPlayerProgressBar, Singleton<RoleMgr>.Instance.GetExpPercent());
    }

    /// <summary>
    /// The new level arrives as the argument and is written straight to the label.
    /// </summary>
    private void OnLevelChanged(int v)
    {
        View.SetLabelText(_mPlayerLevel, v.ToString());
    }

    private void OnVipChanged(int v)
    {
        View.SetLabelText(_mVipLevel, v.ToString());
    }

    private void OnChangeName(GameServer.Proto.Protocol.SChangeName mgr)
    {
    }

    /// <summary>
    /// Redraws only the avatar icon from the current avatar config; the frame is left as it is.
    /// </summary>
    private void OnChangeAvatar(GameServer.Proto.Protocol.SChangeAvatar mgr)
    {
        //设置头像
        var avatarCfg = cfg.AvatarCfg.Get(Singleton<AvatarMgr>.Instance.AvatarId);
        View.SetUISpriteName(_mAvatarIcon, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
    }
    /// <summary>
    /// Exposes the cached collider root that GetBuildings set; it stays null until the panel is
    /// first shown.
    /// </summary>
    public Transform ColliderRoot { get { return _colliderRoot; } }

    #region 邮箱
    //阅读后发送消息
    private void SReadMailResult(GameServer.Proto.Protocol.Mail.SReadMail readMailResult)
    {
        // Result is cast to bool; the mail flag is refreshed only after a successful read, and the
        // same holds for deletes.
        if ((bool)readMailResult.Result)
        {
            ShowMailRedFlag();
        }
    }

    //删除后发送消息
    private void SDelMailResult(GameServer.Proto.Protocol.Mail.SDelMail delMailResult)
    {
        if ((bool)delMailResult.Result)
        {
            ShowMailRedFlag();
        }
    }

    //新邮件
    private void SNewMailResult(GameServer.Proto.Protocol.Mail.SNewMail newMailResult)
    {
        ShowMailRedFlag();
    }
    #endregion

    private void SetRedFlagActive(string itemName, bool isActive)
    {
    }

    //初始化红点显示
    private void InitShowRedFlags()
    {
        ShowActivityRedFlag();
    }

    //展示邮件红点
    private void ShowMailRedFlag()
    {
        // The flag is on when at least one mail has any status other than read.
        bool active = Singleton<MailMgr>.Instance.AllMails.Exists(t => t.Status != GameServer.Proto.Commom.EnumMailStatus.EnumMailStatusRead);
        SetRedFlagActive("Mail", active);
    }

    //展示活动红点
    private void ShowActivityRedFlag()
    {
        bool active = false;
        SetRedFlagActive("Activity", active);
    }

    //展示上阵红点
    private void ShowShangZhenRedFlag()
    {
        bool isHaveNewEquip = IsHaveNewEquip();
        bool isHaveBetterEquip = IsHasBetterEquip();
        bool active = Singleton<FormationMgr>.Instance.HasEmptyPosForShangZhen();
        bool isCanShengJi = IsCanShengJi();
        bool isCanFuJiang = IsCanFuJiang();
        bool activeModify = isHaveNewEquip || isHaveBetterEquip || active || isCanShengJi || isCanFuJiang;
        SetRedFlagActive("ShangZhen", activeModify);
    }

    //判断是否有可以升品的装备
    private bool IsCanFuJiang()
    {
        var troops = Singleton<FormationMgr>.Instance.Formation.Troops;
        for (int i = 0; i < troops.Count; i++)
        {
            if (Singleton<HeroMgr>.Instance.IsCanFuJiang(troops[i].HeroId))
                return true;
        }
        return false;
    }

    //判断是否有可以升级的武将
    private bool IsCanShengJi()
    {
        var troops = Singleton<FormationMgr>.Instance.Formation.Troops;
        for (int i = 0; i < troops.Count; i++)
        {
            if (troops[i].Level < Singleton<FormationMgr>.Instance.MaxLv)
                return true;
        }
        return false;
    }

    //查看是否有装备可使用，展示上阵红点
    private bool IsHaveNewEquip()
    {
        var troops = Singleton<FormationMgr>.Instance.Formation.Troops;
        for (int i = 0; i < troops.Count; i++)
        {
            for (int j = 1; j <= 6; j++)//装备类型6种
            {
                if (Singleton<HeroMgr>.Instance.IsHasTypeEquip(troops[i].HeroId, (GameServer.Proto.Commom.EnumItemType)j))
                    return true;
            }
        }
        return false;
    }

    //查看是否有比身上更好的装备，展示上阵红点
    private bool IsHasBetterEquip()
    {
        var troops = Singleton<FormationMgr>.Instance.GetFormation().Troops;
        for (int i = 0; i < troops.Count; i++)
        {
            for (int j = 1; j <= 6; j++)
            {
                if (Singleton<HeroMgr>.Instance.IsHasBetterEquip(troops[i].HeroId, (GameServer.Proto.Commom.EnumItemType)j))
                    return true;
            }
        }
        return false;
    }

    #region 隐藏显示建筑
    /// <summary>
    /// Hides or shows a building's sign and collider together, so a hidden building can no longer
    /// be hit by the scene raycast; a name with no entry does nothing.
    /// </summary>
    private void SetBuildItemActive(string itemName, bool isActive)
    {
        buildingInfo info;
        if (_buildingInfos.TryGetValue(itemName, out info))
        {
            info.Paizi.SetActive(isActive);
            info.Collider.SetActive(isActive);
        }
    }

    /// <summary>
    /// Sets the ChuZheng entry's visibility from the guide's unlock state.
    /// </summary>
    private void ShowBuildItemsActive()
    {
        SetBuildItemActive("ChuZheng", Singleton<GuideEvent>.Instance.IsBuildChuZhengOpen());
    }

    /// <summary>
    /// Ignored unless the guide is on and the panel's object is active, since the building objects
    /// are refreshed only while the main screen is in use.
    /// </summary>
    private void OnGuideItemFinished(int whichItem)
    {
        if (!Main.Ins.IsOpenGuide || !gameObject.activeSelf)
        {
            return;
        }
        ShowBuildItemsActive();
        SetShowPortion();
    }

    private void SetShowPortion()
    {

    }
    #endregion
    #region 在线奖励
    //检查是否开启倒数计时器（如果倒数大于0则开启倒数）
    private void CheckToStartRefreshTimer()
    {
        _mRefreshTimerId = -1;
        _mRefreshStartTime = Singleton<RoleMgr>.Instance.OnlineCountDownTime;

        if (_mRefreshStartTime > 0)
        {
            StopRefreshTimer();
            StartRefreshTimer();
        }

    }

    //开启计时器刷新
    private void StartRefreshTimer()
    {
        if (_mRefreshTimerId == -1)
        {
            _mZaiXianShiJian.SetActive(true);
            _mRefreshTimerId = TimeUtil.RepeatCall(0f, 1f, RefreshTimer);
        }
    }

    //关闭计时器刷新
    public void StopRefreshTimer()
    {
        TimeUtil.CancelCall(_mRefreshTimerId);
        _mRefreshTimerId = -1;
        _mZaiXianShiJian.SetActive(false);
    }

    //计时器刷新方式
    private void RefreshTimer(params object[] args)
    {

        if (_mRefreshTimerId == -1)
        {
            _mZaiXianShiJian.SetActive(false);
            return;
        }
        if (_mRefreshStartTime > 0)
        {
            _mRefreshStartTime--;
            ShowRefreshTime();
            if (_mRefreshStartTime <= 0)
            {
                StopRefreshTimer();
                _mZaiXianShiJian.SetActive(false);
            }
        }
        else
        {
            StopRefreshTimer();
            _mZaiXianShiJian.SetActive(false);
        }
    }

    //刷新剩余时间
    private void ShowRefreshTime()
    {
        string timeStr = Utils.GetTimeString(_mRefreshStartTime); 
        View.SetLabelText(_mZaiXianShiJian, timeStr);

    }
    #endregion

    #region 插入红点处理
    //当前值  红点状态
    bool[] mArrayDataForRedDot = new bool[2];

    /// <summary>
    /// The friend dot is on if any reason slot is true.
    /// </summary>
    public void UpdateFriendButtonRedPoint()
    {
        _mFriendTiShi.SetActive(mArrayDataForRedDot.Any(s => s));
    }

    /// <summary>
    /// The marriage slot is true when the player is not single and has at least one quest; this is
    /// the only slot written here, so it alone drives the dot through this path.
    /// </summary>
    public void OnMarriageDataChange()
    {
        mArrayDataForRedDot[(int)RedDotReason.Merriage] = Singleton<MarriageMgr>.Instance.State != GameServer.Proto.Public.EnumMarriageState.EnumMarriageStateSingle && Singleton<MarriageMgr>.Instance.QuestList.Count > 0;
        UpdateFriendButtonRedPoint();
    }

    #endregion

    /// <summary>
    /// Value type holding one building's parts: Collider is what the scene raycast hits and is
    /// passed to the handler, ClickEffect is toggled around a click, Paizi is the sign shown or
    /// hidden with it, and OnClick is its handler chain.
    /// </summary>
    private struct buildingInfo
    {
        public GameObject Collider;
        public GameObject ClickEffect;
        public GameObject Paizi;
        public OnClickBuilding OnClick;
    }
}
