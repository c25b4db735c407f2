/*
 * Answers native-platform queries from Unity's Application settings: network state is reduced to
 * none or wifi, and package id, version and storage root come from Application. Feedback, the old
 * package name and package install do nothing beyond returning empty or logging. DeleteFile
 * resolves names against the same storage root that GetExternalSdPath returns.
 */
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Public
{
    /// <summary>
    /// Android 原生接口（网络状态、安装包、文件）。桌面版：本机网络视为 wifi，不安装 apk
    /// </summary>
    public class AndroidSDKInterface : Singleton<AndroidSDKInterface>
    {
        public void Init()
        {
        }

        /// <summary> 友盟用户反馈，桌面版没有 </summary>
        public void StartFeedbackAgent()
        {
        }

        /// <summary> 0 无网络，1 wifi，2 wap，3 net </summary>
        public int getNetworkType()
        {
            // Only codes 0 and 1 can come back here, so callers never see 2 (wap) or 3 (net).
            return Application.internetReachability == NetworkReachability.NotReachable ? 0 : 1;
        }

        public string GetApkPackageName()
        {
            return Application.identifier;
        }

        public string GetApkVersionName()
        {
            return Application.version;
        }

        public string GetExternalSdPath()
        {
            // persistentDataPath is also what Utils.GetDataLocalFilePath builds on, so both
            // resolve to the same folder.
            return Application.persistentDataPath;
        }

        /// <summary> 上次下载的安装包文件名，桌面版没有 </summary>
        public string GetOldApkFileName()
        {
            return string.Empty;
        }

        public void DeleteFile(string fileName)
        {
            // A name relative to persistentDataPath is expected; a missing file is silently
            // ignored.
            string path = Path.Combine(GetExternalSdPath(), fileName);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void StartInstallNewApk(string fileName)
        {
            // Nothing is installed; the call only logs a warning.
            GameDebug.LogWarning("AndroidSDKInterface: cannot install " + fileName + " on this platform");
        }
    }
}
