/*
 * Sends a clan mail with a title and a body typed into two inputs. Send reads both inputs and
 * passes them to QuestCClanSendMail. The reply arrives through OnClanSendMailEvent, which is
 * subscribed only while the panel is shown, and is reported in an alert.
 */
using UnityEngine;
using GameServer.Proto.Protocol;
using Assets.Scripts.UI;

namespace Assets.Scripts.League
{
    public class UILeagueInMailPanel : LeagueManageView
    {
        GameObject Root;
        GameObject _btn_Sent;
        UIInput _inputTitle;
        UIInput _inputMail;

        /// <summary>
        /// Caches the send button and both inputs by child name and wires the click; this runs once
        /// per instance.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ViewManager.Ins.addView(this);
            Root = this.gameObject;
            _btn_Sent = Root.FindChildGameObject("btn_Send");
            _inputTitle = Root.FindChildGameObject("E-MailTitleBk").GetComponent<UIInput>();
            _inputMail = Root.FindChildGameObject("E-MailNRBk").GetComponent<UIInput>();

            AddButtonEvent();
        }

        protected override void onShow(object param = null, System.Type childView = null)
        {
            base.onShow(param, childView);
            UpdatePanel();
        }

        protected override void onHide(System.Type childView = null)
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
            ClanMgr.Instance.OnClanSendMailEvent += OnLeagueSendMailEvent;
        }

        protected override void EventRemove()
        {
            base.EventRemove();
            ClanMgr.Instance.OnClanSendMailEvent -= OnLeagueSendMailEvent;
        }

        void AddButtonEvent()
        {
            UIEventListener.Get(_btn_Sent).onClick = OnBtnSendClick;
        }

        void UpdatePanel()
        {

        }

        /// <summary>
        /// Both values are passed exactly as typed, and the inputs keep their text after sending.
        /// </summary>
        void OnBtnSendClick(GameObject go)
        {
            string title = _inputTitle.value;
            string msg = _inputMail.value;
            ClanMgr.Instance.QuestCClanSendMail(title, msg);
        }

        /// <summary>
        /// arg is cast to SClanSendMail; success and failure each show their own alert text.
        /// </summary>
        void OnLeagueSendMailEvent(object arg)
        {
            SClanSendMail info = (SClanSendMail)arg;
            if (info.bSuccess)
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("发送成功", 54, 54, 54, 255);
            }
            else
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("发送失败", 54, 54, 54, 255);
            }
        }
    }
}
