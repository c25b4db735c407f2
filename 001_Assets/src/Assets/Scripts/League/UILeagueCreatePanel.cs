/*
 * Clan creation form. The player types a name, can pick an emblem through the inherited icon
 * selector, and presses create. OnCreateClick validates the input in a fixed order, asks for
 * confirmation, then sends the icon id and name to ClanMgr. On ClanMgr's create event, success
 * destroys the main league panel and calls this view's ShowView, while failure shows an alert. The
 * emblem id is stored in _iconId; the _IconID property fills a default on first read and redraws
 * the emblem on every write.
 */
using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.MsgAlert;
using GameServer.Proto.Protocol;
using Assets.Scripts.Role;
using System.Collections.Generic;

namespace Assets.Scripts.League
{
    public class UILeagueCreatePanel : LeagueMainView
    {
        #region [VARIABLES]

        /// <summary>
        /// Panel Root
        /// </summary>
        GameObject Root;
        UIInput _txt_Input;

        GameObject _leagueIcon;

        UISprite _costIcon;

        UILabel _txt_CostValue;

        GameObject _btn_ChangeIcon;

        GameObject _btn_Create;


        List<int> _leagueIconSet = new List<int>();
        #endregion


        #region Prop


        /// <summary>
        /// A value of 0 means no emblem has been chosen yet, and the property getter treats it as
        /// unset.
        /// </summary>
        int _iconId;
        int _IconID
        {
            get
            {
                if (_iconId == 0)
                {
                    // The default is the first AvatarCfg key above 1000, in the key collection's
                    // enumeration order. First throws if no key qualifies.
                    _iconId = cfg.CfgGenericity<cfg.AvatarCfg>.All.Keys.First(t => t > 1000);
                    Debug.Log("Default Icon!");
                }
                return _iconId;
            }
            set
            {
                _iconId = value;
                // Setting the id through the property keeps the displayed emblem in step with the
                // stored id.
                UpdateIcon(_iconId);
            }
        }

        #endregion

        #region [INIT]

        /// <summary>
        /// Awake
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Assets.Scripts.UI.ViewManager.Ins.addView(this);
            Root = gameObject;
            _txt_Input = Root.FindChildGameObject("txt_Input").GetComponent<UIInput>();
            _leagueIcon = Root.FindChildGameObject("LeagueIcon");
            _costIcon = Root.FindChildGameObject("CostIcon").GetComponent<UISprite>();
            _txt_CostValue = Root.FindChildGameObject("txt_CostValue").GetComponent<UILabel>();
            _btn_ChangeIcon = Root.FindChildGameObject("btn_ChangeIcon");

            _btn_Create = Root.FindChildGameObject("btn_Create");

            AddButtonEvent();
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);
            UpdatePanel();
        }

        protected override void onHide(System.Type childView = null)
        {
            base.onHide(null);
        }

        protected override void onDestroy()
        {
            base.onDestroy();
        }

        protected override void onInit()
        {
            base.onInit();
        }

        /// <summary>
        /// The create-result handler is attached and detached alongside the base class's own
        /// registrations.
        /// </summary>
        protected override void EventRegister()
        {
            base.EventRegister();
            Singleton<ClanMgr>.Instance.OnClanCreateEvent += OnLeagueCreateDown;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ClanMgr>.Instance.OnClanCreateEvent -= OnLeagueCreateDown;
        }

        #endregion
        #region Add Button Event

        /// <summary>
        /// Add Event For Button
        /// </summary>
        private void AddButtonEvent()
        {
            UIEventListener.Get(_btn_ChangeIcon).onClick = OnIconChange;

            UIEventListener.Get(_btn_Create).onClick = OnCreateClick;
        }

        #endregion

        #region UPDATE

        /// <summary>
        /// Update Panel
        /// </summary>
        void UpdatePanel()
        {
            _txt_CostValue.text = Consts.LeagueCreateDiamondCost.ToString();
            // Reading _IconID here fills in the default and draws it. Once an id is set, the
            // setter has already drawn it, so later shows skip this step.
            if (_iconId == 0)
                UpdateIcon(_IconID);
        }

        void UpdateIcon(int id)
        {
            // Frame is looked up, but only the icon sprite changes.
            UISprite icon = _leagueIcon.FindChildGameObject("Icon").GetComponent<UISprite>();
            UISprite frame = _leagueIcon.FindChildGameObject("Frame").GetComponent<UISprite>();
            AvatarCfg avatarCfg = CfgGenericity<cfg.AvatarCfg>.Get(id);
            View.SetUiSpriteName(icon, avatarCfg.AtlasUrl, avatarCfg.IconUrl);
            Debug.Log("UpdateIcon,ID: " + id);
        }

        #endregion
        #region [INSTANTIATING]


        #endregion

        #region  On clcik

        void OnCreateClick(GameObject go)
        {
            // Checks run in order and stop at the first match: same day as the last clan leave,
            // then an empty or placeholder name, illegal characters, sensitive words, and finally
            // the cost. The confirmation box appears only when all of them pass.
            if (CheckSameDay(RoleMgr.Instance.ClanLastLeave, RoleMgr.SystemTimeNow.Ticks, 5))
            {
                MsgAlert.AlertBox.Show("明天才能创建联盟", true);
            }
            else if (string.IsNullOrEmpty(_txt_Input.value) || _txt_Input.value == "请输入联盟名称")
            {
                MsgAlert.AlertBox.Show("请输入名称", true);
            }
            else if (IsContailUnVaildSymbol(_txt_Input.value))
                MsgAlert.AlertBox.Show("名字包含有非法字符", true);
            else if (IsContailSensitiveWord(_txt_Input.value))
                MsgAlert.AlertBox.Show("名字包含有非法字眼", true);
            else if (CanCreateLeague())
            {
                // The confirm callback runs OnConfrimCreate, which reads the input again at that
                // moment. The name sent is therefore whatever the field holds when the player
                // confirms.
                MessageBoxShort.Show(string.Format("是否花费[d8ce1a]500[-]钻石创建联盟\"{0}\"?", _txt_Input.value), () =>
                {
                    OnConfrimCreate();
                }, true);
            }
        }

        private bool CanCreateLeague()
        {
            if (string.IsNullOrEmpty(_txt_Input.value))
            {
                MsgAlert.AlertBox.Show("请输入联盟名字", 54, 54, 54, 255);
                return false;
            }

            // Yuanbao is compared with the same constant shown in the cost label; for example, 499
            // against a cost of 500 fails.
            if (RoleMgr.Instance.Yuanbao < Consts.LeagueCreateDiamondCost)
            {
                ShowNotEnoughDiamond(0);
                return false;
            }

            return true;

        }

        void OnConfrimCreate()
        {
            // This reads the property, so an unset emblem falls back to the default id.
            Singleton<ClanMgr>.Instance.QuestCClanCreate(_IconID, _txt_Input.value);
        }

        void OnIconChange(GameObject go)
        {
            // The selector receives this panel's type and calls OnIconSelected with the chosen id,
            // which goes through the redrawing setter.
            ShowIconSelectPanel(typeof(UILeagueCreatePanel), OnIconSelected);
        }

        void OnIconSelected(int iconID)
        {
            _IconID = iconID;
        }

        void NameInput()
        {

        }

        private bool IsContailUnVaildSymbol(string str)
        {
            // The regex accepts one or more characters that are all ASCII letters, digits,
            // underscores or CJK ideographs from U+4E00 to U+9FA5. Any other character, such as a
            // space or punctuation, makes the method return true. For example, "Clan_1" passes and
            // "Clan 1" is flagged.
            Regex r = new Regex(@"^[a-zA-Z0-9_\u4e00-\u9fa5]+$");
            if (r.IsMatch(str))
                return false;
            else
                return true;
        }
        private bool IsContailSensitiveWord(string str)
        {
            // The check is delegated to the SensitiveWordMgr singleton.
            return Singleton<Assets.Scripts.Resource.SensitiveWordMgr>.Instance.ContainsSensitiveWord(str);
        }

        void OnLeagueCreateDown(object arg)
        {
            // The cast assumes the payload is an SClanCreate.
            SClanCreate sClanCreate = (SClanCreate)arg;

            if (sClanCreate.bSuccess)
            {
                // The main league panel is destroyed before this view's inherited ShowView is
                // called.
                ViewManager.Ins.Destroy<UILeagueMainPanel>();
                ShowView();
            }
            else
                MsgAlert.AlertBox.Show("创建失败!", true);
        }

        #endregion

    }
}
