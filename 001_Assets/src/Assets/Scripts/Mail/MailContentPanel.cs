/*
 * Shows one mail's title, sender, body and attachments, and lets the player claim the attachments
 * one at a time. onShow stores the MailInfo passed in, and Awake registers the view, finds its
 * child objects, wires the close button and subscribes to MailMgr's read-mail reply. Start then
 * fills the labels and builds one grid item per attachment. A click on an unclaimed item sends a
 * CReadMail request naming that item, and the server's reply in SReadMailResult redraws the
 * matching icon; closing returns to MailPanel and onDestroy unsubscribes the handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using GameServer.Proto.Protocol;
using GameServer.Proto.Commom;
using UnityEngine;
using Assets.Scripts.Guide;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Mail;
using Assets.Scripts.NetMsg.Online;

namespace Assets.Scripts.Mail
{
    using Mail = GameServer.Proto.Protocol.Mail;

    /// <summary>
    /// 邮箱子界面“内容”
    /// </summary>
    public class MailContentPanel : View
    {
        #region Fields
        GameObject Root;
        GameObject Close;
        GameObject Desc;
        GameObject FromWho;
        GameObject Title;


        Transform _mTransGrid;
        GameObject _mItemPrefab;

        /// <summary>
        /// Set in onShow. Init dereferences it, so the mail must be passed in before Start runs.
        /// </summary>
        Mail.MailInfo _mMailInfo;
        #endregion

        #region Functions

        #region override
        protected override void onShow(object param = null, Type childView = null)
        {
            GuideEvent.Instance.MailContentOnShow();
            if (param != null)
            {
                _mMailInfo = (Mail.MailInfo)param;
            }
        }
        protected override void Awake()
        {
            base.Awake();
            ViewManager.GetInstance().addView(this);
            FindObjs();
            AddDelegate();
            HideTeXiao(gameObject);
        }
        /// <summary>
        /// 获取UI布局函数
        /// </summary>
        public void FindObjs()
        {
            // 找到自己和孩子
            Root = gameObject;
            // Each named child must exist, because calling .gameObject on a missing Find result
            // throws. The item prefab is loaded from Resources once and reused for every
            // attachment.
            Close = Root.transform.Find("Close").gameObject;
            Desc = Root.transform.Find("Desc").gameObject;
            FromWho = Root.transform.Find("FromWho").gameObject;
            Title = Root.transform.Find("Title").gameObject;
            _mTransGrid = Root.transform.Find("GoodsPanel/Grid");
            _mItemPrefab = Resources.Load("UI/MailGoodsItem") as GameObject;
        }

        void AddDelegate()
        {
            List<EventDelegate> listClose = new List<EventDelegate>();
            listClose.Add(new EventDelegate(OnClick_Close));
            PublicFunExt.AttachButtonAnimation(Close, listClose);

            // Paired with the removal in RemoveDelegate, so a destroyed panel no longer receives
            // replies.
            MailMgr.Instance.OnSReadMail += SReadMailResult;
        }
        void RemoveDelegate()
        {
            //解除委托
            for (int i = 0; i < _mTransGrid.childCount; i++)
            {
                // The click handlers added to each grid item in ShowGoodsItems are detached here
                // before the panel goes away.
                UIEventListener listenerMailItem = UIEventListener.Get(_mTransGrid.GetChild(i).gameObject);
                listenerMailItem.onClick -= OnClick_GoodsItem;
            }
            MailMgr.Instance.OnSReadMail -= SReadMailResult;
        }

        protected override void Start()
        {
            base.Start();
            this.Init();
        }

        protected override void onInit()
        {
           
        }
        /// <summary>
        /// 初始化
        /// </summary>
        void Init()
        {
            SendTextReadMail();
            InitShow();
        }

        /// <summary>
        /// 查看邮件（文字内容）
        /// </summary>
        void SendTextReadMail()
        {
            // A new mail with no attachments is marked read as soon as it opens. A mail with
            // attachments only sends requests when an item is clicked.
            if (_mMailInfo.Itemses.Count <= 0 && _mMailInfo.Status == EnumMailStatus.EnumMailStatus_New)
            {
                //当没有附件时,直接发送查看邮件的请求
                CReadMail data = new CReadMail();
                Mail.CReadMail readData = (Mail.CReadMail)data.GetData();
                readData.MailId = _mMailInfo.Id;
                OnlineMgr.Ins.Send(data);
            }
        }
        /// <summary>
        /// 初始化显示
        /// </summary>
        void InitShow()
        {
            Title.GetComponent<UILabel>().text = _mMailInfo.Title;
            Desc.GetComponent<UILabel>().text = _mMailInfo.Content;
            FromWho.GetComponent<UILabel>().text = _mMailInfo.From;
            ShowGoodsItems();
        }

        /// <summary>
        /// 显示附件物品的图标、数量和边框,并绑定点击领取的回调
        /// </summary>
        void ShowGoodsItems()
        {
            int len = _mMailInfo.Itemses.Count;
            if (len > 0)
            {
                UIGrid grid = _mTransGrid.GetComponent<UIGrid>();
                for (int i = 0; i < len; i++)
                {
                    GameObject item = Instantiate(_mItemPrefab) as GameObject;

                    // Stores the attachment's id on the item, so that the click and reply handlers
                    // can match it later with UIContext.Get.
                    UIContext.Attach(item, _mMailInfo.Itemses[i].Id);
                    // Position, rotation and scale are reset after parenting, so the item starts
                    // at the grid origin at its prefab size.
                    item.transform.parent = grid.transform;
                    item.transform.localPosition = Vector3.zero;
                    item.transform.localEulerAngles = Vector3.zero;
                    item.transform.localScale = Vector3.one;

                    string mailAwardImageAtlas = string.Empty; string mailAwardImageName = string.Empty;
                    Common.GetAwardItemAtlasAndSprite(_mMailInfo.Itemses[i].MailAwardItem, ref mailAwardImageAtlas, ref mailAwardImageName);
                    GameObject icon = item.transform.Find("Icon").gameObject;
                    SetUISpriteName(icon, mailAwardImageAtlas, mailAwardImageName,_mMailInfo.Itemses[i].IsPicked);

                    item.transform.Find("Num").GetComponent<UILabel>().text = _mMailInfo.Itemses[i].MailAwardItem.AwardNum.ToString();

                    //显示边框
                    GameObject mailAwardFrame = item.transform.Find("BK").gameObject;
                    string frameAtlas = string.Empty; string frameSprite = string.Empty;
                    Common.GetAwardItemFrameAtlasAndSprite(_mMailInfo.Itemses[i].MailAwardItem, ref frameAtlas, ref frameSprite);
                    SetUISpriteName(mailAwardFrame, frameAtlas, frameSprite, false);

                   
                    //绑定点击物品的回调函数
                    UIEventListener listenerMailItem = UIEventListener.Get(item);
                    listenerMailItem.onClick += OnClick_GoodsItem;


                }
                // Repositioned once, after all items are added, so the grid lays them out
                // together.
                grid.enabled = true;
                grid.Reposition();
            }
        }
        #endregion

        //界面的关闭
        void OnClick_Close()
        {
            Singleton<AudioMgr>.Instance.PlayClickButton();
            
            // MailPanel is shown before GetView so that it exists when ShowAfterReadContent is
            // called; this panel is destroyed last.
            ViewManager.Ins.ShowView<MailPanel>();
            
            ViewManager.Ins.GetView<MailPanel>().ShowAfterReadContent();
            
            ViewManager.Ins.Destroy<MailContentPanel>();
        }
        #region 获取邮件附件
        /// <summary>
        /// 领取物品(点击对应的物品)
        /// </summary>
        /// <param name="clickObj"></param>
        void OnClick_GoodsItem(GameObject clickObj)
        {
            // The id stored by UIContext.Attach identifies which attachment was clicked.
            string strItemId = UIContext.Get<string>(clickObj);
            //若物品未被领取,发送领取物品请求
            if (_mMailInfo.Itemses.Count > 0 && !_mMailInfo.Itemses.Find(t => t.Id == strItemId).IsPicked)
            {
                // Only an unclaimed item sends a claim request, and the request lists just this
                // item id.
                CReadMail data = new CReadMail();
                Mail.CReadMail readData = (Mail.CReadMail)data.GetData();
                readData.MailId = _mMailInfo.Id;
                readData.PickedItems = new List<string>{ strItemId };
                OnlineMgr.Ins.Send(data);
            }
            
            //第3个新手引导
            //获取了第3张后的新手引导处理
            if (!GuideEvent.Instance.IsMail3CardsTaked() && _mMailInfo.Itemses.Count > 0)
            {
                // While IsMail3CardsTaked is false, the reward tip appears right on click, before
                // any reply arrives. Once it is true, SReadMailResult shows the tip after the
                // server confirms.
                Mail.MailItems itemInfo = _mMailInfo.Itemses.Find(t => t.Id == strItemId);
                ShowMailItemAwardTips(itemInfo);
            }
        }
        #endregion

        #region
        /// <summary>
        /// 显示领取物品的结果提示信息
        /// </summary>
        /// <param name="itemInfo"></param>
        void ShowMailItemAwardTips(Mail.MailItems itemInfo)
        {
            string tipsStr = Common.GetMailAwardTipsStr(itemInfo.MailAwardItem);
            List<string> tipsList = new List<string>();
            tipsList.Add(tipsStr);
            Common.ShowMany(tipsList);
        }
        #endregion

        /// <summary>
        /// Does nothing unless Result is true. For each item id the server reports as picked, the
        /// local item must already have IsPicked set, or an error is logged. The grid child
        /// carrying that id gets its icon redrawn through SetUISpriteName with its current sprite.
        /// </summary>
        void SReadMailResult(Mail.SReadMail readMailResult)
        {
            if (readMailResult.Result)
            {
                int num = readMailResult.PickedItems.Count;
                if (num > 0)
                {
                    for (int i = 0; i < num; i++)
                    {
                        if (_mMailInfo.Itemses.Find(t => t.Id == readMailResult.PickedItems[i]).IsPicked)
                        {
                            for (int j = 0; j < _mTransGrid.childCount; j++)
                            {
                                if (readMailResult.PickedItems[i] == UIContext.Get<string>(_mTransGrid.GetChild(j).gameObject))
                                {
                                    GameObject icon = _mTransGrid.GetChild(j).Find("Icon").gameObject;
                                    SetUISpriteName(icon, icon.GetComponent<UISprite>().spriteName, true, false);

                                    //第3个新手引导
                                    //获取了第3张后的新手引导处理
                                    if (GuideEvent.Instance.IsMail3CardsTaked())
                                    {
                                        // This tip path is used once IsMail3CardsTaked is true;
                                        // before that, the click handler has already shown the
                                        // tip.
                                        Mail.MailItems itemInfo = _mMailInfo.Itemses.Find(t => t.Id == readMailResult.PickedItems[i]);
                                        ShowMailItemAwardTips(itemInfo);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Debug.LogError("错误:点击的物品没有被成功领取!");
                        }
                    }
                }
            }
        }

       
        /// <summary>
        /// Runs RemoveDelegate so that MailMgr keeps no reference to this panel.
        /// </summary>
        protected override void onDestroy()
        {
            RemoveDelegate();
        }
        #endregion
    }
}
