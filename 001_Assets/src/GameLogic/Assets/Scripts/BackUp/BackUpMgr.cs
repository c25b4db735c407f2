/*
 * Holds the backup entries the server sends and a persisted auto-add flag. Init loads the flag
 * from PlayerPrefs and registers three message handlers; each handler updates BackUps, where
 * needed, and then forwards the message to its public event. GetBackUps sends a request, and
 * Release clears the list and writes the flag back to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GameServer.Proto;
using GameServer.Proto.Protocol.BackUps;
using Assets.Scripts.NetMsg.Backup;
using Assets.Scripts.NetMsg.Online;
using SGetBackUp = GameServer.Proto.Protocol.BackUps.SGetBackUp;
using SAsyncConfirmBackUp = GameServer.Proto.Protocol.BackUps.SAsyncConfirmBackUp;
using SAutoBackUp = GameServer.Proto.Protocol.BackUps.SAutoBackUp;

namespace Assets.Scripts.BackUp
{
    public class BackUpMgr : Singleton<BackUpMgr>
    {
        /// <summary>
        /// Replaced wholesale by an SGetBackUp message and reduced to a single entry by an
        /// SAutoBackUp message.
        /// </summary>
        public List<BackUpInfo> BackUps = new List<BackUpInfo>();

        public event Action<SGetBackUp> OnSGetBackUp;
        public event Action<SAsyncConfirmBackUp> OnSAsyncConfirmBackUp;
        public event Action<SAutoBackUp> OnSAutoBackUp;

        /// <summary>
        /// 是否自动添加角色
        /// </summary>
        public bool IsAutoAddBackUp
        {
            get;
            set;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            IsAutoAddBackUp = false;
            // Release stores the flag as bool.ToString text ("True" or "False"), which bool.Parse
            // reads back; when the key is absent the flag stays false.
            IsAutoAddBackUp = PlayerPrefs.HasKey("IsAutoAddBackUp") ? bool.Parse(PlayerPrefs.GetString("IsAutoAddBackUp")) : false;

            MsgEx<SGetBackUp>.handler += OnSGetBackUpRecv;
            MsgEx<SAsyncConfirmBackUp>.handler += OnSAsyncConfirmBackUpRecv;
            MsgEx<SAutoBackUp>.handler += OnSAutoBackUpRecv;
        }

        private void OnSGetBackUpRecv(SGetBackUp msg)
        {
            // Clearing happens before the null check, so a message without BackUpInfos leaves an
            // empty list and raises no event.
            ClearBackUps();

            if (msg.BackUpInfos == null)
            {
                return;
            }

            // The message's own list object becomes BackUps, so a later ClearBackUps empties that
            // same list.
            BackUps = msg.BackUpInfos;

            if (OnSGetBackUp != null)
            {
                OnSGetBackUp(msg);
            }
        }

        /// <summary>
        /// 清除备份
        /// </summary>
        private void ClearBackUps()
        {
            if (BackUps != null)
            {
                BackUps.Clear();
            }
        }

        private void OnSAsyncConfirmBackUpRecv(SAsyncConfirmBackUp msg)
        {
            // Pure pass-through: this message does not touch BackUps.
            if (OnSAsyncConfirmBackUp != null)
            {
                OnSAsyncConfirmBackUp(msg);
            }
        }

        private void OnSAutoBackUpRecv(SAutoBackUp msg)
        {
            // Any earlier entries are dropped first; for example, 3 stored backups become just the
            // one in this message.
            ClearBackUps();
            if (msg.BackUpInfo == null)
            {
                return;
            }

            BackUps.Add(msg.BackUpInfo);

            if (OnSAutoBackUp != null)
            {
                OnSAutoBackUp(msg);
            }
        }

        /// <summary>
        /// 获取备份
        /// </summary>
        /// <param name="id"></param>
        public void GetBackUps(Int64 id)
        {
            Assets.Scripts.NetMsg.Backup.CGetBackUp msg = new Assets.Scripts.NetMsg.Backup.CGetBackUp();
            // Only sends the request; BackUps changes when an SGetBackUp message is handled by
            // OnSGetBackUpRecv.
            msg.SetData(new GameServer.Proto.Protocol.BackUps.CGetBackUp() { Id = id });
            OnlineMgr.Ins.Send(msg);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Release()
        {
            ClearBackUps();
            PlayerPrefs.DeleteKey("IsAutoAddBackUp");
            // The current flag is written as text so the next Init can parse it, and Save flushes
            // it to disk.
            PlayerPrefs.SetString("IsAutoAddBackUp", Singleton<BackUpMgr>.Instance.IsAutoAddBackUp.ToString());
            PlayerPrefs.Save();
        }
    }
}
