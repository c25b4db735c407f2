/*
 * Mail list screen: on creation it finds its close button and slot grid, hooks slot clicks and
 * MailMgr events, and on Start fills the grid through MailShowWidgetsMgr. Each successful read or
 * delete reply, and every new mail, rebuilds the grid from MailMgr.AllMails. Clicking a slot opens
 * the content panel for that slot's mail. onDestroy unhooks the same handlers and reactivates
 * CameraRotate, which Awake deactivated.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol.Mail;
using UnityEngine;

namespace Assets.Scripts.Mail
{
    public class MailPanel : View
    {
        private GameObject Root;
        private GameObject Close;
        private GameObject Grid;

        protected override void onShow(object param = null,Type childView = null)
        {
            Singleton<GuideEvent>.Instance.MailOnShow();
        }

        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);

            FindObjs();
          
            AddDelegate();
            CameraRotate.SetActive( false);
            HideTeXiao(gameObject);
        }

        public void FindObjs()
        {
            Root = gameObject;
            Close = Root.transform.Find("Close").gameObject;
            Grid = Root.transform.Find("ItemsPanel/Grid").gameObject;
        }

        private void AddDelegate()
        {
            var list = new List<EventDelegate> { new EventDelegate(OnClick_Close) };
            Close.AttachButtonAnimation(list);

            // Click handlers go only on the children Grid has at this moment; RemoveDelegate walks
            // the children the same way.
            var childCount = Grid.transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var widget = UIEventListener.Get(Grid.transform.GetChild(i).gameObject);
                widget.onClick += OnClick_MailWidget;
            }

            // These subscriptions on the singleton must stay paired with the removals in
            // RemoveDelegate, or MailMgr keeps calling into a destroyed panel.
            Singleton<MailMgr>.Instance.OnSReadMail += SReadMailResult;
            Singleton<MailMgr>.Instance.OnSDelMail += SDelMailResult;
            Singleton<MailMgr>.Instance.OnSNewMail += SNewMailResult;
        }

        private void RemoveDelegate()
        {
            var childCount = Grid.transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var widget = UIEventListener.Get(Grid.transform.GetChild(i).gameObject);
                widget.onClick -= OnClick_MailWidget;
            }

            Singleton<MailMgr>.Instance.OnSReadMail -= SReadMailResult;
            Singleton<MailMgr>.Instance.OnSDelMail -= SDelMailResult;
            Singleton<MailMgr>.Instance.OnSNewMail -= SNewMailResult;
        }

        protected override void Start()
        {
            base.Start();
            Init();
        }

        protected override void onInit()
        {
            
        }

        private void Init()
        {
            InitShow();
        }

        public void ShowAfterReadContent()
        {
            InitShow();
        }

        /// <summary>
        /// Rebuilds every slot and resets the scroll position, so after each refresh the list shows
        /// from the top again.
        /// </summary>
        private void InitShow()
        {
            Grid.GetComponent<MailShowWidgetsMgr>().Init();
        }

        /// <summary>
        /// A failed read leaves the grid unchanged.
        /// </summary>
        private void SReadMailResult(SReadMail readMailResult)
        {
            if (readMailResult.Result)
            {
                Init();
            }
        }

        private void SDelMailResult(SDelMail delMailResult)
        {
            if (delMailResult.Result)
            {
                Init();
            }
        }

        private void SNewMailResult(SNewMail newMailResult)
        {
            Init();
        }

        private void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            Singleton<GuideEvent>.Instance.GoToJinJie();
            ViewManager.Ins.Destroy<MailPanel>();
        }

        /// <summary>
        /// The clicked object is a slot parent whose first child carries the MailWidget with the
        /// mail last shown in it. That mail becomes the content panel's param before this panel is
        /// hidden.
        /// </summary>
        private void OnClick_MailWidget(GameObject clickObj)
        {
            var mailItemInfo = clickObj.transform.GetChild(0).GetComponent<MailWidget>().MailItemInfo;
            ViewManager.Ins.ShowView<MailContentPanel>(param: mailItemInfo);
            ViewManager.Ins.HideView<MailPanel>();
        }

        protected override void onDestroy()
        {
            CameraRotate.SetActive( true);
            RemoveDelegate();
        }
    }
}
