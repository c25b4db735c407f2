/*
 * Donation panel for the player's clan. UpdatePanel fills four fixed slots under Contributes from
 * ClanDonate config ids 1 to 4 and names each slot after its config id. The donate button reads
 * that id back from the active toggle's parent name and sends it to ClanMgr. On a successful
 * donate event from ClanMgr, the panel closes and the parent view is shown again.
 */
using UnityEngine;
using System;
using Assets.Scripts.UI;
using cfg;
using GameServer.Proto.Protocol;
using Assets.Scripts.League;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.Role;

namespace Assets.Scripts.League
{
    public class UILeagueContributePanel : View
    {
        #region [VARIABLES]

        /// <summary>
        /// Panel Root
        /// </summary>
        GameObject Root;

        GameObject _contributeList;

        GameObject _btn_Contribute;

        GameObject _btn_Close;


        int _contributeID;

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
            _contributeList = Root.FindChildGameObject("Contributes");

            _btn_Contribute = Root.FindChildGameObject("btn_Contribute");
            _btn_Close = Root.FindChildGameObject("btn_Close");
            AddButtonEvent();
            EventResgit();
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            base.onShow(param, childView);
            // Awake has already subscribed this handler, so removing it first keeps exactly one
            // subscription. Without this, the first show would leave two handlers and the success
            // alert would appear twice. In C#, removing a handler that is not attached does
            // nothing.
            EventRemove();
            EventResgit();
            UpdatePanel();
        }

        protected override void onHide(Type childView = null)
        {
            base.onHide(null);
            EventRemove();
        }

        protected override void onDestroy()
        {
            base.onDestroy();
            EventRemove();
        }

        protected override void onInit()
        {
            base.onInit();
        }


        #endregion

        private void EventResgit()
        {
            Singleton<ClanMgr>.Instance.OnClanDonateEven += OnLeagueDonateEven;
        }

        private void EventRemove()
        {
            Singleton<ClanMgr>.Instance.OnClanDonateEven -= OnLeagueDonateEven;
        }

        #region Add Button Event

        /// <summary>
        /// Add Event For Button
        /// </summary>
        private void AddButtonEvent()
        {
            UIEventListener.Get(_btn_Contribute).onClick = OnDonateClick;
            UIEventListener.Get(_btn_Close).onClick = OnCloseClick;
        }

        #endregion

        #region UPDATE

        /// <summary>
        /// Update Panel
        /// </summary>
        void UpdatePanel()
        {
            LoadConList();
        }

        void LoadConList()
        {
            // Contributes needs at least four children, matched in order to config ids 1 to 4, so
            // child 0 gets id 1.
            for (int i = 0; i < 4; i++)
            {
                cfg.ClanDonate info = CfgGenericity<cfg.ClanDonate>.Get(i + 1);
                LoadElement(_contributeList.transform.GetChild(i).gameObject, info);
            }
        }
        #endregion

        void LoadElement(GameObject mitem, ClanDonate info)
        {
            // The slot name carries the config id that OnDonateClick parses back; for example, id
            // 3 gives the name "3".
            mitem.name = info.CfgId.ToString();
            var Icon = mitem.FindChildGameObject("CostIcon").GetComponent<UISprite>();
            var CurValue = mitem.FindChildGameObject("txt_CurcyValue").GetComponent<UILabel>();
            var DonateValue = mitem.FindChildGameObject("txt_DonateValue").GetComponent<UILabel>();
            // The entry's currency type, cast to int, is the key into the money icon config.
            var moneyConfig = CfgGenericity<cfg.MoneyIconCfg>.Get((int)info.CurrencyType);
            View.SetUiSpriteName(Icon, moneyConfig.MoneyAtlasName, moneyConfig.MoneySpriteName);
            // A char plus a string gives a string, so a price of 50 displays as "x50".
            CurValue.text = 'x' + info.BuyPrice.ToString();
            DonateValue.text = 'x' + info.AddVal.ToString();
        }

        void OnDonateClick(GameObject go)
        {
            // Toggle group 2 must hold one toggle per slot, each a direct child of its slot, so
            // that the parent's name is the config id.
            string temp = UIToggle.GetActiveToggle(2).transform.parent.name;
            int ID = 0;
            // TryParse leaves ID at 0 for any non-numeric name, and the guard below then stops the
            // request.
            int.TryParse(temp, out ID);
            if (ID == 0)
            {
                Public.Utils.GetColorLog("ID can't be 0", Color.clear);
                return;
            }
            Singleton<ClanMgr>.Instance.QuestCClanDonate(ID);
        }

        void OnCloseClick(GameObject go)
        {
            Assets.Scripts.UI.ViewManager.Ins.DestroyThenShowParent(typeof(UILeagueContributePanel));
        }

        void OnLeagueDonateEven(object arg)
        {
            // The cast assumes ClanMgr raises this event with an SClanDonate payload.
            SClanDonate sClanDonate = (SClanDonate)arg;

            if (sClanDonate.bSuccess)
            {
                // When bSuccess is false, nothing is shown and the panel stays open.
                MsgAlert.AlertBox.Show("成功捐献", 54, 54, 54, 255);
                Assets.Scripts.UI.ViewManager.Ins.DestroyThenShowParent(typeof(UILeagueContributePanel));
            }

        }

    }
}
