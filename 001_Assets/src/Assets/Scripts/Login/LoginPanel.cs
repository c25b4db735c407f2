/*
 * Runs the login screen. It first shows a load bar fed by progress events from UpdateMgr, then
 * switches to the login controls once loading is complete. When onShow gets a flag, it subscribes
 * to UpdateEvent and either checks the remote apk version or treats the update as already done.
 * Update events can lead to downloading a full apk or a bsdiff patch, writing it under
 * ExternalSdPath and starting the install. After loading, LoginInit sorts the servers, picks a
 * default from the PlayerPrefs keys server_id, server_id1 and server_id2, and starts the SDK
 * login; onDestroy removes the subscriptions made in Awake and onShow.
 */
namespace Assets.Scripts.Login
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using Assets.Scripts.Audio;
	using Assets.Scripts.MsgAlert;
	using Assets.Scripts.NetMsg.Online;
	using Assets.Scripts.NetMsg.Share;
	using Assets.Scripts.Public;
	using static Assets.Scripts.Public.Utils;
	using Assets.Scripts.Register;
	using Assets.Scripts.Resource;
	using Assets.Scripts.Server;
	using Assets.Scripts.Statistics;
	using Assets.Scripts.UI;
	using GameServer.Proto;
	using UnityEngine;

	public class LoginPanel : View
	{
		private const float LoadShowSpeed = 0.4f;

		/// <summary>
		/// Native entry in the bsdiff library, called argc/argv style through ApplyPatch;
		/// StartUpdatePatch treats a return of 0 as success and anything else as failure.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("bsdiff")]
		public static extern int applypatch(int a, string[] b);

		private GameObject Root;

		private GameObject BanBenHao;

		private GameObject BeiTelvarel;

		private GameObject ibtn_FuWuQiAnNiu;

		private GameObject MostNewServer;

		private GameObject ibtn_KuaiSuJinRu;

		private GameObject ibtn_ZhuCeZhangHao;

		private GameObject ZhuCe;

		private GameObject Account;

		/// <summary>
		/// Filled by SortedServersList in descending Id order, so index 0 holds the highest Id and
		/// GetDefaultServer uses it as the fallback server.
		/// </summary>
		private List<ServerCfg> _mDateSortedServersList = new List<ServerCfg>();

		/// <summary>
		/// Set true by OnUpdateFinished and false by OnUpdateFailed; OnServerListUpdateFinished
		/// only refreshes the version label while it is true.
		/// </summary>
		private bool _mUpdateFinished;

		private UIToggle btnGuide;
		private GameObject _mGuideSwitch;

		//load progress
		private UISlider _mLoadSlider;
		/// <summary>
		/// Set by OnGetDataUpdateFinished; loading only counts as finished once this is set,
		/// whatever the progress total is.
		/// </summary>
		private bool _mIsDataUpdateFinished;
		private bool _mIsLoadFinished;
		/// <summary>
		/// One-shot latch that lets Update swap from the load view to the login view exactly once.
		/// </summary>
		private bool _mIsLoadTo100Percent;
		/// <summary>
		/// Sum of the percent values from the progress events, on a 0 to 100 scale;
		/// ShowLoadingProgress divides it by 100 for the slider.
		/// </summary>
		private float _mLoadingProgress;

		public List<ServerCfg> DateSortedServersList
		{
			get
			{
				return this._mDateSortedServersList;
			}
		}

		/// <summary>
		/// Returns without change when the Account object has no UILabel.
		/// </summary>
		public void SetAccount(string account)
		{
			UILabel component = this.Account.GetComponent<UILabel>();
			if (component == null) return;

			component.text = account;
		}

		protected override void Awake()
		{
			base.Awake();
			ViewManager.GetInstance().addView(this);
			// FindObjs must run before AddDelegate, because AddDelegate attaches handlers to the
			// objects that FindObjs stores.
			FindObjs();
			AddDelegate();

			// When IsCpAccountOpen is true, the method returns here, so the register button stays
			// visible and _mUpdateFinished is not reset.
			if (BaseSdkHelper.GetInstance().IsCpAccountOpen()) return;

			if (this.ibtn_ZhuCeZhangHao != null)
			{
				this.ibtn_ZhuCeZhangHao.SetActive(false);
			}

			this._mUpdateFinished = false;
		}

		protected override void onShow(object param = null, Type childView = null)
		{
			// A non-null param is unboxed as a bool, so callers must pass a bool. Null skips the
			// update branch and only refreshes the account display.
			if (param != null)
			{
				this.BanBenHao.SetActive(false);
				// Subscribed here rather than in Awake, so update callbacks only reach a panel
				// shown with a param; RemoveUpdateEventDelegate undoes this in onDestroy.
				this.AddUpdateEventDelegate();
				bool hasUpdate = (bool)param;
				if (hasUpdate)
				{
					StartCoroutine(UpdateMgr.Instance.GetRemoteApkVersion());
					string apkVersion = AndroidSDKInterface.Instance.GetApkVersionName();
					GameDebug.Log("--->NewLoginPanel.onShow.apkVersion: " + apkVersion);
				}
				else
				{
					PlatformMgr.Instance.ShowPlatformToolbar();

					// With no update, the method marks UpdateMgr finished and calls
					// OnUpdateFinished directly, so the notice and the server list request follow
					// the same path as after an update.
					UpdateMgr.Instance.UpdateFinished = true;
					this.OnUpdateFinished();
				}
			}

			this.ShowRegisterOrAccount();
		}

		/// <summary>
		/// Looks up children by fixed hierarchy paths; if a path is missing, Transform.Find returns
		/// null and the .gameObject access that follows throws.
		/// </summary>
		public void FindObjs()
		{
			this.Root = gameObject;

			//Load
			_mLoadSlider = Root.transform.Find("Load/JinDuTiao").GetComponent<UISlider>();

			//Login
			this.ibtn_FuWuQiAnNiu = this.Root.transform.Find("Login/ibtn_FuWuQiAnNiu").gameObject;
			this.MostNewServer = this.Root.transform.Find("Login/ibtn_FuWuQiAnNiu/Animation/MostNewServer").gameObject;
			this.ibtn_KuaiSuJinRu = this.Root.transform.Find("Login/ibtn_KuaiSuJinRu").gameObject;
			this.ibtn_ZhuCeZhangHao = this.Root.transform.Find("Login/ibtn_ZhuCeZhangHao").gameObject;
			this.ZhuCe = this.Root.transform.Find("Login/ibtn_ZhuCeZhangHao/Animation/ZhuCe").gameObject;
			this.Account = this.Root.transform.Find("Login/ibtn_ZhuCeZhangHao/Animation/Account").gameObject;

			//all
			this.BanBenHao = this.Root.transform.Find("BanBenHao").gameObject;
			this.BeiTelvarel = this.Root.transform.Find("BeiTelvarel").gameObject;

			//gp
			btnGuide = this.gameObject.FindChildGameObject("btnGuideOn").GetComponent<UIToggle>();
			_mGuideSwitch = this.gameObject.FindChildGameObject("GuideSwich");
			_mGuideSwitch.gameObject.SetActive(false);
		}

		private void AddDelegate()
		{
			List<EventDelegate> ibtn_FuWuQiAnNiuCues = new List<EventDelegate>();
			ibtn_FuWuQiAnNiuCues.Add(new EventDelegate(this.OnClick_SelectServer));
			this.ibtn_FuWuQiAnNiu.AttachButtonAnimation(ibtn_FuWuQiAnNiuCues);

			List<EventDelegate> ibtn_KuaiSuJinRuCues = new List<EventDelegate>();
			ibtn_KuaiSuJinRuCues.Add(new EventDelegate(this.OnClick_FastInto));
			this.ibtn_KuaiSuJinRu.AttachButtonAnimation(ibtn_KuaiSuJinRuCues);

			List<EventDelegate> ibtn_ZhuCeZhangHaoCues = new List<EventDelegate>();
			ibtn_ZhuCeZhangHaoCues.Add(new EventDelegate(this.OnClick_ZhuCe));
			this.ibtn_ZhuCeZhangHao.AttachButtonAnimation(ibtn_ZhuCeZhangHaoCues);

			// The ZhuCe and Account labels both open UserRegisterUiPanel, in different ShowIndex
			// modes, and hide this panel.
			UIEventListener.Get(ZhuCe).onClick += delegate(GameObject obj)
			{
				ViewManager.Ins.ShowView<UserRegisterUiPanel>(-1, ShowIndex.RegisterWithOldAccount);
				ViewManager.Ins.HideView<LoginPanel>();
			};
			UIEventListener.Get(Account).onClick += delegate(GameObject obj)
			{
				ViewManager.Ins.ShowView<UserRegisterUiPanel>(-1, ShowIndex.Login2);
				ViewManager.Ins.HideView<LoginPanel>();
			};

			// These UpdateMgr events feed the load bar and its completion check; RemoveDelegate
			// unsubscribes the same five.
			UpdateMgr.Instance.GetGongGaoSuccess += OnGetGongGaoSuccess;
			UpdateMgr.Instance.GetServerListSuccess += OnGetServerListSuccess;
			UpdateMgr.Instance.LoadCsvFileFinished += OnLoadCsvFileFinished;
			UpdateMgr.Instance.GetDataUpdateFinished += OnGetDataUpdateFinished;
			UpdateMgr.Instance.GongGaoPanelClose += OnGongGaoPanelClose;

			btnGuide.value = Main.Ins.IsOpenGuide;
			// Assigned with = rather than +=, which replaces any earlier onClick handler on the
			// toggle's object; each click flips the global guide flag.
			UIEventListener.Get(btnGuide.gameObject).onClick = delegate(GameObject btn)
			{
				Main.Ins.IsOpenGuide = !Main.Ins.IsOpenGuide;
			};
		}

		/// <summary>
		/// Adds to the running total. For example, reports of 30, 30 and 40 from the three progress
		/// events bring it to 100.
		/// </summary>
		private void OnGetGongGaoSuccess(int percent)
		{
			_mLoadingProgress += percent;

			IsLoadFinished();
		}

		/// <summary>
		/// The 99.9 threshold tolerates float rounding. For example, 33.3 + 33.3 + 33.4 summed as
		/// floats can land just under 100 and still passes. Both the total and the data-update flag
		/// are needed.
		/// </summary>
		private void IsLoadFinished()
		{
			if (_mLoadingProgress >= 99.9f && _mIsDataUpdateFinished)
			{
				_mIsLoadFinished = true;
			}
		}

		private void OnGetServerListSuccess(int percent)
		{
			_mLoadingProgress += percent;

			IsLoadFinished();
		}

		private void OnLoadCsvFileFinished(float percent)
		{
			_mLoadingProgress += percent;

			IsLoadFinished();
		}

		/// <summary>
		/// The which argument is ignored; only the flag matters.
		/// </summary>
		private void OnGetDataUpdateFinished(int which)
		{
			_mIsDataUpdateFinished = true;

			IsLoadFinished();
		}

		/// <summary>
		/// Called once from Update through the _mIsLoadTo100Percent latch. LoginInit runs only
		/// after the login view is active.
		/// </summary>
		private void HideLoadShowLogin()
		{
			Root.transform.Find("Load").gameObject.SetActive(false);
			Root.transform.Find("Login").gameObject.SetActive(true);

			this.LoginInit();
		}

		/// <summary>
		/// Each call instantiates a new copy of the effect under BeiTelvarel and resets its local
		/// position, rotation and scale so it sits at the parent's origin.
		/// </summary>
		private void OnGongGaoPanelClose()
		{
			const string effectPath = "Effect/UI/UI_LoginPanelTeXiao";

			GameObject effectObj = Common.GetObjFromPrefab(effectPath);
			effectObj.transform.parent = BeiTelvarel.transform;
			effectObj.transform.localPosition = Vector3.zero;
			effectObj.transform.localEulerAngles = Vector3.zero;
			effectObj.transform.localScale = Vector3.one;
		}

		protected override void Start()
		{
		}

		protected override void onInit()
		{
		}

		public void LoginInit()
		{
			// Sorting must come first, because GetDefaultServer reads index 0 of the sorted list.
			this.SortedServersList();
			this.GetDefaultServer();

			// Subscribes before calling Login so the result callback is not missed; OnLoginResult
			// removes the subscription again.
			BaseSdkHelper.GetInstance().loginResult += OnLoginResult;
			BaseSdkHelper.GetInstance().Login();
		}

		/// <summary>
		/// Unsubscribes itself so each subscription handles one result. isSuc is ignored: CanLogin
		/// becomes true and the GongGaoPanel opens either way.
		/// </summary>
		public void OnLoginResult(bool isSuc)
		{
			BaseSdkHelper.GetInstance().loginResult -= OnLoginResult;

			LoginMgr.CanLogin = true;

			ViewManager.GetInstance().ShowModalView<GongGaoPanel>(View.LAYER_WAITTING);

            AudioMgr.Instance.PlayLoginMusic();
		}

		/// <summary>
		/// A stored account enables login and shows the account name in place of the ZhuCe label;
		/// with none, login stays blocked until an account exists.
		/// </summary>
		private void ShowRegisterOrAccount()
		{
			var account = LoginMgr.StoredAccount;

			if (!string.IsNullOrEmpty(account))
			{
				LoginMgr.CanLogin = true;

				this.ZhuCe.SetActive(false);
				this.Account.SetActive(true);
				this.Account.GetComponent<UILabel>().text = account;
			}
			else
			{
				LoginMgr.CanLogin = false;

				this.ZhuCe.SetActive(true);
				this.Account.SetActive(false);
			}
		}

		private void SortedServersList()
		{
			_mDateSortedServersList = ServerMgr.Instance.GetServerList().OrderByDescending(t => t.Id).ToList();
		}

		/// <summary>
		/// Picks the server to show. With no server_id, it uses the highest Id. A saved positive
		/// server_id is kept, and the recent-server keys are trimmed to match it. A zero or
		/// negative one clears all three keys and falls back to the highest Id. Any chosen Id that
		/// is no longer in the list is replaced the same way.
		/// </summary>
		private void GetDefaultServer()
		{
			int defaultId = -1;
			if (!PlayerPrefs.HasKey("server_id"))
			{
				defaultId = _mDateSortedServersList[0].Id;
                ServerMgr.Instance.SaveServerId(defaultId);
			}
			else
			{
				int serverIdInCache = PlayerPrefs.GetInt("server_id");
				if (serverIdInCache > 0)
				{
					defaultId = serverIdInCache;
					// Recent 2 Servers
					if (PlayerPrefs.HasKey("server_id1"))
					{
						int secondId = PlayerPrefs.GetInt("server_id1");
						// If server_id1 differs from the current id, the current id becomes
						// server_id1 and server_id2 is dropped, leaving one recent entry.
						if (secondId != serverIdInCache)
						{
							PlayerPrefs.SetInt("server_id1", serverIdInCache);
							if (PlayerPrefs.HasKey("server_id2"))
							{
								PlayerPrefs.DeleteKey("server_id2");
							}
							PlayerPrefs.Save();
						}
					}
					else if (PlayerPrefs.HasKey("server_id2"))
					{
						PlayerPrefs.DeleteKey("server_id2");
						PlayerPrefs.Save();
					}
				}
				else
				{
					PlayerPrefs.DeleteKey("server_id");
					PlayerPrefs.DeleteKey("server_id1");
					PlayerPrefs.DeleteKey("server_id2");
					PlayerPrefs.Save();
					// for new Client Version ,deleteKey server_id and Other default Recent 2 Servers
					defaultId = _mDateSortedServersList[0].Id;
					ServerMgr.Instance.SaveServerId(defaultId);
				}
			}

			// Example: the list holds Ids 12, 9 and 7 and server_id is 5. 5 is not found, so 12 is
			// saved and both recent keys are deleted.
			bool isConatianServer = ServerMgr.Instance.GetServerList().Exists(t => t.Id == defaultId);
			if (!isConatianServer)
			{
				defaultId = _mDateSortedServersList[0].Id;
                ServerMgr.Instance.SaveServerId(defaultId);
				PlayerPrefs.DeleteKey("server_id1");
				PlayerPrefs.DeleteKey("server_id2");
				PlayerPrefs.Save();
			}

			this.MostNewServer.GetComponent<UILabel>().text = ServerMgr.Instance.GetServerList().Find(t => t.Id == defaultId).Name;
		}

		/// <summary>
		/// Hides this panel before showing ServersPanel on the alert layer.
		/// </summary>
		private void OnClick_SelectServer()
		{
			AudioMgr.Instance.PlayClickButton();
			ViewManager.Ins.HideView<LoginPanel>();
			ViewManager.Ins.ShowView<ServersPanel>(View.LAYER_ALERT);
		}

		/// <summary>
		/// Only plays the click sound; navigation from the register button is handled by the ZhuCe
		/// and Account listeners.
		/// </summary>
		private void OnClick_ZhuCe()
		{
			AudioMgr.Instance.PlayClickButton();
		}

		/// <summary>
		/// Checks run in order. Login is refused until CanLogin is set. If the SDK is not logged
		/// in, the SDK login restarts and the click ends, so a second click is needed. Only then
		/// are the server and recent list saved and LoginMgr.Login called.
		/// </summary>
		private void OnClick_FastInto()
		{
			if (!LoginMgr.CanLogin)
			{
				GameDebug.LogError("Waitting for Login result!!!");
				AlertBox.Show("等待登录返回");
				return;
			}

			AudioMgr.Instance.PlayClickButton();
			GlobalStatisticsMgr.Instance.GetStatistics().ClickIntoGameStatistics();

			if (!BaseSdkHelper.GetInstance().IsLogin())
			{
				BaseSdkHelper.GetInstance().Login();
				return;
			}

			if (PlayerPrefs.HasKey("server_id"))
			{
                ServerMgr.Instance.SaveServerId(PlayerPrefs.GetInt("server_id"));
                this.SaveRecent2Servers();
            }
            else
            {
                // A missing server_id is only logged; LoginMgr.Login still runs after it.
                GameDebug.LogError("Error->NewLoginPanel:Can Not Find server_id In LocalClient!");
            }

            LoginMgr.Instance.Login();
        }

        /// <summary>
        /// Keeps a two-entry recent list with server_id1 newest. Example: server_id1 is 9 and
        /// server_id is 12, so server_id2 becomes 9 and server_id1 becomes 12. If server_id equals
        /// server_id1, nothing changes, and an older server_id2 is overwritten on a shift.
        /// </summary>
        private void SaveRecent2Servers()
        {
            if (!PlayerPrefs.HasKey("server_id1") && !PlayerPrefs.HasKey("server_id2"))
			{
				PlayerPrefs.SetInt("server_id1", PlayerPrefs.GetInt("server_id"));
				PlayerPrefs.Save();
			}
			else if (PlayerPrefs.HasKey("server_id1") && !PlayerPrefs.HasKey("server_id2"))
			{
				if (PlayerPrefs.GetInt("server_id") != PlayerPrefs.GetInt("server_id1"))
				{
					PlayerPrefs.SetInt("server_id2", PlayerPrefs.GetInt("server_id1"));
					PlayerPrefs.SetInt("server_id1", PlayerPrefs.GetInt("server_id"));
					PlayerPrefs.Save();
				}
			}
			else if (PlayerPrefs.HasKey("server_id1") && PlayerPrefs.HasKey("server_id2"))
			{
				if (PlayerPrefs.GetInt("server_id") != PlayerPrefs.GetInt("server_id1"))
				{
					PlayerPrefs.SetInt("server_id2", PlayerPrefs.GetInt("server_id1"));
					PlayerPrefs.SetInt("server_id1", PlayerPrefs.GetInt("server_id"));
					PlayerPrefs.Save();
				}
			}
		}

		protected override void onDestroy()
		{
            AudioMgr.Instance.StopLoginMusic();

            this.RemoveDelegate();
		}

		private void RemoveDelegate()
		{
			this.RemoveUpdateEventDelegate();
			// Stops the download, install and notice coroutines that were started on this
			// component.
			this.StopAllCoroutines();

			UpdateMgr.Instance.GetGongGaoSuccess -= OnGetGongGaoSuccess;
			UpdateMgr.Instance.GetServerListSuccess -= OnGetServerListSuccess;
			UpdateMgr.Instance.LoadCsvFileFinished -= OnLoadCsvFileFinished;
			UpdateMgr.Instance.GetDataUpdateFinished -= OnGetDataUpdateFinished;
			UpdateMgr.Instance.GongGaoPanelClose -= OnGongGaoPanelClose;
		}

		private void AddUpdateEventDelegate()
		{
			UpdateEvent.OnUpdateFinished += OnUpdateFinished;
			UpdateEvent.OnServerListUpdateFinished += this.OnServerListUpdateFinished;
			UpdateEvent.OnUpdateFailed += this.OnUpdateFailed;
			UpdateEvent.OnNeedInstallNewClient += this.OnNeedInstallNewClient;
			UpdateEvent.OnNeedUpdate += this.OnNeedUpdate;
		}

		private void RemoveUpdateEventDelegate()
		{
			UpdateEvent.OnUpdateFinished -= OnUpdateFinished;
			UpdateEvent.OnServerListUpdateFinished -= this.OnServerListUpdateFinished;
			UpdateEvent.OnUpdateFailed -= this.OnUpdateFailed;
			UpdateEvent.OnNeedInstallNewClient -= this.OnNeedInstallNewClient;
			UpdateEvent.OnNeedUpdate -= this.OnNeedUpdate;
		}

		#region Refresh
		public override void RefreshData()
		{
			int selectServerId = ServerMgr.Instance.GetCurrentServerId();
			this.MostNewServer.GetComponent<UILabel>().text = ServerMgr.Instance.GetServerList().Find(t => t.Id == selectServerId).Name;
		}
		#endregion

		protected override void onHide(Type childView = null)
		{
		}

		/// <summary>
		/// Update New Apk
		/// </summary>
		private void OnNeedInstallNewClient()
		{
			UpdateEvent.OnNeedInstallNewClient -= this.OnNeedInstallNewClient;
			StartCoroutine(ShowUpdateNewApkMsgConroutine());
		}

		private IEnumerator ShowUpdateNewApkMsgConroutine()
		{
			string url = Main.Ins.GetAddressNewClientUrl() + UpdateMgr.Instance.NewApkFileName;
			// Waits for GetUpdateBytes to complete, so UpdateBytes holds the fetched size when
			// ShowUpdateNewApkMsg reads it.
			yield return StartCoroutine(UpdateMgr.Instance.GetUpdateBytes(url));
			yield return new WaitForSeconds(0.5f);

			this.ShowUpdateNewApkMsg();
		}

		private string GetWifiPromptTxt()
		{
			// A network type of 1 counts as wifi. Any other type appends string 14413 to the
			// prompt; on wifi an empty string is appended.
			int networkType = AndroidSDKInterface.Instance.getNetworkType(); // wifi = 1
			if (networkType != 1)
			{
				return StringUtil.GetString(14413);
			}
			return string.Empty;
		}

		private void ShowUpdateNewApkMsg()
		{
			// An UpdateBytes of 0 is treated as a failed size fetch: an error is shown, then the
			// quit box, and no prompt appears.
			if (UpdateMgr.Instance.UpdateBytes == 0)
			{
				string message = "有Apk更新，获取Apk包失败";
				Common.ShowMany(new List<string>() { message });
				Common.ShowQuitGameBox();
				return;
			}

			// Replace turns literal backslash-n sequences in the localized text into real line
			// breaks.
			string messageStrTemp = (StringUtil.GetString(StringsConst.IF_UPDATE_NEW_APK)
					  + "\n(" + UpdateMgr.Instance.GetBytesDesc(UpdateMgr.Instance.UpdateBytes) + ")\n"
					  + this.GetWifiPromptTxt()
					).Replace(@"\n", "\n");
			View.SetTextStrColor(ref messageStrTemp, StringsConst.COLOUR_DEFALT);

			string[] proMess = new string[] { (messageStrTemp) };
			MessageBoxContext proBox = new MessageBoxContext();
			proBox.IsHaveBiaoTi = false;
			proBox.IsShowWuPin = false;
			proBox.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
			for (int s1 = 0; s1 < proMess.Length; ++s1)
			{
				MessageBoxContext.MessageBoxContent proCon = new MessageBoxContext.MessageBoxContent();
				proCon.TextStr = proMess[s1];
				proBox.MessageBoxContentList.Add(proCon);
			}
			UpdateMessageBox.Show(proBox, this.OnUpdateNewApkConfirm, this.OnUpdateNewApkQuit);
		}

		/// <summary>
		/// Start Update New Apk With Progressbar
		/// </summary>
		private void OnUpdateNewApkConfirm()
		{
			UpdateEvent.OnNewApkDownloadFinished += this.OnNewApkDownloadedFinished;

			string url = Main.Ins.GetAddressNewClientUrl() + UpdateMgr.Instance.NewApkFileName;
			StartCoroutine(UpdateMgr.Instance.StartDownloadWithProgress(url, false));
			ViewManager.GetInstance().ShowView<DownloadProgressBar>();
		}

		private void OnUpdateNewApkQuit()
		{
			Main.Ins.OnApplicationQuit();
		}

		private void OnNewApkDownloadedFinished()
		{
			UpdateEvent.OnNewApkDownloadFinished -= OnNewApkDownloadedFinished;

			StartCoroutine(StartInstallNewApk());
		}

		/// <summary>
		/// Writes DownloadBytes to ExternalSdPath plus NewApkFileName, which File.Create overwrites
		/// if it exists. It then saves the version and apk path and removes the progress bar. Each
		/// yield return true waits one frame before the install starts.
		/// </summary>
		private IEnumerator StartInstallNewApk()
		{
			yield return new WaitForSeconds(0.05f);

			byte[] downloadBytes = UpdateMgr.Instance.DownloadBytes;
			var path = UpdateMgr.Instance.ExternalSdPath + UpdateMgr.Instance.NewApkFileName;
			GameDebug.LogError("--->newapkFilePath: " + path);
			var stream = File.Create(path);

			GameDebug.LogError("--->NewLoginPanel.OnNewApkDownloadFinished.downloadDataLength: " + downloadBytes.Length);

			stream.Write(downloadBytes, 0, downloadBytes.Length);
			stream.Close();

			string newApkfileName = path;
			UpdateMgr.Instance.SaveVersionInfo();
			UpdateMgr.Instance.SaveNewApkFileName(newApkfileName);

			yield return true;

			ViewManager.GetInstance().Destroy<DownloadProgressBar>();
			yield return true;

			AndroidSDKInterface.Instance.StartInstallNewApk(newApkfileName);
			GameDebug.LogError("--->NewLoginPanel.InstallNewApk finished ");
		}

		private void OnDownloadedPatchFinifhed()
		{
			UpdateEvent.OnPatchFileDownloadFinished -= OnDownloadedPatchFinifhed;

			StartCoroutine(StartUpdatePatch());
		}

		/// <summary>
		/// Writes the patch file, then rebuilds the new apk from OldApkFileName with bspatch. On
		/// success it saves the version, raises the data-update and update-finished events, and
		/// starts installing. On failure it shows an alert and quits.
		/// </summary>
		private IEnumerator StartUpdatePatch()
		{
			yield return new WaitForSeconds(0.05f);

			byte[] downloadBytes = UpdateMgr.Instance.DownloadBytes;
			var path = UpdateMgr.Instance.ExternalSdPath + UpdateMgr.Instance.ApkPatchFileName;
			GameDebug.LogError("--->NewLoginPanel.OnDownloadedPatchFinifhed.path: " + path);
			var stream = File.Create(path);
			stream.Write(downloadBytes, 0, downloadBytes.Length);
			GameDebug.LogError("--->NewLoginPanel.OnDownloadedApkPatchFinifhed.downloadDataLength: " + downloadBytes.Length);
			stream.Close();

			string oldApkFileName = UpdateMgr.Instance.OldApkFileName;
			string newApkFileName = UpdateMgr.Instance.ExternalSdPath + UpdateMgr.Instance.NewApkFileName;
			string patchFileName = path;
			UpdateMgr.Instance.SaveNewApkFileName(newApkFileName);
			UpdateMgr.Instance.SavePatchFileName(patchFileName);

			yield return true;

			ViewManager.GetInstance().Destroy<DownloadProgressBar>();
			yield return true;
			
			var retCode = ApplyPatch(oldApkFileName, newApkFileName, patchFileName);
			if (retCode == 0)
			{
				UpdateMgr.Instance.SaveVersionInfo();

				AlertBox.Show(StringsConst.UPDATE_APK_PATCH_SUCCESS);
				UpdateMgr.Instance.UpdateFinished = true;
				if (UpdateMgr.Instance.GetDataUpdateFinished != null)
				{
					// Raising GetDataUpdateFinished also reaches this panel's
					// OnGetDataUpdateFinished, which sets the flag the load bar waits for.
					UpdateMgr.Instance.GetDataUpdateFinished(7);
				}

				if (UpdateEvent.OnUpdateFinished != null)
				{
					UpdateEvent.OnUpdateFinished();
				}

				AndroidSDKInterface.Instance.StartInstallNewApk(newApkFileName);

				string afterPatchVersion = AndroidSDKInterface.Instance.GetApkVersionName();
				GameDebug.LogError("--->Atfer applyPatch version: " + afterPatchVersion);
			}
			else // fail
			{
				AlertBox.Show(StringsConst.UPDATE_APK_PATCH_FAIL);
				Main.Ins.OnApplicationQuit();
			}
		}

		public static int ApplyPatch(string oldApkName, string newApkName, string patchName)
		{
			// argv[0] is the program name; the order is old apk, new apk, patch, and the count 4
			// passed below matches the array length.
			string[] argv = new string[] { "bspatch", oldApkName, newApkName, patchName };
			int result = applypatch(4, argv);
			return result;
		}
		/// <summary>
		/// Update Data
		/// </summary>
		private void OnNeedUpdate()
		{
			// Unsubscribes itself so the patch prompt appears once. Like the apk path, it fetches
			// the size first.
			UpdateEvent.OnNeedUpdate -= this.OnNeedUpdate;

			StartCoroutine(ShowUpdatePatchMsgConroutine());
		}

		private IEnumerator ShowUpdatePatchMsgConroutine()
		{
			string url = Main.Ins.GetAddressNewClientUrl() + UpdateMgr.Instance.ApkPatchFileName;
			yield return StartCoroutine(UpdateMgr.Instance.GetUpdateBytes(url));
			yield return new WaitForSeconds(0.5f);

			this.ShowUpdatePatchMsg();
		}

		private void ShowUpdatePatchMsg()
		{
			// Same failure handling as ShowUpdateNewApkMsg: a size of 0 shows an error and the
			// quit box.
			if (UpdateMgr.Instance.UpdateBytes == 0)
			{
				string message = "有补丁更新，获取补丁包失败";
				Common.ShowMany(new List<string>() { message });
				Common.ShowQuitGameBox();
				return;
			}

			MessageBoxContext proBox = new MessageBoxContext();
			proBox.IsHaveBiaoTi = false;
			proBox.IsShowWuPin = false;
			proBox.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
			MessageBoxContext.MessageBoxContent proCon = new MessageBoxContext.MessageBoxContent();
			proCon.TextStr = (StringUtil.GetString(StringsConst.IF_UPDATE_APK_PATCH)
							 + "\n(" + UpdateMgr.Instance.GetBytesDesc(UpdateMgr.Instance.UpdateBytes) + ")\n"
							 +	this.GetWifiPromptTxt()
							).Replace(@"\n", "\n");
			View.SetTextStrColor(ref proCon.TextStr, StringsConst.COLOUR_DEFALT);
			proBox.MessageBoxContentList.Add(proCon);
			UpdateMessageBox.Show(proBox, this.OnConfirmUpdateData, this.OnCancleUpdateData);
		}

		private void OnConfirmUpdateData()
		{
			// Subscribes before the download starts, passing true where the apk download passes
			// false.
			UpdateEvent.OnPatchFileDownloadFinished += this.OnDownloadedPatchFinifhed;

			string url = Main.Ins.GetAddressNewClientUrl() + UpdateMgr.Instance.ApkPatchFileName;
			StartCoroutine(UpdateMgr.Instance.StartDownloadWithProgress(url, true));
			ViewManager.GetInstance().ShowView<DownloadProgressBar>();
		}

		private void OnCancleUpdateData()
		{
			Main.Ins.OnApplicationQuit();
		}

		/// <summary>
		/// Update UI
		/// </summary>
		private void OnServerListUpdateFinished()
		{
			if (this._mUpdateFinished)
				this.UpdateWorkFinished();
		}

		private void OnUpdateFailed()
		{
			this._mUpdateFinished = false;
		}

		/// <summary>
		/// Sets the flag before the coroutine and UpdateWorkFinished, so a server-list event that
		/// arrives later also refreshes the label.
		/// </summary>
		private void OnUpdateFinished()
		{
			this._mUpdateFinished = true;

			StartCoroutine(ShowGongGaoCoroutine());

			this.UpdateWorkFinished();
		}

		private IEnumerator ShowGongGaoCoroutine()
		{
			Conf conf = Main.conf;
			// The notice address is read from the notice section, key address, of Main.conf. The
			// server list is requested one frame-end later.
			string noticeAddress = conf.getProperty("notice", "address");
			Singleton<NoticeMgr>.Instance.ShowNoticePanel(noticeAddress);

			yield return new WaitForEndOfFrame();
			UpdateMgr.Instance.GetServerList();
		}

		/// <summary>
		/// While the latch is unset and the slider is below 1, each frame starts a one-frame
		/// coroutine that copies progress into the slider. Example: a total of 99.95 puts the
		/// slider at 0.9995, and once loading is finished the login view appears.
		/// </summary>
		private void Update()
		{
			if (!_mIsLoadTo100Percent &&_mLoadSlider.value < 1f)
			{
				StartCoroutine(ShowLoadingProgress());
			}

			if (!_mIsLoadTo100Percent && _mIsLoadFinished && _mLoadSlider.value >= 0.99f)
			{
				_mIsLoadTo100Percent = true;
				HideLoadShowLogin();
			}
		}

		IEnumerator ShowLoadingProgress()
		{
			// Sets the slider immediately and then yields one frame; the coroutine does nothing
			// else.
			_mLoadSlider.value = _mLoadingProgress/100; yield return true;
		}

		/// <summary>
		/// Re-shows BanBenHao, which onShow hid, and fills it with the local client version fetched
		/// just before.
		/// </summary>
		private void UpdateWorkFinished()
		{
			this.BanBenHao.SetActive(true);
			UpdateMgr.Instance.GetLocalClientVersion();
			View.SetLabelText(this.BanBenHao, UpdateMgr.Instance.LocalClientVersion);
		}
	}
}
