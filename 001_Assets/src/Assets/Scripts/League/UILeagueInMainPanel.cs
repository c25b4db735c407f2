/*
 * Hosts the clan management tabs and swaps the matching LeagueManageView subpanel into view. Awake
 * builds a toggle array from the children of Taps and wires each child to OnTapsClick. A tab click
 * or onShow sets currentTap. OpenTapCatalog then shows that tab's view through ViewManager,
 * records it in dicCatalogs and hides every other recorded view. Destroying this panel also
 * destroys each recorded subpanel type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Public;
using Assets.Scripts.UI;
using Assets.Scripts.Role;
using Assets.Scripts.Audio;

namespace Assets.Scripts.League
{
    public class UILeagueInMainPanel : Assets.Scripts.UI.View
    {
        GameObject Root;
        GameObject _tapsParent;
        GameObject _btn_Close;

        EnLeagueMana currentTap;
        UIToggle[] MarginButtons;    
        /// <summary>
        /// Subpanels opened so far, keyed by tab; only these are hidden on a tab switch or
        /// destroyed with this panel.
        /// </summary>
        Dictionary<EnLeagueMana, LeagueManageView> dicCatalogs = new Dictionary<EnLeagueMana, LeagueManageView>();

        protected override void onInit()
        {

        }

        /// <summary>
        /// Destroys each opened subpanel through ViewManager by its type, so none outlives the
        /// host.
        /// </summary>
        protected override void onDestroy()
        {
            foreach (var item in dicCatalogs)
            {
                ViewManager.GetInstance().Destroy(item.Value.GetType());
            }
            EventRemove();
        }

        protected override void Awake()
        {
            base.Awake();
            Root = this.gameObject;
            ViewManager.GetInstance().addView(this);

            UITitlePanel.AttachTo(Root, OnReturnClick);
            _tapsParent = Root.FindChildGameObject("Taps");
            _btn_Close = Root.FindChildGameObject("btn_Close");
            // Toggle index equals child order, and onShow uses the tab enum value as that index,
            // so the children under Taps must be ordered like EnLeagueMana.
            MarginButtons = new UIToggle[_tapsParent.transform.childCount];
            for (int i = 0; i < _tapsParent.transform.childCount; i++)
            {
                var btn = _tapsParent.transform.GetChild(i).gameObject.GetComponent<UIButton>();
                MarginButtons[i] = btn.GetComponent<UIToggle>();
                UIEventListener.Get(btn.gameObject).onClick = OnTapsClick;
                if (i >= 3)//其后，根据权限选择开启
                {
                    // Tabs from index 3 on are enabled only when the role's Official is above
                    // Memeber0 + 1 in enum order; this is checked once, in Awake.
                    btn.isEnabled = ClanMgr.Instance.ClanData.Items[RoleMgr.Instance.RoleId].Official > EnumClanOfficial.Memeber0 + 1;
                }
            }

            AddButtonEvent();
            EventResgit();
        }

        /// <summary>
        /// When given, param must be a boxed int tab index; null opens Request. The tab's toggle is
        /// marked startsActive before its content opens.
        /// </summary>
        protected override void onShow(object param = null, System.Type childView = null)
        {
            if (param == null)
            {
                currentTap = EnLeagueMana.Request;
            }
            else
            {
                currentTap = (EnLeagueMana)(int)param;
            }
            MarginButtons[(int)currentTap].startsActive = true;
            OpenTapCatalog();
        }

        void AddButtonEvent()
        {
            UIEventListener.Get(_btn_Close).onClick = OnReturnClick;
        }

        void EventRemove()
        {
            
        }

        void EventResgit()
        {
            
        }

        /// <summary>
        /// Each case shows one subpanel and hides the rest; an unmatched value falls back to
        /// Request and recurses once.
        /// </summary>
        void OpenTapCatalog()
        {
            switch (currentTap)
            {
                case EnLeagueMana.Request:
                    ShowPanelAndAddDic<UILeagueInRequestPanel>(EnLeagueMana.Request);
                    HideOtherCatalog(EnLeagueMana.Request);
                    break;
                case EnLeagueMana.Notice:
                    ShowPanelAndAddDic<UILeagueInNoticePanel>(EnLeagueMana.Notice);
                    HideOtherCatalog(EnLeagueMana.Notice);
                    break;
                case EnLeagueMana.Officer:
                    ShowPanelAndAddDic<UILeagueInOfficerPanel>(EnLeagueMana.Officer);
                    HideOtherCatalog(EnLeagueMana.Officer);
                    break;
                case EnLeagueMana.Email:
                    ShowPanelAndAddDic<UILeagueInMailPanel>(EnLeagueMana.Email);
                    HideOtherCatalog(EnLeagueMana.Email);
                    break;
                case EnLeagueMana.Config:
                    ShowPanelAndAddDic<UILeagueInConfigPanel>(EnLeagueMana.Config);
                    HideOtherCatalog(EnLeagueMana.Config);
                    break;
                case EnLeagueMana.Upgrade:
                    ShowPanelAndAddDic<UILeagueInUpgradePanel>(EnLeagueMana.Upgrade);
                    HideOtherCatalog(EnLeagueMana.Upgrade);
                    break;
                default:
                    currentTap = EnLeagueMana.Request;
                    OpenTapCatalog();
                    break;
            }
        }

        /// <summary>
        /// Shows the view of type T, then fetches it to record under enTap; an existing entry is
        /// kept, so each tab maps to the first instance recorded.
        /// </summary>
        private void ShowPanelAndAddDic<T>(EnLeagueMana enTap) where T : LeagueManageView
        {
            ViewManager.Ins.ShowView<T>();
            LeagueManageView view = (LeagueManageView)ViewManager.Ins.GetView<T>();
            if (!dicCatalogs.ContainsKey(enTap))
            {
                dicCatalogs.Add(enTap, view);
            }
        }

        void HideOtherCatalog(EnLeagueMana currentTap)
        {
            foreach (var item in dicCatalogs)
            {
                if (item.Key != currentTap)
                {
                    item.Value.Hide();
                }
            }
        }

        void DestroyOtherCatalog(EnLeagueMana currentTap)
        {
            foreach (var item in dicCatalogs)
            {
                if (item.Key != currentTap)
                {
                    item.Value.Destroy();
                }
            }
        }

        void OnTapsClick(GameObject go)
        {
            AudioMgr.Instance.PlayClickButton();
            // The tab index comes from the single character at position 4 of the button name: a
            // name whose fifth character is 2 opens tab 2. A name shorter than five characters, or
            // one with a non-digit there, throws.
            int index = int.Parse(go.name.Substring(4, 1));
            currentTap = (EnLeagueMana)index;
            OpenTapCatalog();
        }

        /// <summary>
        /// The title bar and the close button both return to LeagueMainView.
        /// </summary>
        void OnReturnClick(GameObject btn)
        {
            LeagueMainView.ShowView();
        }
    }
}
