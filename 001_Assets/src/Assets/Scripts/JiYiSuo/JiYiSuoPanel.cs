/*
 * Shows the JiYiSuo screen: eight tech cells, eight attribute labels and the player's hammer
 * count. Awake finds the UI parts and clones the cell template once per type. onShow and
 * RefreshData redraw everything from the manager's TechLevels. An upgrade reply arriving through
 * RoleEvent.JiYiLevelChanged redraws one cell, plays its effect, pops a gain prompt and refreshes
 * the labels. The return button goes back to the main UI and destroys this view.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.JiYiSuo;
using UnityEngine;

namespace Assets.Scripts.JiYiSuo
{
    public class JiYiSuoPanel : View
    {
        /// <summary>
        /// Holds the references to this prefab's child objects, filled by Init(gameObject).
        /// </summary>
        private JiYiSuo _mJiYiSuo;
        private GameObject _mCloseBtn = null;

        /// <summary>
        /// One cell per tech type, created in FindObjs.
        /// </summary>
        private readonly Dictionary<EnumJiYiType , GJiYiCell> _mJiYiCells = new Dictionary<EnumJiYiType, GJiYiCell>();
        /// <summary>
        /// After the first refresh this is the manager's own TechLevels dictionary, not a copy.
        /// </summary>
        private Dictionary<EnumJiYiType, int> _mJiYiTypesAndLevels = new Dictionary<EnumJiYiType, int>();//Item里的各种属性值
        /// <summary>
        /// Attribute text labels keyed by type; UpdateJiYiShuXing writes into them.
        /// </summary>
        private readonly Dictionary<EnumJiYiType, GameObject> _mShuXingZhis = new Dictionary<EnumJiYiType, GameObject>();
        private GameObject _mTipsBtn = null;
        private GameObject _mChuiZiNum = null;
        private GameObject _mJiYiCellsRoot;
        private GameObject _mJiYiCellObj;
        private UIGrid _mJiYiCellsGrid;
        private string _mAtlas = string.Empty;
        private UITitlePanel mTitlePanel;
        public JiYiSuoPanel()
        {
            
        }
        protected override void Awake()
        {
            base.Awake();
            _mJiYiSuo = new JiYiSuo();
            _mJiYiSuo.Init(gameObject);

            _mAtlas = Utils.GetString(StringsConst.ATLAS_JI_YI_SUO);

            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);
            mTitlePanel.SetMenuVisible(true);

            FindObjs();
            AddEvent();

            ViewManager.GetInstance().addView(this);
        }

        private void FindObjs()
        {
            _mCloseBtn = _mJiYiSuo.bnt_Close;
            _mTipsBtn = _mJiYiSuo.bnt_Promptbutton;
            _mChuiZiNum = _mJiYiSuo.txt_KeJiDianShuLiang;
            _mJiYiCellsRoot = _mJiYiSuo.grid_Keji;
            _mJiYiCellObj = _mJiYiSuo.item;
            _mJiYiCellsGrid = _mJiYiCellsRoot.GetComponent<UIGrid>();

            // Added to the template before cloning, so every clone already carries a GJiYiCell.
            AddComponentIfNotExist<GJiYiCell>(_mJiYiCellObj);

            //添加8项吉亿属性的变量
            _mShuXingZhis[EnumJiYiType.GONG_JI] = _mJiYiSuo.txt_GJL;
            _mShuXingZhis[EnumJiYiType.FANG_YU] = _mJiYiSuo.txt_FYL;
            _mShuXingZhis[EnumJiYiType.SHENG_MING] = _mJiYiSuo.txt_HP;
            _mShuXingZhis[EnumJiYiType.BAO_JI] = _mJiYiSuo.txt_BJ;
            _mShuXingZhis[EnumJiYiType.MING_ZHONG] = _mJiYiSuo.txt_MZ;
            _mShuXingZhis[EnumJiYiType.SHAN_BI] = _mJiYiSuo.txt_SB;
            _mShuXingZhis[EnumJiYiType.TU_SHA_JIA_SHEN] = _mJiYiSuo.txt_SHJS;
            _mShuXingZhis[EnumJiYiType.TU_SHA_JIANG_MIAN] = _mJiYiSuo.txt_SHJM;

            // The loop variable 1 through 8 is cast to EnumJiYiType to key each clone, so the
            // cells depend on those enum values.
            for (int i = 1; i <= 8; i++)
            {
                var kCachedGo = Instantiate(_mJiYiCellObj) as GameObject;
                if (kCachedGo != null)
                {
                    _mJiYiCellsGrid.AddChild(kCachedGo.transform);//add to grid to decide the position
                    kCachedGo.transform.localPosition = Vector3.zero;
                    kCachedGo.transform.localScale = Vector3.one;
                    _mJiYiCellsGrid.repositionNow = true;
                    // Repositioned after each addition so the grid lays out the clones.
                    _mJiYiCellsGrid.Reposition();//reposition each grid

                    //create jiyicell
                    _mJiYiCells[(EnumJiYiType)i] = kCachedGo.GetComponent<GJiYiCell>();

                    kCachedGo.SetActive(true);
                }
            }

            // The title panel's return button is the control that closes this view.
            UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;

        }
        protected override void Start() { }

        /// <summary>
        /// 获取吉亿所各个技能的科技名字和对应等级
        /// </summary>
        private void GetJiYiTypesAndLevels()
        {
            // Takes the manager's dictionary by reference, so levels updated by the manager show
            // up here without copying.
            _mJiYiTypesAndLevels = Singleton<JiYiSuoMgr>.Instance.TechLevels;
        }

        private void InitShow()
        {
            // Stops any running upgrade-effect coroutine before a full redraw.
            StopAllCoroutines();
            RefreshShow();
        }

        private void RefreshShow()
        {
            SetLabelText(_mChuiZiNum, "x" + Singleton<RoleMgr>.Instance.Hammers.ToString());
            GetJiYiTypesAndLevels();
            //fill jiyi cell
            foreach (var kvp in _mJiYiCells)
            {
                // Each cell's type must be a key in the manager's dictionary, which Init seeds
                // with all eight types.
                kvp.Value.FillJiYiCell(kvp.Key, _mJiYiTypesAndLevels[kvp.Key]);
            }

            //更新吉亿所数值
            UpdateJiYiShuXing();
        }
        private void AddEvent()
        {
            // Removed again in RemoveEvent from onDestroy, so a destroyed panel no longer receives
            // upgrade replies.
            RoleEvent.JiYiLevelChanged += OnJiYiLevelUpgrade;
            UIEventListener.Get(_mTipsBtn).onClick = OnClickTips;
        }

        private void RemoveEvent()
        {
            RoleEvent.JiYiLevelChanged -= OnJiYiLevelUpgrade;
            UIEventListener.Get(_mCloseBtn).onClick = null;
            UIEventListener.Get(_mTipsBtn).onClick = null;
        }
        protected override void onInit()
        {
        }
        protected override void onDestroy()
        {
            RemoveEvent();
        }
        private void OnClickClose(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.Ins.ShowView<MainUIPanel>();
            ViewManager.Ins.Destroy<JiYiSuoPanel>();
        }
        private void OnClickTips(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().ShowModalView<UIWideTip>(LAYER_ALERT, 2);
        }
        /// <summary>
        /// Step2: receive a message from server, to update ( groupMember data[role] , jiyi view)
        /// </summary>
        /// <param name="msg"></param>
        private void OnJiYiLevelUpgrade(SJiYiUpgrade msg)
        {
            // The manager raises this event for failed upgrades too. Only successful ones update
            // the UI.
            if (!msg.ActionResult)
            {
                GameDebug.LogError("--->JiYiSuoPanel.OnJiYiLevelUpgrade.Failed! ,jiYiId: " + msg.JiYiId);
                return;
            }

            _mJiYiCells[msg.JiYiType].FillJiYiCell(msg.JiYiType, msg.CurrentLv);
            //播放升级动画
            StartCoroutine(ShowAfterShengJiTeXiao(msg.JiYiType));

            //弹出提示
            PrepareToShowUpgradePrompt(msg.JiYiType);

            //更新吉亿所数值
            UpdateJiYiShuXing();
        }

        /// <summary>
        /// 播放完动画后再刷新界面，两个动画的动作是相同的
        /// </summary>
        /// <param name="jiYiType"></param>
        /// <returns></returns>
        private IEnumerator ShowAfterShengJiTeXiao(EnumJiYiType jiYiType)
        {
            // Switching the effect off, then back on one frame later, restarts it even if it is
            // still active from an earlier upgrade.
            _mJiYiCells[jiYiType].AfterShengJi.SetActive(false);
            yield return new WaitForEndOfFrame();
            _mJiYiCells[jiYiType].AfterShengJi.SetActive(true);
            // Runs a full redraw while the effect plays. After 1.5 seconds the effect is hidden
            // again.
            RefreshShow();
            yield return new WaitForSeconds(1.5f);
            _mJiYiCells[jiYiType].AfterShengJi.SetActive(false);
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            // Tells the guide system the screen is open before drawing.
            Singleton<GuideEvent>.Instance.JiYiSuoOnShow();
            InitShow();
        }

        private IEnumerator ShowCoroutine()
        {
            yield return true;
            InitShow();
            yield return true;
        }

        public override void RefreshData()
        {
            InitShow();
        }

        /// <summary>
        /// 更新吉亿所8项数值
        /// </summary>
        private void UpdateJiYiShuXing()
        {
            var dic = Singleton<JiYiSuoMgr>.Instance.GetShuXingZhiDic();

            foreach (var kvp in dic)
            {
                // Indexing requires every key returned by the manager to have a label registered
                // in FindObjs.
                SetLabelText(_mShuXingZhis[kvp.Key], kvp.Value);
            }
        }

        /// <summary>
        /// 在升级吉亿所某种类型后，提示响应效果的数值
        /// </summary>
        /// <param name="jiYiType"></param>
        private void PrepareToShowUpgradePrompt(EnumJiYiType jiYiType)
        {
            var context = new CommonTextPromptContext();
            context.ParentTransform = transform;
            var dic = Singleton<JiYiSuoMgr>.Instance.GetShuXingZhiAddtionDic();
            // If the type is missing, ValueString stays null and the prompt shows no value.
            dic.TryGetValue(jiYiType , out context.ValueString);

            Public.CommonTextPrompt.Show(context);
        }

        /// <summary>
        /// 不同种类的吉亿所，使用的提示语不一样
        /// </summary>
        /// <param name="jiYiType"></param>
        /// <returns></returns>
        private string GetPromtString(EnumJiYiType jiYiType)
        {
            // The string id is the base id plus the enum's integer value.
            int promptStringID = 13125;
            
            promptStringID += (int)jiYiType;
            
            return Utils.GetString(promptStringID);
        }

        private void ShowUpgradePrompt(JiYiSuoPromptContext context)
        {
            var kStrengthGo = Instantiate(Resources.Load("UI/JiYiSuoPrompt")) as GameObject;
            if (kStrengthGo != null)
            {
                kStrengthGo.transform.parent = transform;
                kStrengthGo.SetActive(true);
                // Puts the popup on the panel's layer so the same UI camera renders it.
                kStrengthGo.layer = gameObject.layer;
                kStrengthGo.transform.localPosition = Vector3.zero;
                kStrengthGo.transform.localScale = Vector3.one;
                var strengthPrompt = AddComponentIfNotExist<JiYiSuoPrompt>(kStrengthGo);
                strengthPrompt.FillPrompt(context);
            }
        }
    }
}
