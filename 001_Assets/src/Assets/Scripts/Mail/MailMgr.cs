/*
 * Keeps the client's copy of the player's mail list in step with the server and passes each mail
 * reply on to UI listeners. Init creates the list and hooks the five server message handlers. The
 * request methods send read, read-only and item-claim messages. The matching handlers update
 * AllMails before raising the public events, so a listener always sees the updated list. Init must
 * run before any handler or haveNewMails is used, since AllMails is only created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg.Mail;
using Assets.Scripts.NetMsg.Online;
using GameServer.Proto.Commom;
using GameServer.Proto.Protocol.Mail;
using SAllMails = GameServer.Proto.Protocol.Mail.SAllMails;
using SDelMail = GameServer.Proto.Protocol.Mail.SDelMail;
using SNewMail = GameServer.Proto.Protocol.Mail.SNewMail;
using SReadMail = GameServer.Proto.Protocol.Mail.SReadMail;
using SReadOnly = GameServer.Proto.Protocol.Mail.SReadOnly;

namespace Assets.Scripts.Mail
{
    public class MailMgr : Singleton<MailMgr>
    {
        public event Action<SAllMails> OnSAllMails;
        public event Action<SNewMail> OnSNewMail;
        public event Action<SReadMail> OnSReadMail;
        public event Action<SDelMail> OnSDelMail;
        public event Action<SReadOnly> OnSReadOnlyEven;

        public List<MailInfo> AllMails { get; private set; }

        /// <summary>
        /// True when at least one mail has any status other than RECEIVED, so read but unclaimed
        /// mails still count. It is false on an empty list.
        /// </summary>
        public bool haveNewMails
        {
            get
            {
                return
                    AllMails.Any(t =>
                                 t.Status != EnumMailStatus.RECEIVED);
            }
        }

        public void Init()
        {
            AllMails = new List<MailInfo>();
            MsgEx<SAllMails>.handler += OnSAllMailsRecv;
            MsgEx<SNewMail>.handler += OnSNewMailRecv;
            MsgEx<SReadMail>.handler += OnSReadMailRecv;
            MsgEx<SReadOnly>.handler += OnSReadOnly;
            MsgEx<SDelMail>.handler += OnSDelMailRecv;
        }

        /// <summary>
        /// Asks the server to mark one mail as read without claiming anything; the SReadOnly reply
        /// sets its status to READ in OnSReadOnly.
        /// </summary>
        public void QuestReadOnly(string MailID)
        {
            var read = new NetMsg.Mail.CReadOnly();
            read.SetData(new GameServer.Proto.Protocol.Mail.CReadOnly()
            {
                MailId = MailID
            });
            OnlineMgr.Ins.Send(read);
        }

        /// <summary>
        /// Sends a claim request that lists only the items not yet picked: with items A (picked), B
        /// and C it sends [B, C]. Mails without items send nothing here; SendTextReadMail covers
        /// them.
        /// </summary>
        public void RequestGetMailAwardItems(MailInfo mMailInfo)
        {
            if (mMailInfo.Itemses.Count > 0)
            {
                var cReadMail = new NetMsg.Mail.CReadMail();
                var data = (GameServer.Proto.Protocol.Mail.CReadMail) cReadMail.GetData();
                data.MailId = mMailInfo.Id;
                var pickeditemsList = new List<string>();
                foreach (var mItems in mMailInfo.Itemses)
                {
                    if (!mItems.IsPicked)
                    {
                        pickeditemsList.Add(mItems.Id);
                    }
                }
                data.PickedItems = pickeditemsList;
                OnlineMgr.Ins.Send(cReadMail);
            }
        }

        /// <summary>
        /// Acts only on a mail with no items that is still UNREAD; its successful reply makes
        /// OnSReadMailRecv mark it RECEIVED and remove it from AllMails.
        /// </summary>
        public void SendTextReadMail(MailInfo mMailInfo)
        {
            if (mMailInfo.Itemses.Count <= 0)
            {
                if (mMailInfo.Status == EnumMailStatus.UNREAD)
                {
                    var cReadMail = new NetMsg.Mail.CReadMail();
                    var data = (GameServer.Proto.Protocol.Mail.CReadMail) cReadMail.GetData();
                    data.MailId = mMailInfo.Id;
                    OnlineMgr.Ins.Send(cReadMail);
                }
            }
        }

        /// <summary>
        /// A reply with a null list is ignored and raises no event; otherwise the whole local list
        /// is replaced, not merged.
        /// </summary>
        private void OnSAllMailsRecv(SAllMails msg)
        {
            if (msg.AllMails == null)
            {
                return;
            }
            AllMails.Clear();
            AllMails.AddRange(msg.AllMails);
            if (OnSAllMails != null)
                OnSAllMails(msg);
        }

        private void OnSNewMailRecv(SNewMail msg)
        {
            AllMails.Add(msg.Data);
            if (OnSNewMail != null)
                OnSNewMail(msg);
        }

        /// <summary>
        /// On failure nothing changes and no event is raised; on success the mail with the matching
        /// id is set to READ.
        /// </summary>
        private void OnSReadOnly(SReadOnly msg)
        {
            if (!msg.bSuccess)
            {
                return;
            }
            var readMail = AllMails.Find(s => s.Id == msg.MailId);
            readMail.Status = EnumMailStatus.READ;
            if (OnSReadOnlyEven != null)
            {
                OnSReadOnlyEven(msg);
            }
        }

        /// <summary>
        /// needDeleteMail holds the removal back until the status has been set, and the event fires
        /// after the removal so listeners rebuild from the final list.
        /// </summary>
        private void OnSReadMailRecv(SReadMail msg)
        {
            MailInfo needDeleteMail = null;
            if (msg.Result)
            {
                var mReadMailInfo = AllMails.Find(s => s.Id == msg.Id);
                // A mail whose item list is null returns here, before the event is raised.
                if (mReadMailInfo.Itemses == null)
                {
                    return;
                }
                if (mReadMailInfo.Itemses.Count == 0)
                {
                    mReadMailInfo.Status = EnumMailStatus.RECEIVED;
                    needDeleteMail = mReadMailInfo;
                }
                else
                {
                    // Marks each item id returned by the server as picked; the mail becomes
                    // RECEIVED only when no unpicked item is left, otherwise UNRECEIVED.
                    msg.PickedItems.ForEach(
                        s => mReadMailInfo.Itemses.Find(t => t.Id == s).IsPicked = true);

                    mReadMailInfo.Status = mReadMailInfo.Itemses.Any(s => s.IsPicked != true)
                                               ? EnumMailStatus.UNRECEIVED
                                               : EnumMailStatus.RECEIVED;
                }
            }
            else
            {
                AlertBox.Show("读取失败");
            }
            if (needDeleteMail != null)
            {
                AllMails.Remove(needDeleteMail);
            }

            if (OnSReadMail != null)
            {
                OnSReadMail(msg);
            }
        }

        /// <summary>
        /// Removes every mail with the id on success; the event is raised either way, so listeners
        /// must check Result.
        /// </summary>
        private void OnSDelMailRecv(SDelMail msg)
        {
            if (msg.Result)
            {
                AllMails.RemoveAll(s => s.Id == msg.Id);
            }

            if (OnSDelMail != null)
            {
                OnSDelMail(msg);
            }
        }
    }
}
