/*
 * Runs the client's startup update check and the download of new packages. GetRemoteApkVersion
 * fetches the remote version.txt and takes its first line as the remote version.
 * GetLocalClientVersion then takes the local version from a saved res/version.txt or, if there is
 * none, from the APK version name, and CheckUpdate compares the two. A higher major or minor part
 * raises OnNeedInstallNewClient, a higher third part raises OnNeedUpdate, and otherwise the check
 * finishes and GetServerList fetches and parses the XML server list. Once both UpdateFinished and
 * the server-list flag are set, the versions are written back to res/version.txt, while the
 * download coroutines report size, progress and completion through UpdateEvent.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Assets.Scripts.UI;
using Assets.Scripts.Load;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Server;
using Assets.Scripts.MsgAlert;

namespace Assets.Scripts.Login
{
    /// <summary>
    /// 游戏更新管理
    /// </summary>
    public class UpdateMgr : Singleton<UpdateMgr>
    {
        #region Fields
        #region update variable
        /// <summary>
        /// Version strings have the form "major.minor.patch" with dots between the parts. They stay
        /// empty until the loads fill them, and an empty local or remote value makes CheckUpdate
        /// skip the update.
        /// </summary>
        string _mLocalClientVersion = string.Empty;
        string _mRemoteClientVersion = string.Empty;
        string _mExternalSdPath = string.Empty;
        string _mRemoteServerListVersion = string.Empty;
        string _mServerVersion = string.Empty;
        /// <summary>
        /// Names of downloaded files recorded in PlayerPrefs by SaveNewApkFileName and
        /// SavePatchFileName. Init deletes those files on the next start.
        /// </summary>
        string _mNewApkFileName = string.Empty;
        string _mPatchFileName = string.Empty;
        /// <summary>
        /// Set once the version check has concluded or been skipped. It stops a later reload of the
        /// version from running CheckUpdate again, and together with _mServerListUpdateFinished it
        /// gates SaveInfo.
        /// </summary>
        public bool UpdateFinished = false;
        #endregion

        #region service
        bool _mServerListUpdateFinished = false;
        #endregion

        /// <summary>
        /// Progress callbacks for the UI. The int argument is a fixed value chosen at each call
        /// site.
        /// </summary>
        public Utils.IntDelegate GetGongGaoSuccess;
        public Utils.IntDelegate GetServerListSuccess;
        public Utils.FloatDelegate LoadCsvFileFinished;
        public Utils.IntDelegate GetDataUpdateFinished;
        public Utils.VoidDelegate GongGaoPanelClose;
        #endregion
        
        #region Functions

        #region service
        //self serverlist
        public void GetServerList()
        {
            bool ab = false;
            ab = true;
            string serverListUrl = Main.Ins.GetAddressServerlist();//获取服务器列表路径

            // The downloaded text arrives in OnServerListLoaded; on failure OnGetServerListError
            // shows a network error view.
            LoadTask task = new LoadTask()
            {
                resource = serverListUrl,
                type = LoadTask.ResType.URLText,
                onLoaded = new LoadTask.OnLoaded(OnServerListLoaded),
                context = ab,
                onError = OnGetServerListError
            };

            LoadMgr.Instance.Load(task);
        }

        private void OnGetServerListError(string strPath, string strError, object context)
        {
            GameDebug.LogError("错误:获取服务器列表失败");
            NetErrorTips mConfirmWnd = ViewManager.Ins.GetView<NetErrorTips>();
            // Casting to UnityEngine.Object uses Unity's overloaded null check, which also treats
            // a destroyed view as null, so a new error view is shown only when none is alive.
            if (((UnityEngine.Object)mConfirmWnd) == null)
            {
                ViewManager.Ins.ShowView<NetErrorTips>(-1);
            }
        }
        #endregion

        /// <summary>
        /// Resets every flag and version so that state from an earlier check can't short-circuit
        /// this one. It also deletes any APK or patch file whose name was stored in PlayerPrefs,
        /// which clears downloads left over from the last run.
        /// </summary>
        public void Init()
        {
            UpdateFinished = false;
            _mServerListUpdateFinished = false;


            _mLocalClientVersion = string.Empty;
            _mRemoteClientVersion = string.Empty;
            _mServerVersion = string.Empty;
            _mRemoteServerListVersion = string.Empty;
            _mNewApkFileName = PlayerPrefs.HasKey("newApkFileName") ? PlayerPrefs.GetString("newApkFileName") : string.Empty;
            _mPatchFileName = PlayerPrefs.HasKey("patchFileName") ? PlayerPrefs.GetString("patchFileName") : string.Empty;

            _mExternalSdPath = AndroidSDKInterface.Instance.GetExternalSdPath();

            if (_mNewApkFileName != string.Empty)
            {
                AndroidSDKInterface.Instance.DeleteFile(_mNewApkFileName);
            }
            if (_mPatchFileName != string.Empty)
            {
                AndroidSDKInterface.Instance.DeleteFile(_mPatchFileName);
            }
        }

        /// <summary>
        /// Compares the three integer parts in order and returns at the first difference: 1 if A is
        /// newer, -1 if it is older, and 0 if they are equal. Because the parts compare as integers
        /// rather than text, 1.2.10 against 1.3.0 returns -1 at the minor part.
        /// </summary>
        int IsVersionANewer(string versionA, string versionB)
        {

            int[] verA = ParseVersionStr(versionA);
            int[] verB = ParseVersionStr(versionB);
            for (int i = 0, end = verA.Length; i < end; ++i)
            {
                int v1 = verA[i];
                int v2 = verB[i];
                if (v1 > v2)
                {
                    return 1;
                }
                else if (v1 < v2)
                {
                    return -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// True only when the remote version is newer and its major or minor part is higher. For
        /// example, remote 1.3.0 over local 1.2.9 needs a new client, while 1.2.5 over 1.2.3 fails
        /// the second test and is left to NeedUpdate.
        /// </summary>
        bool NeedInstallNewClient(string remoteVersion, string localeVersion)
        {
            if (IsVersionANewer(remoteVersion, localeVersion) <= 0)
            {
                return false;
            }
            int[] remote = ParseVersionStr(remoteVersion);
            int[] locale = ParseVersionStr(localeVersion);
            if (remote[0] <= locale[0] && remote[1] <= locale[1])
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares the cached strings, so the result only means something after both versions have
        /// been loaded.
        /// </summary>
        public bool NeedUpdate()
        {
            return IsVersionANewer(_mRemoteClientVersion, _mLocalClientVersion) > 0;
        }

        /// <summary>
        /// The second parameter holds the downloaded text. Each server element under the first root
        /// node becomes a ServerCfg registered with ServerMgr. int.Parse throws if id, port or
        /// status is missing or not numeric, which stops the loop before the finish events run.
        /// </summary>
        void OnServerListLoaded(string strpath, System.Object ab, System.Object context)
        {
            string strserverlist = (string)ab;

            var parser = new XMLParser();
            XMLNode node = parser.Parse(strserverlist);

            foreach (XMLNode child in node.GetNodeList("root>0>server"))
            {
                ServerCfg serverNode = new ServerCfg();

                serverNode.Id = int.Parse(child.GetValue("@id"));
                serverNode.Name = child.GetValue("@name");
                serverNode.Port = int.Parse(child.GetValue("@port"));
                serverNode.Status = int.Parse(child.GetValue("@status"));
                serverNode.Host = child.GetValue("@host");
                
                ServerMgr.Instance.Add(serverNode);
                GameDebug.LogWarning(Utils.GetColorLog("Name:" + serverNode.Name + "\tId:" + serverNode.Id + "\t Ip:  " + serverNode.Host + ":" + serverNode.Port, Color.white));
            }

            if (UpdateEvent.OnServerListUpdateFinished != null)
            {
                UpdateEvent.OnServerListUpdateFinished();
            }

            // Writing version.txt needs both the finished version check and this list; whichever
            // finishes second triggers SaveInfo.
            _mServerListUpdateFinished = true;
            GetServerListSuccess(10);
            if (UpdateFinished && _mServerListUpdateFinished)
            {
                SaveInfo();
            }
        }


        /// <summary>
        /// 解析版本号
        /// </summary>
        /// <param name="versionStr">版本号(字符串去首尾空格才能使用)</param>
        int[] ParseVersionStr(string versionStr)
        {
            versionStr = versionStr.Trim();
            char[] charSplits = { '.' };
            string[] tmp = versionStr.Split(charSplits);
            return new int[] { int.Parse(tmp[0]), int.Parse(tmp[1]), int.Parse(tmp[2]) };
        }


        #region Mgr
        void SaveInfo()
        {
            SaveVersionInfo();
        }

        /// <summary>
        /// 保存版本信息
        /// </summary>
        public void SaveVersionInfo()
        {
            // Rewrites res/version.txt with three CRLF-separated lines: the remote client version,
            // the server version and the server list version. On the next start
            // GetLocalClientVersion reads the first line as the local version, so saving marks the
            // remote version as installed.
            string filePath = Utils.GetDataLocalFilePath("res/version.txt");

            // The directory part is cut at the last '/', so the path must use forward slashes. The
            // directory is created first because File.Create needs it to exist, and File.Create
            // replaces any older file.
            string dirName = filePath.Substring(0, filePath.LastIndexOf('/'));
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            //重新写入本地信息
            FileStream fs = File.Create(filePath);
            string str = _mRemoteClientVersion + "\r\n" + _mServerVersion + "\r\n" + _mRemoteServerListVersion;
            byte[] writeBuf = Encoding.UTF8.GetBytes(str);
            fs.Write(writeBuf, 0, writeBuf.Length);
            fs.Close();
        }

        public string LocalClientVersion
        {
            get { return _mLocalClientVersion; }
        }

        /// <summary>
        /// Reports the remote version while an update is pending and the local one otherwise.
        /// </summary>
        public string ClientVersion
        {
            get
            {
                return NeedUpdate() ? _mRemoteClientVersion : _mLocalClientVersion;
            }
        }

        public string ExternalSdPath
        {
            get { return _mExternalSdPath; }
        }

        public string OldApkFileName
        {
            get
            {
                string apkFileName = AndroidSDKInterface.Instance.GetOldApkFileName();
                return apkFileName;
            }
        }

        public string NewApkFileName
        {
            get
            {
                string gameFileName = Utils.GetString(StringsConst.GAME_FILE_NAME);
                // Produces a name such as <game name>_1.3.0.apk from the remote version.
                string strFileName = gameFileName + "_" + _mRemoteClientVersion + ".apk";
                return strFileName;
            }
        }

        public string ApkPatchFileName
        {
            get
            {
                string gameFileName = Utils.GetString(StringsConst.GAME_FILE_NAME);
                // Names the patch after both ends of the upgrade, for example <game
                // name>_1.2.3_1.2.5.patch.
                string strFileName = gameFileName + "_" + LocalClientVersion + "_" + _mRemoteClientVersion + ".patch";
                return strFileName;
            }
        }

        public string RemoteClientVersion
        {
            get { return _mRemoteClientVersion; }
        }

        /// <summary>
        /// Only starts the load and waits one frame; the result comes through
        /// OnLoadedRemoteApkVersion or OnLoadedRemoteApkVersionError, not through this coroutine. A
        /// trailing '/' is added so that version.txt is appended as a path segment.
        /// </summary>
        public IEnumerator GetRemoteApkVersion()
        {
            string updateServerPath = Main.conf.getProperty("update", "address");
            if (updateServerPath[updateServerPath.Length - 1] != '/')
            {
                updateServerPath += '/';
            }
            LoadTask loadRemoteApkVersion = new LoadTask();
            loadRemoteApkVersion.resource = updateServerPath + @"version.txt";
            loadRemoteApkVersion.type = LoadTask.ResType.URLText;
            loadRemoteApkVersion.onLoaded = OnLoadedRemoteApkVersion;
            loadRemoteApkVersion.onError = OnLoadedRemoteApkVersionError;
            LoadMgr.Instance.Load(loadRemoteApkVersion);
            yield return new WaitForEndOfFrame();
        }

        void OnLoadedRemoteApkVersion(string strPath, System.Object obj, System.Object context)
        {
            // Only the first line of the remote file is used as the version. The local version is
            // loaded right after, so that CheckUpdate sees both.
            string strVersion = (string)obj;
            StringReader sr = new StringReader(strVersion);
            _mRemoteClientVersion = sr.ReadLine();
            sr.Close();



            GetLocalClientVersion();
        }
        void OnLoadedRemoteApkVersionError(string strpath, string strerror, System.Object context)
        {
            // When the remote version can't be loaded, OnUpdateFailed is raised and CheckUpdate is
            // never reached.
            if (UpdateEvent.OnUpdateFailed != null)
            {
                UpdateEvent.OnUpdateFailed();
            }
        }

        /// <summary>
        /// 获取原始版本
        /// </summary>
        public void GetLocalClientVersion()
        {
            string apkVersionName = string.Empty;

            // The APK version name is used only as the fallback when no saved version file exists.
            apkVersionName = AndroidSDKInterface.Instance.GetApkVersionName();

            string path = Utils.GetDataLocalFilePath("res/version.txt");

            bool exists = File.Exists(path);
            if (exists)
            {
                // The saved file is read from outside storage through LoadMgr, and
                // OnLoadTextVersion continues the check.
                LoadTask task = new LoadTask();
                task.resource = "res/version.txt";
                task.type = LoadTask.ResType.Text;
                task.loadFrom = LoadTask.LoadFrom.Outside;
                task.onLoaded = OnLoadTextVersion;
                LoadMgr.Instance.Load(task);
            }
            else
            {
                _mLocalClientVersion = apkVersionName;
                if (!UpdateFinished)
                {
                    CheckUpdate();
                }
            }
        }

        void CheckUpdate()
        {

            // A missing version on either side counts as nothing to update. The check is marked
            // finished and the finish events are raised, without fetching the server list here;
            // otherwise the comparison runs as a coroutine.
            if (_mRemoteClientVersion == string.Empty || _mLocalClientVersion == string.Empty)
            {
                UpdateFinished = true;
               
                if(GetDataUpdateFinished != null)
                    GetDataUpdateFinished(4);

                if (UpdateEvent.OnUpdateFinished != null)
                {
                    UpdateEvent.OnUpdateFinished();
                }
                return;
            }

            Utils.StartConroutine(CheckUpdateConroutine());
        }
        void OnLoadTextVersion(string strPath, System.Object obj, System.Object context)
        {
            string strVersion = (string)obj;
            StringReader sr = new StringReader(strVersion);
            string savedVersion = sr.ReadLine();

            sr.Close();

            // An already known local version is kept. Init clears it, so a fresh check takes the
            // saved one.
            if (_mLocalClientVersion == string.Empty)
            {
                _mLocalClientVersion = savedVersion;
            }

            //已检测过版本更新则不再检测
            if (!UpdateFinished)
            {
                CheckUpdate();
            }
        }

        /// <summary>
        /// The install test runs first because every case it accepts is also newer, so only a bump
        /// in the third part reaches NeedUpdate. The two update branches stop here and leave the
        /// next step to the event handlers, while the up-to-date branch finishes the check and then
        /// fetches the server list.
        /// </summary>
        IEnumerator CheckUpdateConroutine()
        {
            string oldApkFileName = string.Empty;

            oldApkFileName = AndroidSDKInterface.Instance.GetOldApkFileName();

            GameDebug.Log("---LoginMgr.CheckUpdate.oldApkFileName:" + oldApkFileName + ",apkVersionName: " + _mLocalClientVersion
                + ",remoteClientVersion: " + RemoteClientVersion);

            if (NeedInstallNewClient(_mRemoteClientVersion, _mLocalClientVersion))
            {

                if (UpdateEvent.OnNeedInstallNewClient != null)
                {
                    UpdateEvent.OnNeedInstallNewClient();
                }
            }
            else if (NeedUpdate())
            {
                if (UpdateEvent.OnNeedUpdate != null)
                {
                    UpdateEvent.OnNeedUpdate();
                }
            }
            else
            {
                UpdateFinished = true;
             
                if (GetDataUpdateFinished != null)
                    GetDataUpdateFinished(5);

                if (UpdateEvent.OnUpdateFinished != null)
                {
                    UpdateEvent.OnUpdateFinished();
                }
                GetServerList();
            }
            yield return new WaitForEndOfFrame();
        }



        #region 下载安装包
        /// <summary>
        /// Total size in bytes of the file to download, set by GetUpdateBytes.
        /// </summary>
        public int UpdateBytes { get; protected set; }
        /// <summary>
        /// Divides by 1024 once to get kilobytes, and a second time only when the result is above
        /// 1024 KB. For example, 1536 gives 1.50k, 3145728 gives 3.00M, and exactly 1048576 stays
        /// 1024.00k.
        /// </summary>
        public string GetBytesDesc(int bytes)
        {
            float b = bytes / 1024.0f;
            if (b > 1024.0f)
            {
                b = b / 1024.0f;
                return b.ToString("0.00") + "M";
            }
            else
            {
                return b.ToString("0.00") + "k";
            }
        }

        /// <summary>
        /// Requests only the first two bytes and reads the total size after the '/' in
        /// Content-Range, so "bytes 0-1/5242880" gives 5242880. If the request fails, the exit
        /// dialog is shown.
        /// </summary>
        public IEnumerator GetUpdateBytes(string url)
        {
            GameDebug.Log("--->LoadMgr.GetUpdateBytes.url: " + url);

            Dictionary<string, string> header = new Dictionary<string, string>();
            //只请求开头的字节,从返回的范围头中读取文件总大小
            header["RANGE"] = "bytes=0-1";
            WWW myW = new WWW(url, null, header);
            yield return myW;
            if (myW.error != null)
            {
                GameDebug.LogError("--->LoadMgr.GetUpdateBytes.url: " + url + ", " + myW.error);
                HandleDownloadError();
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
            string result;
            if (myW.responseHeaders == null || !myW.responseHeaders.TryGetValue("CONTENT-RANGE", out result))
            {
                // A server that ignores the range sends the whole file and no Content-Range, so
                // the body length is the size.
                UpdateBytes = myW.bytes.Length;
                yield return true;
                yield break;
            }
            int indexOfResult = result.IndexOf('/');
            string sizeStr = result.Substring(indexOfResult + 1);
            // int.Parse throws if the total is not a number or exceeds the int range.
            UpdateBytes = int.Parse(sizeStr);
            yield return true;
        }

        public float DownloadProgress;
        public byte[] DownloadBytes;

        /// <summary>
        /// Polls once per frame and copies the progress, which runs from 0 to 1, into
        /// DownloadProgress for the UI; on an error it shows the exit dialog and stops. On success
        /// the body is kept in DownloadBytes, and after two more frames the patch or APK finished
        /// event is raised, depending on isPatch.
        /// </summary>
        public IEnumerator StartDownloadWithProgress(string url, bool isPatch)
        {
            var myW = new WWW(url);
            while (!myW.isDone)
            {
                if (null != myW.error)
                {
                    GameDebug.LogError("--->LoadMgr.StartDownloadWithProgress.url: " + url + ", isPatch: " + isPatch + ", " + myW.error);
                    HandleDownloadError();
                    yield break;
                }
                DownloadProgress = myW.progress;
                yield return null;
            }
            if (null != myW.error)
            {
                GameDebug.LogError("--->LoadMgr.StartDownloadWithProgress.url: " + url + ", isPatch: " + isPatch + ", " + myW.error);
                HandleDownloadError();
                yield break;
            }
            this.DownloadProgress = 1.0f;
            DownloadBytes = new byte[myW.bytes.Length];
            DownloadBytes = myW.bytes;
            GameDebug.LogError("--->LoginMgr.StartDownloadWithProgress.UpdateBytes: " + UpdateBytes + ", download bytes: " + myW.bytes.Length);
            yield return myW;

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            if (isPatch)
            {
                if (UpdateEvent.OnPatchFileDownloadFinished != null)
                {
                    UpdateEvent.OnPatchFileDownloadFinished();
                }
            }
            else
            {
                if (UpdateEvent.OnNewApkDownloadFinished != null)
                {
                    UpdateEvent.OnNewApkDownloadFinished();
                }
            }
        }

        void HandleDownloadError()
        {
            // Stops the download coroutine by name, then shows a confirm box whose only action
            // quits the game. Escaped \n sequences in the localized text become real newlines, and
            // each resulting line becomes its own content row.
            Utils.StopConroutine("StartDownloadWithProgress");
            MessageBoxContext context = new MessageBoxContext();
            context.IsHaveBiaoTi = false;
            context.IsShowWuPin = false;
            context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
            
            string str = Utils.GetString(StringsConst.DOWNLOAD_ERROR_AND_EXIT_GAME).Replace("\\n", "\n");
            string[] splitStrs = str.Split('\n');
            for (int i = 0; i < splitStrs.Length; i++)
            {
                MessageBoxContext.MessageBoxContent content = new MessageBoxContext.MessageBoxContent();
                content.TextStr = splitStrs[i];
                context.MessageBoxContentList.Add(content);
            }
            MessageBox.ShowConfirm(context, OnDownloadError);
        }

        void OnDownloadError()
        {
            Main.Ins.OnApplicationQuit();
        }

        public void SaveNewApkFileName(string newApkFileName)
        {
            // Recorded so that Init can delete the file on the next start. PlayerPrefs.Save writes
            // it to disk at once.
            PlayerPrefs.SetString("newApkFileName", newApkFileName);
            PlayerPrefs.Save();
        }

        public void SavePatchFileName(string patchFileName)
        {
            PlayerPrefs.SetString("patchFileName", patchFileName);
            PlayerPrefs.Save();
        }
        #endregion

        #endregion

        public void Release()
        {
        }
        #endregion

    }
}
