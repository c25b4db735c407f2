/*
 * Lets a clan manager edit the clan's join condition, minimum level and icon, and dissolve the
 * clan. Awake caches the child widgets, wires the buttons and fills the panel once from
 * ClanMgr.Instance.ClanData. The three properties below update their label and arrow buttons
 * whenever they are assigned, so every change goes through them. Confirm sends the current three
 * values with QuestCClanChangeSetup. The dismiss path asks for confirmation before
 * QuestCClanDissolve. Server replies arrive through ClanMgr events, which the LeagueManageView
 * base subscribes only while the panel is shown.
 */
using System;
using System.Linq;
using UnityEngine;
using static Assets.Scripts.Public.Utils;
using cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;
using Assets.Scripts.UI;

namespace Assets.Scripts.League
{
    public class UILeagueInConfigPanel : LeagueManageView
    {
        /// <summary>
        /// Lowest level the arrows step to: the button wired to LevelLimit - 1 hides once the value
        /// is 10 or below.
        /// </summary>
        const int _minLevelLimit = 10;

        GameObject Root;
        UISprite _icon;
        UILabel _txt_State;
        UILabel _txt_ZHGDengJi;
        GameObject _btn_Confirm;
        GameObject _btn_Dismiss;
        GameObject _btn_ChangeIcon;
        GameObject _btn_JionUp;
        GameObject _btn_JionDown;
        GameObject _btn_LevelLimUp;
        GameObject _btn_LevelLimDown;

        /// <summary>
        /// Backing field; assign through CurJoinCondition so the label and arrows stay in step with
        /// it.
        /// </summary>
        EnumClanJoinCondition _curJoinCondition;
        /// <summary>
        /// The setter keeps the arrows inside 0..2: the button that steps down hides at 0 and the
        /// one that steps up hides at 2. For example, value 2 leaves only _btn_JionUp visible.
        /// </summary>
        EnumClanJoinCondition CurJoinCondition
        {
            get
            {
                return _curJoinCondition;
            }
            set
            {
                _curJoinCondition = value;
                _txt_State.text = ShowJoinLimit(_curJoinCondition);
                _btn_JionUp.SetActive((int)_curJoinCondition > 0);
                _btn_JionDown.SetActive((int)_curJoinCondition < 2);
            }
        }

        /// <summary>
        /// Default upper bound, replaced in UpdatePanel by the highest RoleUpLevelCfg key before
        /// the level is first shown.
        /// </summary>
        int _maxLevelLimit = 99;
        int _levelLimit;
        /// <summary>
        /// The setter rewrites the level label and hides the decreasing arrow (_btn_LevelLimUp) at
        /// _minLevelLimit or below and the increasing arrow at _maxLevelLimit or above. For
        /// example, with a max of 99, level 99 shows only the decreasing arrow.
        /// </summary>
        int LevelLimit
        {
            get
            {
                return _levelLimit;
            }

            set
            {
                _levelLimit = value;
                _txt_ZHGDengJi.text = "指挥官" + _levelLimit + "级";
                _btn_LevelLimUp.SetActive(_levelLimit > _minLevelLimit);
                _btn_LevelLimDown.SetActive(_levelLimit < _maxLevelLimit);
            }
        }
        int _iconID;
        /// <summary>
        /// The setter looks up the AvatarCfg entry for the id and shows its atlas sprite, so the
        /// icon on screen follows the stored id.
        /// </summary>
        public int IconID
        {
            get
            {
                return _iconID;
            }

            set
            {
                _iconID = value;
                AvatarCfg aCfg = CfgGenericity<AvatarCfg>.Get(_iconID);
                View.SetUiSpriteName(_icon, aCfg.AtlasUrl, aCfg.IconUrl);
            }
        }

        /// <summary>
        /// Caches widgets by child path and fills the panel here, once per instance; onShow does
        /// not refresh it, so the values reflect ClanData as it was when the panel was created.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);

            Root = this.gameObject;
            _icon = Root.FindChildGameObject("MyIcon/Icon").GetComponent<UISprite>();
            _txt_State = Root.FindChildGameObject("txt_State").GetComponent<UILabel>();
            _txt_ZHGDengJi = Root.FindChildGameObject("txt_ZHGDengJi").GetComponent<UILabel>();
            _btn_Confirm = Root.FindChildGameObject("btn_Confirm");
            _btn_Dismiss = Root.FindChildGameObject("btn_Dismiss");
            _btn_ChangeIcon = Root.FindChildGameObject("btn_EditIcon");
            _btn_JionUp = Root.FindChildGameObject("JoinLimit/btn_Left");
            _btn_JionDown = Root.FindChildGameObject("JoinLimit/btn_Right");
            _btn_LevelLimUp = Root.FindChildGameObject("LevelLimit/btn_Left");
            _btn_LevelLimDown = Root.FindChildGameObject("LevelLimit/btn_Right");

            AddButtonEvent();
            UpdatePanel();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide();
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
        /// Called by LeagueManageView on show; EventRemove below drops the same handlers on hide
        /// and destroy, so replies are handled only while the panel is visible.
        /// </summary>
        protected override void EventResgit()
        {
            base.EventResgit();
            ClanMgr.Instance.OnClanChangeSetupEven += OnLeagueChangeSetupEven;
            ClanMgr.Instance.OnClanDissolveEven += OnLeagueDissolveEven;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            ClanMgr.Instance.OnClanChangeSetupEven -= OnLeagueChangeSetupEven;
            ClanMgr.Instance.OnClanDissolveEven -= OnLeagueDissolveEven;
        }

        void AddButtonEvent()
        {
            UIEventListener.Get(_btn_JionUp).onClick = (btn) => { ChangeJoinLimit(false); };
            UIEventListener.Get(_btn_JionDown).onClick = (btn) => { ChangeJoinLimit(true); };
            UIEventListener.Get(_btn_LevelLimUp).onClick = (btn) => { ShowLevelLimit(LevelLimit - 1); };
            UIEventListener.Get(_btn_LevelLimDown).onClick = (btn) => { ShowLevelLimit(LevelLimit + 1); };
            UIEventListener.Get(_btn_ChangeIcon).onClick = OnChangeIconClick;
            UIEventListener.Get(_btn_Confirm).onClick = OnConfirmClick;
            UIEventListener.Get(_btn_Dismiss).onClick = OnDisMissClick;
        }

        /// <summary>
        /// Order matters: _maxLevelLimit is read from RoleUpLevelCfg before ShowLevelLimit, so the
        /// LevelLimit setter compares against the real maximum when it decides arrow visibility.
        /// </summary>
        void UpdatePanel()
        {
            IconID = ClanMgr.Instance.ClanData.ImageID;
            CurJoinCondition = ClanMgr.Instance.ClanData.LimitAllowApply;
            _btn_Dismiss.SetActive(CanShowDismiss());
            _maxLevelLimit = CfgGenericity<RoleUpLevelCfg>.GetAll().Keys.Max();
            ShowLevelLimit(ClanMgr.Instance.ClanData.LimitLevel);
        }

        /// <summary>
        /// True only when the current role's entry in ClanData.Items has Official Leader3; RoleId
        /// is used directly as the key.
        /// </summary>
        bool CanShowDismiss()
        {
            return ClanMgr.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official == EnumClanOfficial.Leader3;
        }

        /// <summary>
        /// Steps the condition index by one within 0..2. For example, 1 with isAdd gives 2, while 2
        /// with isAdd stays 2 because 2 + 1 &lt; 3 fails, and 0 without isAdd stays 0. The result
        /// goes through CurJoinCondition to refresh the label and arrows.
        /// </summary>
        void ChangeJoinLimit(bool isAdd)
        {
            int curIndex = (int)_curJoinCondition;
            if (curIndex < 0 || curIndex > 3)
            {
                Debug.LogError("UILeagueInConfigPanel------>[ShowJoinLimit] Index Valid!");
            }
            if (isAdd)
            {
                if (curIndex + 1 < 3)
                {
                    curIndex += 1;
                }
            }
            else
            {
                if (curIndex > 0)
                {
                    curIndex -= 1;
                }
            }
            CurJoinCondition = (EnumClanJoinCondition)curIndex;
        }

        /// <summary>
        /// Routes the new level through LevelLimit so the label and arrows update; the arrow
        /// buttons call this with one step either way.
        /// </summary>
        void ShowLevelLimit(int level)
        {
            if (level >= _minLevelLimit || level <= _maxLevelLimit)
            {
                LevelLimit = level;
            }
            else
            {
                Debug.Log("UILeagueInConfigPanel------>[ShowJoinLimit] LevelLimit Valid!");
            }
        }

        /// <summary>
        /// Maps each of the three join conditions to its display text; any other value yields
        /// "ERROR".
        /// </summary>
        string ShowJoinLimit(EnumClanJoinCondition enType)
        {
            string describe = string.Empty;
            switch (enType)
            {
                case EnumClanJoinCondition.Allow:
                    describe = "允许加入";
                    break;
                case EnumClanJoinCondition.Apply:
                    describe = "申请加入";
                    break;
                case EnumClanJoinCondition.Refuse:
                    describe = "拒绝加入";
                    break;
                default:
                    describe = "ERROR";
                    break;
            }
            return describe;
        }

        /// <summary>
        /// Opens the shared icon picker; OnIconSelected applies the chosen id locally only, and
        /// nothing is sent until Confirm.
        /// </summary>
        void OnChangeIconClick(GameObject go)
        {
            ShowIconSelectPanel(typeof(UILeagueInConfigPanel), OnIconSelected);
        }

        void OnIconSelected(int iconID)
        {
            IconID = iconID;
        }

        /// <summary>
        /// Sends the edited values in one request; the outcome comes back through
        /// OnLeagueChangeSetupEven.
        /// </summary>
        void OnConfirmClick(GameObject go)
        {
            ClanMgr.Instance.QuestCClanChangeSetup(CurJoinCondition, LevelLimit, IconID);
        }

        /// <summary>
        /// Dissolving is refused while the clan has more than one member, so only a one-member clan
        /// reaches the confirmation box, whose callback sends the request.
        /// </summary>
        void OnDisMissClick(GameObject go)
        {
            if (ClanMgr.Instance.ClanData.Items.Count > 1)
            {
                AlertBox.Show("联盟当前人数大于1，不能解散。");
                return;
            }
            MessageBoxShort.Show("联盟解散后将不能恢复，是否解散联盟？", OnDisMissConfirmClick);
        }

        void OnDisMissConfirmClick()
        {
            ClanMgr.Instance.QuestCClanDissolve();
        }

        /// <summary>
        /// Handler for the setup reply: arg is cast to SClanChangeSetup, and success and failure
        /// show different alerts. The panel keeps the edited values either way.
        /// </summary>
        void OnLeagueChangeSetupEven(object arg)
        {
            SClanChangeSetup info = (SClanChangeSetup)arg;
            if (info.bSuccess)
            {
                AlertBox.Show("修改成功", 54, 54, 54, 255);
            }
            else
            {
                AlertBox.Show("修改失败");
            }
        }

        /// <summary>
        /// On a successful dissolve, closes both clan panels and shows LeagueMainView; a failed
        /// reply changes nothing.
        /// </summary>
        void OnLeagueDissolveEven(object arg)
        {
            SClanDissolve info = (SClanDissolve)arg;
            if (info.bSuccess)
            {
                ViewManager.Ins.Destroy<UILeagueInMainPanel>();
                ViewManager.Ins.Destroy<UILeagueMainPanel>();
                LeagueMainView.ShowView();
            }
        }
    }
}
