/*
 * Shows the player's own clan: a header with name, level, ID, member count, notice, funds and
 * icon, a member list, and buttons that open the clan's sub-panels. Awake caches the child
 * objects, wires the buttons and fills the panel once. EventRegister, which runs on show,
 * subscribes to ClanMgr and ChatMgr events, and EventRemove, which runs on hide and destroy,
 * detaches them. Each member row is a GameObject named after the member's user ID. Event handlers
 * use that name to find a single row and redraw it, or they reload the whole panel. All displayed
 * data is read from Singleton<ClanMgr>.Instance.ClanData, whose Items are indexed by user ID.
 */
using Assets.Scripts.Chat;
using Assets.Scripts.Friend;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Public;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Chat;
using Assets.Scripts.MsgAlert;
using System;
using UnityEngine;

namespace Assets.Scripts.League
{
    /// <summary>
    /// Only a player with a non-zero ClanID reaches this panel through ShowView, and much of this
    /// class indexes ClanData.Items by the player's own RoleId.
    /// </summary>
    public class UILeagueMyPanel : LeagueMainView
    {
        #region - UIObject -

        private GameObject Root;
        private GameObject _scrollView;
        private GameObject _listGrid;

        private UILabel _txt_LeagueName; 
        private UILabel _txt_LeagueLevel;
        private UILabel _txt_LeagueID;  
        private UILabel _txt_LeagueMemberNum;
        private UILabel _txt_LeagueNotice;
        private UILabel _txt_LeagueMoney; 

        private GameObject _LMIcon;
        private GameObject _btn_LeagueContribute;
        private GameObject _btn_LeagueManage;
        private GameObject _btn_LeagueQuit;
        private GameObject _btn_LMShop;
        private GameObject _btn_Camp;
        private GameObject _btn_LMLog; 
        private GameObject _btn_LMTech;
        private GameObject _btn_LMWar;
        private GameObject _uiTitle;

        #endregion - UIObject -

        #region - method - LIFE -

        /// <summary>
        /// The panel registers with ViewManager before any lookups are made. Every named child must
        /// exist in the prefab, because a failed lookup would break the GetComponent calls that
        /// follow.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = gameObject;
            _scrollView = Root.FindChildGameObject("scrollGrid_LeagueList");
            _listGrid = _scrollView.FindChildGameObject("Grid");

            _txt_LeagueName = Root.FindChildGameObject("txt_LeagueName").GetComponent<UILabel>();
            _txt_LeagueLevel = Root.FindChildGameObject("txt_LeagueLevel").GetComponent<UILabel>();
            _txt_LeagueID = Root.FindChildGameObject("txt_LeagueID").GetComponent<UILabel>();
            _txt_LeagueMemberNum = Root.FindChildGameObject("txt_LeagueMemberNum").GetComponent<UILabel>();
            _txt_LeagueNotice = Root.FindChildGameObject("txt_LeagueNotice").GetComponent<UILabel>();
            _txt_LeagueMoney = Root.FindChildGameObject("txt_LeagueMoney").GetComponent<UILabel>();
  
            _LMIcon = Root.FindChildGameObject("LMIcon");
            _btn_LeagueContribute = Root.FindChildGameObject("btn_LeagueContribute");
            _btn_LeagueManage = Root.FindChildGameObject("btn_LeagueManage");
            _btn_LeagueQuit = Root.FindChildGameObject("btn_LeagueQuit");
            _btn_LMShop = Root.FindChildGameObject("btn_LMShop");
            _btn_Camp = Root.FindChildGameObject("btn_Camp");
            _btn_LMLog = Root.FindChildGameObject("btn_LMLog");
            _btn_LMTech = Root.FindChildGameObject("btn_LMTech");
            _btn_LMWar = Root.FindChildGameObject("btn_LMWar");

            // The title panel's root is kept so that child views can be given a depth above it.
            UITitlePanel uiTitle = UITitlePanel.AttachTo(Root);
            _uiTitle = uiTitle.UITitleRoot;
            uiTitle.SetMenuVisible(true);

            // Buttons are wired before the first fill. Later fills only change labels and
            // visibility, so the handlers stay valid.
            AddButtonEvent();
            UpdatePanel();
        }

        #endregion - method - LIFE -

        #region - method - onXXX -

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
        /// Each += here has a matching -= in EventRemove. Without it, a hidden or destroyed panel
        /// would keep receiving clan events.
        /// </summary>
        protected override void EventRegister()
        {
            base.EventRegister();
            Singleton<ChatMgr>.Instance.OnSGetInfo += OnGetMemberInfo;

            Singleton<ClanMgr>.Instance.OnClanKickOthersEven += OnKickOtherEven;
            Singleton<ClanMgr>.Instance.OnClanQuitEven += OnLeagueQuitEven;
            Singleton<ClanMgr>.Instance.OnClanUpgradeEven += OnLeagueUpgradeEven;
            Singleton<ClanMgr>.Instance.OnClanDonateEven += OnLeagueDonateEven;
            Singleton<ClanMgr>.Instance.OnClanChangeOfficialEven += OnLeagueRankChangeEven;
            Singleton<ClanMgr>.Instance.OnClanSelfKickEven += OnLeagueSelfKickEven;
            Singleton<ClanMgr>.Instance.OnClanUpdatePanel += OnClanUpdatePenl;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            Singleton<ChatMgr>.Instance.OnSGetInfo -= OnGetMemberInfo;

            Singleton<ClanMgr>.Instance.OnClanKickOthersEven -= OnKickOtherEven;
            Singleton<ClanMgr>.Instance.OnClanQuitEven -= OnLeagueQuitEven;
            Singleton<ClanMgr>.Instance.OnClanUpgradeEven -= OnLeagueUpgradeEven;
            Singleton<ClanMgr>.Instance.OnClanDonateEven -= OnLeagueDonateEven;
            Singleton<ClanMgr>.Instance.OnClanChangeOfficialEven -= OnLeagueRankChangeEven;
            Singleton<ClanMgr>.Instance.OnClanSelfKickEven -= OnLeagueSelfKickEven;
            Singleton<ClanMgr>.Instance.OnClanUpdatePanel -= OnClanUpdatePenl;
        }

        /// <summary>
        /// The player has been removed from the clan. ShowView destroys this panel and, since
        /// ClanID should now be 0, opens the clan list.
        /// </summary>
        private void OnLeagueSelfKickEven(object arg)
        {
            SClanRemove msg = (SClanRemove)arg;
            ShowView();
        }

        #endregion - method - onXXX -

        #region - method - UI事件 -

        private void AddButtonEvent()
        {
            UIEventListener.Get(_btn_LeagueManage).onClick = (btn) =>
            {
                ViewManager.Ins.ShowChildView<UILeagueInMainPanel>(typeof(UILeagueMyPanel));
            };

            UIEventListener.Get(_btn_LeagueContribute).onClick = (btn) =>
            {
                // Contributions are limited to once per 05:00-based day, using the player's own
                // member entry's LastContributeTime.
                if (CheckSameDay(Singleton<ClanMgr>.Instance.ClanData.Items[Singleton<RoleMgr>.Instance.RoleId].LastContributeTime, RoleMgr.SystemTimeNow.Ticks, 5))
                {
                    AlertBox.Show("请明天再捐献");
                    return;
                }

                // The contribute panel is opened ten depth units above the title panel so that it
                // draws on top of it.
                int _panelDepth = _uiTitle.GetComponent<UIPanel>().depth;
                ViewManager.Ins.ShowChildView<UILeagueContributePanel>(typeof(UILeagueMyPanel), _panelDepth + 10);
            };

            UIEventListener.Get(_btn_LeagueQuit).onClick = (btn) =>
            {
                // The confirmation box calls OnQuitLeague only when the player confirms.
                MessageBoxShort.Show("退出联盟后今日将不能再次加入联盟，是否退出联盟？", OnQuitLeague);
            };

            UIEventListener.Get(_btn_LMWar).onClick = (btn) =>
            {
                // With openLevel 0, any role level above 0 opens the war screen. This panel is
                // then destroyed rather than kept as its parent.
                int openLevel = 0;
                if (Singleton<RoleMgr>.Instance.Level > openLevel)
                {
                    ViewManager.Ins.ShowView<UILeagueWarMain>(LAYER_WAITTING);
                    ViewManager.Ins.Destroy<UILeagueMyPanel>();
                }
                else
                {
                    AlertBox.Show(string.Format("联盟战争需要指挥官等级达到{0}级才能开启", openLevel), 54, 54, 54, 255);
                }
            };

            UIEventListener.Get(_btn_LMLog).onClick = (btn) =>
            {
                ViewManager.Ins.ShowChildView<UILeagueLogPanel>(typeof(UILeagueMyPanel));
            };

            UIEventListener.Get(_btn_LMTech).onClick = (btn) =>
            {
                ViewManager.Ins.ShowChildView<UILeagueTechPanel>(typeof(UILeagueMyPanel));
            };

            UIEventListener.Get(_btn_Camp).onClick = (btn) =>
                {
                    ViewManager.Ins.ShowChildView<UILeagueHeroRentPanel>(typeof(UILeagueMyPanel));
                };

            // The shop is opened as the clan shop and is told it came from this panel.
            UIEventListener.Get(_btn_LMShop).onClick = (btn) =>
            {
                UIShop.InParam param = new UIShop.InParam();
                param.fromWhich = FromWhichPanel.UILeagueMyPanel;
                param.shopType = EnumShopType.EnumShop_Clan;
                ViewManager.Ins.ShowView<UIShop>(LAYER_WAITTING, param);
            };
        }

        #endregion - method - UI事件 -

        #region - method - 界面元素更新 -

        /// <summary>
        /// Redraws the header and rebuilds the member list, and is used whenever the whole clan may
        /// have changed.
        /// </summary>
        private void UpdatePanel()
        {
            SelfInfoLoad();
            LoadPlayerList();
        }

        private void SelfInfoLoad()
        {
            SClanAllData clanInfo = Singleton<ClanMgr>.Instance.ClanData;
            ClanConfigCfg clanCfg = CfgGenericity<ClanConfigCfg>.Get(clanInfo.Level);
            // Reading the player's own official rank requires the RoleId to be present in
            // ClanData.Items.
            EnumClanOfficial rankOfficial = clanInfo.Items[Singleton<RoleMgr>.Instance.RoleId].Official;

            UISprite _spr_ClanIcon = _LMIcon.FindChildGameObject("LianMengIcon").GetComponent<UISprite>();
            AvatarCfg clanIconInfo = CfgGenericity<AvatarCfg>.Get(Singleton<ClanMgr>.Instance.ClanData.ImageID);
            SetUiSpriteName(_spr_ClanIcon, clanIconInfo.AtlasUrl, clanIconInfo.IconUrl);

            // Normal members see the quit button, and officials see the manage button instead.
            // Only one of the two is ever visible.
            _btn_LeagueQuit.SetActive(CanShowQuit());
            _btn_LeagueManage.SetActive(!CanShowQuit());

            _txt_LeagueName.text = clanInfo.Name;
            _txt_LeagueLevel.text = "联盟等级：" + clanInfo.Level.ToString();
            _txt_LeagueID.text = "联盟ID   ：" + clanInfo.ClanID.ToString();
            // The current count is the number of member entries; the limit comes from the level's
            // ClanConfigCfg.
            _txt_LeagueMemberNum.text = string.Format("联盟成员：{0}/{1}", clanInfo.Items.Count, clanCfg.LimitItemsCount);
            // A null notice is shown as a single space rather than being left unset.
            _txt_LeagueNotice.text = clanInfo.StrNotice == null ? " " : clanInfo.StrNotice;
            _txt_LeagueMoney.text = "联盟资金   ：" + clanInfo.Money.ToString();
        }

        private void LoadPlayerList()
        {
            // Builds the rows from ClanMgr.SortedMeneberList in a coroutine, using
            // LoadPlayerElement to fill rows and ClickElement for clicks.
            StartCoroutine(IEShowListInGrid<MsgItemClanMember>(_listGrid, ClanMgr.SortedMeneberList, LoadPlayerElement, ClickElement));
        }

        private void LoadPlayerElement(GameObject mitem, MsgItemClanMember info)
        {
            // The row name is the user ID, which ClickElement, OnLeagueDonateEven and
            // UpdateElement rely on to find a member's row.
            mitem.name = info.UserID.ToString();

            UISprite _spr_Icon = mitem.FindChildGameObject("PlayerIcon/PlayerIcon").GetComponent<UISprite>();
            UILabel _txt_Level = mitem.FindChildGameObject("Sign/txt_Level").GetComponent<UILabel>();
            UILabel _txt_VIP = mitem.FindChildGameObject("txt_VIP").GetComponent<UILabel>();

            GameObject _spt_PlayerMan = mitem.FindChildGameObject("Man");
            GameObject _spt_PlayerWoman = mitem.FindChildGameObject("Woman");

            UILabel _txt_TodayValue = mitem.FindChildGameObject("txt_TodayValue").GetComponent<UILabel>();
            UILabel _txt_HistoryValue = mitem.FindChildGameObject("txt_HistoryValue").GetComponent<UILabel>();
            UILabel _txt_PlayerName = mitem.FindChildGameObject("txt_PlayerName").GetComponent<UILabel>();
            UILabel _txt_PowerNum = mitem.FindChildGameObject("txt_PowerNum").GetComponent<UILabel>();
            UILabel _txt_Rank = mitem.FindChildGameObject("txt_Rank").GetComponent<UILabel>();
            UILabel _txt_LastLogin = mitem.FindChildGameObject("txt_LastLogin").GetComponent<UILabel>();

            // A zero head image ID skips the lookup and leaves the sprite as it was.
            AvatarCfg _spt_PlayerIcon = info.ImageHeadID != 0 ? CfgGenericity<AvatarCfg>.Get(info.ImageHeadID) : null;
            if (_spt_PlayerIcon != null)
            {
                SetUiSpriteName(_spr_Icon, _spt_PlayerIcon.AtlasUrl, _spt_PlayerIcon.IconUrl);
            }
            _txt_Level.text = info.Level.ToString();
            _txt_VIP.text = info.VipLv.ToString();

            // Sex true shows the male marker and false shows the female marker.
            _spt_PlayerMan.SetActive(info.Sex);
            _spt_PlayerWoman.SetActive(!info.Sex);

            _txt_TodayValue.text = "今日贡献：" + info.CurContriBute.ToString();
            // Shown as "remaining/total", for example 40/120 when 80 of 120 historical points have
            // been used.
            _txt_HistoryValue.text = string.Format("历史贡献：{0}/{1}", info.SurplusContriBute.ToString(), info.HisContriBute.ToString());
            _txt_PlayerName.text = info.NickName == null ? string.Empty : info.NickName;
            _txt_PowerNum.text = "战斗力：" + info.Power.ToString();
            _txt_Rank.text = View.RankToString(info.Official);
            _txt_LastLogin.text = info.bOnline ? "在线" : "离线";
        }

        /// <summary>
        /// Clicking another member sends a request for their info. The reply arrives through
        /// OnSGetInfo and opens the player check panel.
        /// </summary>
        private void ClickElement(UnityEngine.GameObject btn)
        {
            //show the playerinfo
            long IDTarget;
            // A name that fails to parse leaves 0, which is ignored just like the player's own ID.
            long.TryParse(btn.name, out IDTarget);
            if (IDTarget != 0 && IDTarget != Singleton<RoleMgr>.Instance.RoleId)
            {
                Singleton<ChatMgr>.Instance.GetUserInfo(IDTarget);
            }
        }

        private void OnQuitLeague()
        {
            Singleton<ClanMgr>.Instance.QuestCClanDissolve();
        }

        private void OnGetMemberInfo(SGetInfo msg)
        {
            UIPlayerCheckPanel.ShowView<UILeagueMyPanel>(msg);
        }

        /// <summary>
        /// After another member is kicked, the whole panel is reloaded so that the count and list
        /// both change.
        /// </summary>
        private void OnKickOtherEven(object arg)
        {
            SClanRemove msg = (SClanRemove)arg;
            UpdatePanel();
        }

        /// <summary>
        /// Destroys this panel, then lets ShowView pick the next screen from the updated clan ID.
        /// </summary>
        private void OnLeagueQuitEven(object arg)
        {
            ViewManager.Ins.Destroy<UILeagueMyPanel>();
            ShowView();
        }

        /// <summary>
        /// Only the level label is updated. The member limit shown in the header stays as it was
        /// until the next full reload.
        /// </summary>
        private void OnLeagueUpgradeEven(object arg)
        {
            SClanUpLevel msg = (SClanUpLevel)arg;
            _txt_LeagueLevel.text = "联盟等级：" + msg.level.ToString();
        }

        /// <summary>
        /// Redraws the header, where funds change, and only the donor's row. A donor with no row is
        /// logged and skipped.
        /// </summary>
        private void OnLeagueDonateEven(object arg)
        {
            SClanDonate msg = (SClanDonate)arg;
            string idstr = msg.UserTarget.ToString();
            GameObject mElement = _listGrid.FindChildGameObject(idstr);
            if (mElement == null)
            {
                Debug.LogError("无此人在联盟列表");
                return;
            }
            SelfInfoLoad();
            LoadPlayerElement(mElement, Singleton<ClanMgr>.Instance.ClanData.Items[msg.UserTarget]);
        }

        private void OnLeagueRankChangeEven(object arg)
        {
            SClanChangeOfficial msg = (SClanChangeOfficial)arg;
            UpdateElement(msg.UserTarget.ToString());
        }

        private void OnClanUpdatePenl(object arg)
        {
            UpdatePanel();
        }

        /// <summary>
        /// True only when the player's own rank is Normal.
        /// </summary>
        private bool CanShowQuit()
        {
            long ID = Singleton<RoleMgr>.Instance.RoleId;
            SClanAllData claninfo = Singleton<ClanMgr>.Instance.ClanData;
            bool result = (claninfo.Items[ID].Official == EnumClanOfficial.EnumClanOfficial_Normal);
            return result;
        }

        /// <summary>
        /// Redraws one member row found by its user ID name. It stops with a logged error if the
        /// row is missing or the name does not parse to a non-zero ID.
        /// </summary>
        private void UpdateElement(string nameIDstr)
        {
            GameObject mElement = _listGrid.FindChildGameObject(nameIDstr);
            if (mElement == null)
            {
                Debug.LogError("无此人在联盟列表");
                return;
            }
            long targetID = 0;
            long.TryParse(nameIDstr, out targetID);
            if (targetID == 0)
            {
                Debug.LogError("UILeagueMyPanel --->UpdateElement: targetID is 0");
                return;
            }
            // The header is redrawn too, because a rank change of the player's own entry switches
            // the quit and manage buttons.
            SelfInfoLoad();
            LoadPlayerElement(mElement, Singleton<ClanMgr>.Instance.ClanData.Items[targetID]);
        }

        #endregion - method - 界面元素更新 -
    }
}
