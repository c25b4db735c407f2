/*
 * Shows the player's mail list and the content of a selected mail, and lets the player claim
 * attached rewards. On Awake it copies MailMgr.AllMails into _mAllItemsInfoDic, with keys numbered
 * from 1: the system mail comes first and the other mails follow, newest first. LoadMailList then
 * fills a UIGrid from that dictionary, reusing existing rows or cloning the first one. Clicking a
 * row opens the content window, which fills the reward icons, binds the claim button to that mail
 * and sends two read notifications to MailMgr. MailMgr events update the panel afterwards: a
 * successful read or claim result shows reward tips and redraws both the window and the list, and
 * a read-only notice swaps the icons on the row whose name matches the mail id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Mail
{
    public class UIEmailPanel : View
    {
        /// <summary>
        /// Passed to onShow; the title panel's menu is shown only when fromWhich is
        /// FromWhichPanel.MainUIPanel.
        /// </summary>
        public class InParam
        {
            public FromWhichPanel fromWhich;
        }

        GameObject Root;

        private GameObject _emailScroll; //邮件滚动列表
        private GameObject _emailContentWin; //邮件内容面板
        private GameObject _btnAutoGet; //左上角一键领取按钮
        private GameObject _btnGet; //内容窗内领取按钮
        /// <summary>
        /// Template cloned when a mail has more reward items than the icon grid has children.
        /// </summary>
        private GameObject _preItemIcon;
        private UITitlePanel mTitlePanel;
        /// <summary>
        /// Keys are contiguous from 1 because LoadMailList reads dicEmal[i] for i = 1..Count; with
        /// a system mail and three others the keys are 1..4, without the system mail they are 1..3.
        /// </summary>
        private Dictionary<int, GameServer.Proto.Protocol.Mail.MailInfo> _mAllItemsInfoDic = new Dictionary<int, GameServer.Proto.Protocol.Mail.MailInfo>(); //所有邮件，包括系统的 索引从1开始

        InParam mInParam;


        protected override void Awake()
        {
            base.Awake();
            // Registers this view with ViewManager as soon as it wakes, before any content is
            // loaded.
            ViewManager.Ins.addView(this);
            mTitlePanel = AddComponentIfNotExist<UITitlePanel>(gameObject);
            mTitlePanel.EnableUpBackground(true);

            Root = gameObject;
            _emailScroll = Root.FindChildGameObject("subd_EmailScroll");
            _emailContentWin = Root.FindChildGameObject("subd_Left");
            _btnAutoGet = Root.FindChildGameObject("btn_AutoGet");
            _btnGet = _emailContentWin.FindChildGameObject("btn_Get");
            GameObject iconsGird = _emailContentWin.FindChildGameObject("HidenIcon");
            _preItemIcon = Root.FindChildGameObject("ItemIcon");

            // Awake subscribes to the MailMgr events here, and onShow subscribes again only after
            // unsubscribing first.
            AddButtonEvent();
            EventResgit();

            // The content window stays hidden until a mail row is clicked.
            _emailContentWin.SetActive(false);

            // The dictionary must be filled before LoadMailList, which reads it to size and fill
            // the grid.
            PrepareAllItemsInfoDic();
            LoadMailList(_emailScroll, _mAllItemsInfoDic);
        }

        protected override void onShow(object param = null, Type childView = null)
        {
            // The param is expected to be an InParam; its fromWhich controls the menu visibility
            // on the next line.
            mInParam = (InParam)param;
            mTitlePanel.SetMenuVisible(mInParam.fromWhich == FromWhichPanel.MainUIPanel);
            // Removing before adding keeps each handler subscribed once, even though Awake has
            // already registered them; removing a handler that is not attached leaves a C# event
            // unchanged.
            EventRemove();
            EventResgit();
        }

        protected override void onDestroy()
        {
            EventRemove();
        }

        protected override void onInit()
        {

        }

        protected override void onHide(Type childView = null)
        {
            EventRemove();
        }

        private void EventResgit()
        {
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSReadMail += SReadMailResult;
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSDelMail += SDelMailResult;
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSNewMail += SNewMailResult;
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSReadOnlyEven += SReadOnlyEven;

        }

        private void EventRemove()
        {
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSReadMail -= SReadMailResult;
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSDelMail -= SDelMailResult;
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSNewMail -= SNewMailResult;
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.OnSReadOnlyEven -= SReadOnlyEven;
        }

        private void AddButtonEvent()
        {
            // Assigning onClick replaces any earlier handler instead of adding another.
            UIEventListener.Get(_btnAutoGet).onClick = OnClickBtnAutoGet;
        }

        /// <summary>
        /// 将得到的邮件数据按索引存放，系统邮件为1
        /// </summary>
        private void PrepareAllItemsInfoDic()
        {
            // Cleared first because Dictionary.Add throws on a duplicate key if the method runs
            // again.
            _mAllItemsInfoDic.Clear();
            var systemMail = false;
            // Find returns only the first system mail; the FindAll below excludes every system
            // mail, so at most one system mail appears in the list.
            GameServer.Proto.Protocol.Mail.MailInfo systemMailInfo = Singleton<Assets.Scripts.Mail.MailMgr>.Instance.AllMails.Find(t => t.Type == GameServer.Proto.Protocol.Mail.MailType.MailTypeSystemMail);

            //系统邮件是1，其他邮件索引：1+1开始
            if (systemMailInfo != null)
            {
                _mAllItemsInfoDic.Add(1, systemMailInfo);
                systemMail = true;
            }
            // Non-system mails are sorted by Time in descending order, so the newest gets the
            // lowest key after the system mail.
            List<GameServer.Proto.Protocol.Mail.MailInfo> allOtherMails = Singleton<Assets.Scripts.Mail.MailMgr>.Instance.AllMails.FindAll(t => t.Type != GameServer.Proto.Protocol.Mail.MailType.MailTypeSystemMail).OrderByDescending(t => t.Time).ToList();
            for (int i = 1; i <= allOtherMails.Count; i++)
            {
                // With a system mail at key 1, i = 1 is stored at key 2; without one, it is stored
                // at key 1.
                var index = systemMail ? i + 1 : i;
                _mAllItemsInfoDic.Add(index, allOtherMails[i - 1]);
            }

            allOtherMails.Clear();
            allOtherMails = null;
        }
        /// <summary>
        /// 加载所有邮件列表
        /// </summary>
        private void LoadMailList(GameObject mGrid, Dictionary<int, GameServer.Proto.Protocol.Mail.MailInfo> dicEmal)
        {
            //一键领取按钮状态
            _btnAutoGet.SetActive(dicEmal.Count != 0);

            // Hides surplus rows left over from a longer list; for example, 3 mails and 5 children
            // hide children 3 and 4.
            for (int i = dicEmal.Count; i < mGrid.transform.childCount; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }

            // Dictionary key i maps to grid child i - 1.
            for (int i = 1; i <= dicEmal.Count; i++)
            {
                GameObject iMailGo;
                if (i <= mGrid.transform.childCount)
                {
                    iMailGo = mGrid.transform.GetChild(i - 1).gameObject;
                    LoadMailElement(iMailGo, dicEmal[i]);
                }
                else
                {
                    // New rows are cloned from child 0, so the grid must already hold at least one
                    // row to act as the template.
                    iMailGo = Instantiate(mGrid.transform.GetChild(0).gameObject) as GameObject;

                    //设置元素摆放
                    iMailGo.transform.parent = mGrid.transform;
                    // UIGrid.Reposition at the end sets the final layout, so only the depth offset
                    // and the reset rotation and scale matter here.
                    iMailGo.transform.localPosition = new Vector3(0, 0, -1);
                    iMailGo.transform.localEulerAngles = Vector3.zero;
                    iMailGo.transform.localScale = Vector3.one;

                    LoadMailElement(iMailGo, dicEmal[i]);

                }
                // Copied into a per-iteration local so that each row's click closure opens its own
                // mail.
                GameServer.Proto.Protocol.Mail.MailInfo info = dicEmal[i];
                // Replacing onClick on every load keeps reused rows from stacking handlers from
                // earlier loads.
                UIEventListener.Get(iMailGo).onClick = btn =>
                {
                    ShowEmailContentWin(info);
                };
            }
            // Repositioning is done once, after all rows are updated or added.
            mGrid.GetComponent<UIGrid>().Reposition();
        }

        /// <summary>
        /// 显示邮件内容面板
        /// </summary>
        /// <param name="mailInfo">邮件数据</param>
        private void ShowEmailContentWin(GameServer.Proto.Protocol.Mail.MailInfo mailInfo)
        {
            _emailContentWin.SetActive(true);
            var txt_Title = _emailContentWin.FindChildGameObject("txt_Title");
            var txt_Content = _emailContentWin.FindChildGameObject("txt_WenZiShuoMing");
            var iconsGrid = _emailContentWin.FindChildGameObject("subd_JiangLiIcon2/Grid");

            txt_Title.GetComponent<UILabel>().text = mailInfo.Title;
            txt_Content.GetComponent<UILabel>().text = mailInfo.Content;

            // Hides icon slots beyond the item count, the same way as the mail rows;
            // LoadItemElement reactivates the slots that are used.
            for (int i = mailInfo.Itemses.Count; i < iconsGrid.transform.childCount; i++)
            {
                iconsGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < mailInfo.Itemses.Count; i++)
            {
                GameObject itemGo;
                if (i < iconsGrid.transform.childCount)
                {
                    itemGo = iconsGrid.transform.GetChild(i).gameObject;
                    LoadItemElement(itemGo, mailInfo.Itemses[i]);
                }
                else
                {
                    // New icons are cloned from _preItemIcon, so this step also works when the
                    // icon grid starts empty.
                    itemGo = Instantiate(_preItemIcon) as GameObject;

                    //设置元素摆放
                    itemGo.transform.parent = iconsGrid.transform;
                    itemGo.transform.localPosition = new Vector3(0, 0, -1);
                    itemGo.transform.localEulerAngles = Vector3.zero;
                    itemGo.transform.localScale = Vector3.one;

                    LoadItemElement(itemGo, mailInfo.Itemses[i]);

                }

            }
            iconsGrid.GetComponent<UIGrid>().Reposition();

            //领取按钮状态
            var isCanGet = mailInfo.Itemses.Count != 0 && mailInfo.Status != GameServer.Proto.Commom.EnumMailStatus.MailStatusPicked;
            _btnGet.SetActive(isCanGet);
            // Rebound each time the window opens, so the button always claims the mail currently
            // shown.
            UIEventListener.Get(_btnGet).onClick = btn =>
            {
                Debug.Log("mailInfo ID:" + mailInfo.Id);
                Singleton<Assets.Scripts.Mail.MailMgr>.Instance.RequestGetMailAwardItems(mailInfo);
            };

            //发送已读 文字邮件，直接发送
            Singleton<Assets.Scripts.Mail.MailMgr>.Instance.QuestReadOnly(mailInfo.Id);
            // Both read notifications are sent every time the window is shown, including when
            // SReadMailResult redraws it.
            Singleton<MailMgr>.Instance.SendTextReadMail(mailInfo);
        }
        /// <summary>
        /// 关闭面板
        /// </summary>
        private void OnClick_Close()
        {
            Singleton<Assets.Scripts.Audio.AudioMgr>.Instance.PlayClickButton();
            // Plays the click sound first, then destroys this panel and shows its parent through
            // ViewManager.
            ViewManager.GetInstance().DestroyThenShowParent(typeof(UIEmailPanel));
        }




        /// <summary>
        /// 一键领取
        /// </summary>
        private void OnClickBtnAutoGet(GameObject btn)
        {
            // Sends one claim request for each mail that is not picked, including the system mail
            // and mails without items.
            foreach (var mailInfo in _mAllItemsInfoDic.Values)
            {
                if (mailInfo.Status != GameServer.Proto.Commom.EnumMailStatus.MailStatusPicked)
                {
                    Singleton<Assets.Scripts.Mail.MailMgr>.Instance.RequestGetMailAwardItems(mailInfo);
                }
            }
        }

        //返回读邮件结果
        private void SReadMailResult(GameServer.Proto.Protocol.Mail.SReadMail readMailResult)
        {
            
            // Results with Result false are ignored and leave the panel unchanged.
            if (readMailResult.Result)
            {
                int pickedCount = readMailResult.PickedItems.Count;
                Debug.Log("readMailResult ID:" + readMailResult.Id);
                GameServer.Proto.Protocol.Mail.MailInfo _mailInfo = null;
                // Linear search over the cached mails for the id in the result.
                foreach (GameServer.Proto.Protocol.Mail.MailInfo iMail in _mAllItemsInfoDic.Values)
                {
                    if (iMail.Id == readMailResult.Id)
                    {
                        _mailInfo = iMail;
                        break;
                    }
                }

                // If no cached mail matches, an error is logged and nothing is redrawn.
                if (_mailInfo == null)
                {
                    Debug.LogError("邮件mailInfo为空");
                    return;
                }
                // Reads IsPicked from the MailInfo held in the dictionary; picked items each get a
                // tip window, and unpicked ones are logged and skipped.
                foreach (var item in _mailInfo.Itemses)
                {
                    if (!item.IsPicked)
                    {
                        Debug.LogError("错误:物品没有完全被成功领取!");
                        Debug.LogError("cfgid: " + item.MailAwardItem.CfgId + " Type: " + item.MailAwardItem.AwardType);
                        continue;
                    }
                    ShowMailItemAwardTips(item);
                }
                // Redrawing the window updates the icon dimming and the claim button, and also
                // sends the read notifications again.
                ShowEmailContentWin(_mailInfo);

                // The list is redrawn from the existing dictionary without calling
                // PrepareAllItemsInfoDic, so mails added to or removed from MailMgr afterwards do
                // not show up here.
                LoadMailList(_emailScroll, _mAllItemsInfoDic);
            }
        }


        /// <summary>
        /// Subscribed and unsubscribed along with the other handlers, but it changes nothing on the
        /// panel.
        /// </summary>
        private void SNewMailResult(GameServer.Proto.Protocol.Mail.SNewMail obj)
        {

        }
        private void SDelMailResult(GameServer.Proto.Protocol.Mail.SDelMail obj)
        {

        }
        private void SReadOnlyEven(GameServer.Proto.Protocol.Mail.SReadOnly obj)
        {
            // Finds the row by its GameObject name, which LoadMailElement sets to the mail id.
            var mElement = _emailScroll.FindChildGameObject(obj.MailId);
            var Icon0 = mElement.FindChildGameObject("EmailIcon0");
            var Icon1 = mElement.FindChildGameObject("EmailIcon1");

            Icon0.SetActive(false);
            Icon1.SetActive(true);
        }
        /// <summary>
        /// 设置左侧邮件元素
        /// </summary>
        /// <param name="element"></param> //该记录容器
        /// <param name="iMailInfor"></param> //邮件数据结构
        private void LoadMailElement(GameObject element, GameServer.Proto.Protocol.Mail.MailInfo iMailInfor)
        {
            var Icon0 = element.FindChildGameObject("EmailIcon0");
            var Icon1 = element.FindChildGameObject("EmailIcon1");
            var Icon2 = element.FindChildGameObject("BaoXiangIcon").GetComponent<UISprite>();
            var Title = element.FindChildGameObject("txt_EmailName");

            Title.GetComponent<UILabel>().text = iMailInfor.Title;
            // Naming the row after the mail id is what lets SReadOnlyEven find it.
            element.name = iMailInfor.Id;

            // Icon0 is shown only for unread mail; Icon1 is shown for every other status.
            Icon0.SetActive(iMailInfor.Status == GameServer.Proto.Commom.EnumMailStatus.MailStatusNotRead);
            Icon1.SetActive(iMailInfor.Status != GameServer.Proto.Commom.EnumMailStatus.MailStatusNotRead);
            // The box sprite appears only for mails with items: OpenBox once they are picked, Box
            // before that.
            if (iMailInfor.Itemses.Count > 0)
            {
                if (iMailInfor.Status == GameServer.Proto.Commom.EnumMailStatus.MailStatusPicked)
                {
                    Icon2.gameObject.SetActive(true);
                    View.SetUiSpriteName(Icon2, "UIEmailPanel", "OpenBox");
                }
                else
                {
                    Icon2.gameObject.SetActive(true);
                    View.SetUiSpriteName(Icon2, "UIEmailPanel", "Box");
                }
            }
            else
            {
                Icon2.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// 更新物品信息列表
        /// </summary>
        /// <param name="itemElement">物品容器</param>
        /// <param name="mitem">物品数据</param>
        private void LoadItemElement(GameObject itemElement, GameServer.Proto.Protocol.Mail.MailItems mitem)
        {
            // Reactivates slots that ShowEmailContentWin may have hidden for an earlier, longer
            // mail.
            itemElement.SetActive(true);

            string atlasName = string.Empty;
            string iconName = string.Empty;
            string nameColor = string.Empty;
            string SetNamecolor = string.Empty;

            // Fills atlasName and iconName through ref, and they are then used for GoodsIcon.
            Common.GetAwardItemAtlasAndSprite(mitem.MailAwardItem, ref atlasName, ref iconName);

            UISprite IconFrame = itemElement.GetComponent<UISprite>();
            UISprite GoodsIcon = itemElement.FindChildGameObject("GoodsIcon").GetComponent<UISprite>();
            UILabel Num = itemElement.FindChildGameObject("L_Num").GetComponent<UILabel>();
            GameObject DNASign = itemElement.FindChildGameObject("DNASign");
            GameObject FragSign = itemElement.FindChildGameObject("FragSign");

            View.SetAwardItemFrame(IconFrame, mitem.MailAwardItem);

            View.SetUISpriteName(GoodsIcon.gameObject, atlasName, iconName, false, false);
            Num.text = mitem.MailAwardItem.AwardNum.ToString();
            // The count label is hidden for RWTEquipFrag rewards and shown for every other award
            // type.
            Num.gameObject.SetActive(mitem.MailAwardItem.AwardType != GameServer.Proto.Commom.EnumRewardType.RWTEquipFrag);


            // Picked items have the frame and icon tinted to grey 0.3; unpicked items are reset to
            // white, because slots are reused between mails.
            if (mitem.IsPicked)
            {
                IconFrame.color = new Color(0.3f, 0.3f, 0.3f);
                GoodsIcon.color = new Color(0.3f, 0.3f, 0.3f);
            }
            else
            {
                IconFrame.color = Color.white;
                GoodsIcon.color = Color.white;
            }

            

            //显示DNA碎片和设备碎片的标记
            int type = 0;
            // type stays 0 for award types other than goods and equipment, which hides both signs;
            // for goods and equipment, GoodsCfg.MainType 3 shows DNASign and 4 shows FragSign.
            if (mitem.MailAwardItem.AwardType == GameServer.Proto.Commom.EnumRewardType.RWTGoods || mitem.MailAwardItem.AwardType == GameServer.Proto.Commom.EnumRewardType.RWTEquip)
            {
                var cfg = global::cfg.CfgGenericity<global::cfg.GoodsCfg>.Get(mitem.MailAwardItem.CfgId);
                type = cfg.MainType;
            }
            DNASign.SetActive(type == 3);
            FragSign.SetActive(type == 4);


        }

        /// <summary>
        /// 显示邮件物品获得的详情
        /// </summary>
        private void ShowMailItemAwardTips(GameServer.Proto.Protocol.Mail.MailItems itemInfo)
        {
            // Builds an award tip holding just this one item, so a claim with several picked items
            // opens one tip per item.
            var param = new UIGoodsTips.InParam();
            param.title = UIGoodsTips.TitleEnum.Award;
            var item = itemInfo.MailAwardItem;
            param.listItem.Add(new UIGoodsTips.ItemData() { id = item.CfgId, num = item.AwardNum, type = item.AwardType });

            ViewManager.Ins.ShowView<UIGoodsTips>(UIViews.UIGoodsTips, param, false);
        }
    }
}
