/*
 * Drives one row of the JiYi list. FillJiYiCell reads the type's config at the given level and at
 * level 0. It fills the icon, name, current and next effect text, level and cost, then decides
 * from MaxLev, role level and Hammers whether the upgrade button is usable. A click on the button
 * sends UpgradeJiYi for level plus one through JiYiSuoMgr and blocks further requests until the
 * RoleEvent.JiYiLevelChanged reply arrives. A click on the icon frame shows an AlertBox whose text
 * is picked by the type. Any mouse press that misses the JiYiTips collider hides the tips object.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.JiYiSuo;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.JiYiSuo
{
    public class GJiYiCell:MonoBehaviour
    {
        /// <summary>
        /// Both prefixes are NGUI color tags placed around the two effect parts in FillJiYiCell;
        /// each is closed by the "[-]" appended after its part.
        /// </summary>
        private const string NormalColor = "[ffffffff]";
        private const string AddtionColor = "[ffffffff]";

        private GameObject _mRoot;
        private GameObject _mIconFrame;
        private GameObject _mIcon;
        private GameObject _mName;
        private GameObject _mCurEffectLabel;
        private GameObject _mUpEffectLabel;
        private GameObject _mLevel;
        private GameObject _mCost;
        private GameObject _mCostLabel;
        private GameObject _mUpToMaxLevel;
        private GameObject _mUpgradeBtn;
        private GameObject _mBeforeShengJi;
        private GameObject _mAfterShengJi;
        private GameObject _mUpgradeLimit;
        private GameObject _mDisableBtnMask;

        private EnumJiYiType _mJiYiType;
        /// <summary>
        /// Level from the last fill; OnClickUpgrade requests this value plus one.
        /// </summary>
        private int _mJiYiLevel;
        /// <summary>
        /// Config id of the current level from GetJiYiCfgId; the next level's config is read at
        /// this id plus one.
        /// </summary>
        private int _cfgId;
        /// <summary>
        /// Gates both the button's look in SetUpgradeBtnEnable and the request in OnClickUpgrade.
        /// </summary>
        private bool _canUpdate;
        private GameObject _mJiYiTipsItem;
        private Camera _mMainCam2D;
        private Vector2 _mTipsBaseSize;
        /// <summary>
        /// Cleared when an upgrade request is sent and set again when the JiYiLevelChanged reply
        /// arrives, so extra clicks in between send nothing.
        /// </summary>
        private bool _mIsCanClickShengJi = true;

        /// <summary>
        /// Reapplied on each fill because a Hammers shortfall turns the cost label red.
        /// </summary>
        private readonly Color _costColor = new Color(1f, 1f, 1f,1f);

        public int CfgId
        {
            get { return _cfgId; }
            private set { _cfgId = value; }
        }

        public GameObject BeforeShengJi
        {
            get { return _mBeforeShengJi; }
        }

        public GameObject AfterShengJi
        {
            get { return _mAfterShengJi; }
        }

        private void Awake()
        {
            // Camera used by Update to cast rays from mouse presses.
            _mMainCam2D = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
            _mRoot = gameObject;

            FindObjs();
            AddDelegate();
        }

        private void FindObjs()
        {
            _mIconFrame = _mRoot.transform.Find("bnt_KeJi").gameObject;
            _mIcon = _mRoot.transform.Find("bnt_KeJi/ShuiTelvarel").gameObject;
            _mName = _mRoot.transform.Find("txt_Name").gameObject;
            _mCurEffectLabel = _mRoot.transform.Find("txt_DQxiaoGuo").gameObject;
            _mUpEffectLabel = _mRoot.transform.Find("txt_ShengJiXiaoGuo").gameObject;
            _mLevel = _mRoot.transform.Find("txt_DengJi").gameObject;
            _mUpgradeBtn = _mRoot.transform.Find("bnt_ShengJi").gameObject;
            _mCost = _mRoot.transform.Find("bnt_ShengJi/Cost").gameObject;
            _mCostLabel = _mRoot.transform.Find("bnt_ShengJi/Cost/txt_ShuLiang").gameObject;
            _mUpgradeLimit = _mRoot.transform.Find("bnt_ShengJi/txt_XianZhi").gameObject;
            _mDisableBtnMask = _mRoot.transform.Find("Mask ").gameObject;
            _mDisableBtnMask.SetActive(false);
            _mUpToMaxLevel = _mRoot.transform.Find("txt_Max").gameObject;
            // BeforeShengJi hangs under the upgrade button and AfterShengJi under the icon; both
            // carry ParticleFrontScript, start hidden and are exposed through the properties
            // above.
            _mBeforeShengJi = new GameObject("BeforeShengJi");
            _mBeforeShengJi.transform.parent = _mUpgradeBtn.transform;
            _mBeforeShengJi.transform.localScale = Vector3.one;
            _mBeforeShengJi.transform.localPosition = Vector3.zero;
            View.AddComponentIfNotExist<ParticleFrontScript>(_mBeforeShengJi);
            _mBeforeShengJi.SetActive(false);

            _mAfterShengJi = new GameObject("AfterShengJi");
            _mAfterShengJi.transform.parent = _mIcon.transform;
            _mAfterShengJi.transform.localScale = Vector3.one;
            _mAfterShengJi.transform.localPosition = Vector3.zero;
            View.AddComponentIfNotExist<ParticleFrontScript>(_mAfterShengJi);
            _mAfterShengJi.SetActive(false);

            // The tips object that Update hides on presses outside it.
            _mJiYiTipsItem = transform.Find("bnt_KeJi/JiYiTips").gameObject;
            _mTipsBaseSize = _mJiYiTipsItem.GetComponent<UISprite>().localSize;
        }

        private void AddDelegate()
        {
            // Static event, so RemoveDelegate unsubscribes it in OnDestroy; otherwise the event
            // would keep calling a destroyed cell.
            RoleEvent.JiYiLevelChanged += OnJiYiLevelUpgrade;
        }

        private void RemoveDelegate()
        {
            RoleEvent.JiYiLevelChanged -= OnJiYiLevelUpgrade;
            UIEventListener.Get(_mIcon).onClick = null;
            UIEventListener.Get(_mUpgradeBtn).onClick = null;
        }

        public void FillJiYiCell(EnumJiYiType jiYiType, int level)
        {
            // Runs Awake directly so the child references and the event hookup exist before the
            // code below uses them.
            Awake();
            gameObject.SetActive(true);
            _mBeforeShengJi.SetActive(false);
            _mAfterShengJi.SetActive(false);
            _mCost.SetActive(true);
            View.SetLabelColor(_mCostLabel, _costColor);
            _mJiYiType = jiYiType;
            _mJiYiLevel = level;
            // Starts true; the role level check, the Hammers check and the max-level branch may
            // each clear it before SetUpgradeBtnEnable reads it.
            _canUpdate = true;

            // The level-0 config is the baseline: effects show SkillValue minus the level-0
            // SkillValue. For example, 100 at level 0 and 130 now pass 30 to GetJiYiEffectName.
            var initCfgId = Singleton<JiYiSuoMgr>.Instance.GetJiYiCfgId(_mJiYiType, 0);
            var initCfg = CfgGenericity<JiYiCfg>.Get(initCfgId);

            _cfgId = Singleton<JiYiSuoMgr>.Instance.GetJiYiCfgId(_mJiYiType, _mJiYiLevel);
            var cfg = CfgGenericity<JiYiCfg>.Get(_cfgId);

            View.SetUISpriteName(_mIcon, cfg.SkillAtlas, cfg.SkillSprite, false, false);
            UIEventListener.Get(_mIconFrame).onClick = OnClickIconFrame;
           
            string name = Singleton<JiYiSuoMgr>.Instance.GetJiYiName(_mJiYiType);
            View.SetLabelText(_mName,name);

            List<string> curEffectList = new List<string>();
            // The list must hold at least two entries; items 0 and 1 fill the two color-tagged
            // parts of the label.
            curEffectList = Singleton<JiYiSuoMgr>.Instance.GetJiYiEffectName(_mJiYiType, cfg.SkillValue-initCfg.SkillValue);
            string curEffectJiachengyignwei = Utils.GetString(13016);
            // At level 0 the difference is zero, so item 0 becomes string 13081 and item 1 is
            // emptied.
            if (level==0)
            {
                curEffectList[0] = Utils.GetString(13081);
                curEffectList[1] = string.Empty;
            }
            string curEffectStr = NormalColor + curEffectJiachengyignwei + curEffectList[0] + "[-]" + AddtionColor 
                                  + ""+curEffectList[1] +"[-]";
            View.SetLabelText(_mCurEffectLabel, curEffectStr);
            View.SetLabelText(_mLevel,string.Format("LV.[27e833]{0}[-]",level));

            // Below MaxLev the next-level preview, cost and limits are shown; otherwise the button
            // and preview are hidden and the max label shown.
            if (level < cfg.MaxLev)
            {
                _mUpgradeBtn.SetActive(true);
                _mUpEffectLabel.SetActive(true);
                var nextCfg = CfgGenericity<JiYiCfg>.Get(_cfgId + 1);
                List<string> upEffectList = new List<string>();
                upEffectList = Singleton<JiYiSuoMgr>.Instance.GetJiYiEffectName(_mJiYiType, nextCfg.SkillValue-initCfg.SkillValue);
                string upEffectJiaChengYiWei = Utils.GetString(13019);
                string upEffectStr = NormalColor + upEffectJiaChengYiWei + upEffectList[0] + "[-]" + AddtionColor
                                     + "" + upEffectList[1] + "[-]";
                View.SetLabelText(_mUpEffectLabel, upEffectStr);

                // Runs before the Hammers check, so a stock shortfall can still clear _canUpdate
                // after the level check passes.
                HandleRoleLevelLimit(cfg.NeedRoleLevel);

                string showMoney = nextCfg.CostAmount.ToString();
                
                // Example: with Hammers 40 and CostAmount 50 the label turns red and no click
                // handler is assigned here.
                if (Singleton<RoleMgr>.Instance.Hammers < nextCfg.CostAmount)
                {
                    _canUpdate = false;
                    View.SetLabelColor(_mCostLabel,Color.red);
                }
                else
                {
                    UIEventListener.Get(_mUpgradeBtn).onClick = OnClickUpgrade;
                }

                View.SetLabelText(_mCostLabel, "x " + showMoney);
                _mUpToMaxLevel.SetActive(false);
            }
            else
            {
                _canUpdate = false;
                _mUpgradeBtn.SetActive(false);
                _mUpEffectLabel.SetActive(false);
                _mUpToMaxLevel.SetActive(true);
            }
            // The max branch activates _mUpToMaxLevel before this call, and SetUpgradeBtnEnable
            // reads that to keep the mask hidden.
            SetUpgradeBtnEnable(_canUpdate);
        }
        /// <summary>
        /// 点击升级
        /// </summary>
        private void OnClickUpgrade(GameObject go)
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            _mBeforeShengJi.SetActive(false);
            // A request goes out only if the last fill allowed upgrading and no earlier request is
            // still waiting for its reply.
            if (_canUpdate&&_mIsCanClickShengJi)
            {
                _mIsCanClickShengJi = false;
                Singleton<JiYiSuoMgr>.Instance.UpgradeJiYi(_mJiYiType, _mJiYiLevel + 1);
            }
        }
        /// <summary>
        /// 升级立即回复
        /// </summary>
        private void OnJiYiLevelUpgrade(SJiYiUpgrade msg)
        {
            // The lock is released on a failed reply too, so a failure does not leave the button
            // dead.
            _mIsCanClickShengJi = true;
            if (!msg.ActionResult)
            {
                GameDebug.LogError("技艺所升级失败!");
                return;
            }
            _mIsCanClickShengJi = true;
        }
        /// <summary>
        /// 设置升级按钮是否可用
        /// </summary>
        /// <param name="enable"></param>
        private void SetUpgradeBtnEnable(bool enable)
        {
            _mUpgradeBtn.GetComponent<UIButton>().SetState(enable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);

            //NGUI自身的lasystate没修改，所以需要特殊处理。
            _mUpgradeBtn.GetComponent<UIButton>().isEnabled = enable;
            // The BeforeShengJi effect follows the enabled state. The mask covers the button only
            // when it is disabled, and never while the max-level label shows.
            _mBeforeShengJi.SetActive(enable);
            _mDisableBtnMask.SetActive(!enable);
            if (_mUpToMaxLevel.activeSelf)
                _mDisableBtnMask.SetActive(false);
        }

        /// <summary>
        /// 判断玩家等级
        /// </summary>
        /// <param name="needRoleLevel"></param>
        private void HandleRoleLevelLimit(int needRoleLevel)
        {
            // Example: role level 20 against needRoleLevel 25 hides the cost group, shows the
            // limit label with 25 in red and clears _canUpdate.
            var roleLevel = Singleton<RoleMgr>.Instance.Level;
            if (roleLevel >= needRoleLevel)
            {
                _canUpdate = true;
                _mCost.SetActive(true);
                _mUpgradeLimit.SetActive(false);
            }
            else
            {
                _canUpdate = false;
                _mCost.SetActive(false);
                _mUpgradeLimit.SetActive(true);
                string lvStr = needRoleLevel.ToString();
                View.SetTextStrColor(ref lvStr, StringsConst.COLOUR_RED);
                string upgradeLimit = string.Format("指挥官等级达到\n{0}级后可继续升级", lvStr);
                View.SetLabelText(_mUpgradeLimit, upgradeLimit);
            }
        }

        /// <summary>
        /// 点击头像查看提示
        /// </summary>
        private void OnClickIconFrame(GameObject go)
        {
            // The text id is the base constant plus (_mJiYiType - 1); with commonTipsValue at 0
            // the *4 term adds nothing, so a type value of 3 reads base + 2.
            var infoId = StringsConst.JI_YI_TIPS_TONG_YONG_TONG_SHUAI;

            var commonTipsValue = 0;
            var index = (int) _mJiYiType - 1;
            infoId += (commonTipsValue)*4 + index;

            // Turns literal backslash-n sequences in the stored text into real line breaks.
            var strInfo = Utils.GetString(infoId).Replace("\\n", "\n");
            AlertBox.Show(strInfo,54,54,54,255);
        }

        private void OnDestroy()
        {
            RemoveDelegate();
        }

        private void Update()
        {
            // Each left press casts a ray up to 200 units from the UI camera. Only a first hit
            // named JiYiTips keeps the tips open; a miss or any other hit hides them.
            if (Input.GetMouseButtonDown(0))
            {
                var mouse = Input.mousePosition;
                mouse.z = 0;
                var ray = _mMainCam2D.ScreenPointToRay(mouse);
                RaycastHit outHit;
                var isHit = Physics.Raycast(ray, out outHit, 200);

                if (isHit)
                {
                    if (outHit.collider.gameObject.name.Equals("JiYiTips"))
                    {
                        return;
                    }
                }
                HideJiYiTipsObj();
            }
        }

        private void HideJiYiTipsObj()
        {
            _mJiYiTipsItem.SetActive(false);
        }
    }
}
