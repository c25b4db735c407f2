/*
 * Lists clan members and opens a rank editor for each. On every show, LoadList starts
 * IEShowListInGrid over ClanMgr.SortedMeneberList, which fills the grid and calls LoadElement for
 * each member. Each item is renamed to the member's UserID so that the rank button can recover the
 * id from its parent's name. A successful rank change or any kick reply reloads the list.
 */
using System;
using UnityEngine;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;

namespace Assets.Scripts.League
{
    public class UILeagueInOfficerPanel : LeagueManageView
    {
        GameObject Root;
        GameObject _scrollView;
        GameObject _listGrid;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = this.gameObject;
            _scrollView = Root.FindChildGameObject("scrollGrid_OfficerList");
            _listGrid = _scrollView.FindChildGameObject("Grid");
            
            AddButtonEvent();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            UpdatePanel();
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

        protected override void EventResgit()
        {
            base.EventResgit();
            ClanMgr.Instance.OnClanChangeOfficialEven += OnLeagueRankChangeEven;
            ClanMgr.Instance.OnClanKickOthersEven += OnKickOtherEnven;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            ClanMgr.Instance.OnClanChangeOfficialEven -= OnLeagueRankChangeEven;
            ClanMgr.Instance.OnClanKickOthersEven -= OnKickOtherEnven;
        }

        void AddButtonEvent()
        {
            
        }

        void UpdatePanel()
        {
            LoadList();
        }

        void LoadList()
        {
            // A new coroutine starts on each show and on each reload.
            StartCoroutine(IEShowListInGrid<MsgItemClanMember>(_listGrid, ClanMgr.SortedMeneberList, LoadElement, OnClickElement));
        }

        /// <summary>
        /// Fills one list item from a member record; every widget is found by its child path inside
        /// the item.
        /// </summary>
        void LoadElement(GameObject mItem, MsgItemClanMember info)
        {
            UILabel name = mItem.FindChildGameObject("txt_PlayerName").GetComponent<UILabel>();
            UILabel power = mItem.FindChildGameObject("txt_PowerValue").GetComponent<UILabel>();
            UILabel level = mItem.FindChildGameObject("txt_Level").GetComponent<UILabel>();
            UILabel vip = mItem.FindChildGameObject("txt_VIP").GetComponent<UILabel>();
            UILabel curContriBute = mItem.FindChildGameObject("txt_TodayContribute").GetComponent<UILabel>();
            UILabel hisContriBute = mItem.FindChildGameObject("txt_HistoryContribute").GetComponent<UILabel>();
            UISprite icon = mItem.FindChildGameObject("PlayerIcon/Icon").GetComponent<UISprite>();
            GameObject gender_Man = mItem.FindChildGameObject("Gender/Man");
            GameObject gender_Woman = mItem.FindChildGameObject("Gender/Woman");
            GameObject officePos = mItem.FindChildGameObject("btn_Officer");
            UILabel officePosTxt = officePos.FindChildGameObject("txt_OfficerRank").GetComponent<UILabel>();

            // Stores the UserID in the object name; OnOfficeRankClick parses it back from the rank
            // button's parent, so btn_Officer must stay a direct child of the item.
            mItem.name = info.UserID.ToString();
            name.text = info.NickName;
            power.text = info.Power.ToString();
            level.text = info.Level.ToString();
            gender_Man.SetActive(info.Sex);
            gender_Woman.SetActive(!info.Sex);
            // NGUI colour markup: the hex tag colours the caption, and [-] restores the previous
            // colour.
            string titleColor = "[c4dadf]";
            curContriBute.text = titleColor + "今日贡献：[-]" + info.CurContriBute;
            hisContriBute.text = titleColor + "历史贡献[-]：" + 0 + "/" + info.HisContriBute;
            vip.text = info.VipLv.ToString();
            AvatarCfg aCfg = CfgGenericity<AvatarCfg>.Get(info.ImageHeadID);
            View.SetUiSpriteName(icon, aCfg.AtlasUrl, aCfg.IconUrl);
            // The leader's rank button is disabled, so the leader's own rank cannot be opened for
            // editing here.
            officePos.GetComponent<UIButton>().isEnabled = (info.Official != EnumClanOfficial.Leader3);
            officePosTxt.text = View.RankToString(info.Official);
            UIEventListener.Get(officePos).onClick = OnOfficeRankClick;
        }

        void OnClickElement(GameObject btn)
        {
            
        }

        void OnOfficeRankClick(GameObject go)
        {
            long id;
            // A name that fails to parse leaves id at 0, which is still passed to the editor.
            long.TryParse(go.transform.parent.name, out id);
            UILeagueRankEditPanel.ShowView(id);
        }

        void OnLeagueRankChangeEven(object arg)
        {
            SClanChangeOfficial info = (SClanChangeOfficial)arg;
            if (info.bSuccess)
            {
                UpdatePanel();
            }
        }

        /// <summary>
        /// Reloads on every kick reply without checking its result.
        /// </summary>
        void OnKickOtherEnven(object arg)
        {
            UpdatePanel();
        }
    }
}
