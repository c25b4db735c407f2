/*
 * Edits the clan notice text. Showing the panel sets a welcome text containing the clan name as
 * the input's placeholder. Save submits the input, and the input's onSubmit handler sends its
 * value with QuestCClanNotice. A successful reply from OnClanNoticeEvent shows an alert; a failed
 * one shows nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Protocol;
using Assets.Scripts.UI;

namespace Assets.Scripts.League
{
    public class UILeagueInNoticePanel : LeagueManageView
    {
        GameObject Root;
        UIInput _txt_Input;
        GameObject _btn_Save;

        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = this.gameObject;
            _txt_Input = Root.FindChildGameObject("txt_Input").GetComponent<UIInput>();
            _btn_Save = Root.FindChildGameObject("btn_Save");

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
            ClanMgr.Instance.OnClanNoticeEvent += OnLeagueNoticeEvent;
            // Replaced with a fresh list on every show rather than appended to, so repeated shows
            // leave a single submit handler.
            _txt_Input.onSubmit = new List<EventDelegate> { new EventDelegate(OnInputSubmit) };
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            ClanMgr.Instance.OnClanNoticeEvent -= OnLeagueNoticeEvent;
        }

        void AddButtonEvent()
        {
            UIEventListener.Get(_btn_Save).onClick = OnClickSave;
        }

        void UpdatePanel()
        {
            string leagueName = ClanMgr.Instance.ClanData.Name;
            _txt_Input.defaultText = "欢迎加入" + leagueName;
        }

        void OnInputSubmit()
        {
            ClanMgr.Instance.QuestCClanNotice(_txt_Input.value);
        }

        /// <summary>
        /// Submit fires the onSubmit list set in EventResgit, so submitting from the input and
        /// clicking Save take the same path to the server.
        /// </summary>
        void OnClickSave(GameObject btn)
        {
            _txt_Input.Submit();
        }

        void OnLeagueNoticeEvent(object arg)
        {
            SClanNotice info = (SClanNotice)arg;
            if (info.bSuccess)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("修改成功", 54, 54, 54, 255);
            }
        }
    }
}
