/*
 * Boots the game client as a Unity MonoBehaviour and then drives per-frame updates for shared
 * managers. Start is a coroutine that waits for the SDK to report initialisation, clears the UI
 * camera, parses config.txt into the static conf, loads five core CSV tables through Prepare and
 * runs DoPrepare. Preload then queues the sensitive-word file and every registered CSV as one
 * async load group, and Start shows the login panel. When that group finishes, IEOnPreLoadComplete
 * builds derived config data and initialises the game managers over several frames, reporting
 * progress to UpdateMgr. Ins, UICam and conf are set during Start and read by other code, and the
 * address helpers need conf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using cfg;
using UnityEngine;
using System.IO;
using Assets.Scripts.Account;
using Assets.Scripts.Account.U8SDK;
using Assets.Scripts.Activities;
using Assets.Scripts.Audio;
using Assets.Scripts.Avatar;
using Assets.Scripts.BackUp;
using Assets.Scripts.Battle;
using Assets.Scripts.BattleView;
using Assets.Scripts.BuZhen;
using Assets.Scripts.ClientCfg;
using Assets.Scripts.Dungeon;
using Assets.Scripts.Equipment;
using Assets.Scripts.Friend;
using Assets.Scripts.JJC;
using Assets.Scripts.Load;
using Assets.Scripts.Login;
using Assets.Scripts.MsgAlert;
using Assets.Scripts.NetMsg;
using Assets.Scripts.NetMsg.Online;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.Scenario;
using Assets.Scripts.Setting;
using Assets.Scripts.Shop;
using Assets.Scripts.ShopMunitions;
using Assets.Scripts.Statistics;
using Assets.Scripts.UI;
using Assets.Scripts.Auth;
using Assets.Scripts.Server;
using Assets.Scripts.Chapter;
using Assets.Scripts.Mail;
using Assets.Scripts.Factory;
using Assets.Scripts.Chat;
using Assets.Scripts.Card;
using Assets.Scripts.NetMsg.Share;
using Assets.Scripts.JiYiSuo;
using Assets.Scripts.League;

using GameServer.Proto;
using GameServer.Proto.Cfg;
using GameServer.Proto.Cfg.Equip;
using ProtoBuf;

public class Main : MonoBehaviour
{
    /// <summary>
    /// Stays Vector3.zero until GetMainCameraOriginalPos is called.
    /// </summary>
    private static Vector3            _mMainCameraOriginalPos;
    /// <summary>
    /// Parsed from config.txt in Start; the address helpers and AuthMgr.Init read it, so it is null
    /// until Start reaches that point.
    /// </summary>
    public static  Conf               conf;
    /// <summary>
    /// Assigned only after the SDK wait in Start, so it is null during the first frames.
    /// </summary>
    public static  Main               Ins;
    public static  bool               IsOpenDebug = true;
    public static  Camera             UICam;
    /// <summary>
    /// Set in IEOnPreLoadComplete just before initModules runs, and exposed through IsPreloaded.
    /// </summary>
    public         bool               mPreloaded;
    public         string             UUID;
    private        GameObject         root;
    /// <summary>
    /// Looked up in Start and destroyed once the login panel is shown.
    /// </summary>
    private        GameObject NeedDeleteBG = null;
    /// <summary>
    /// Cache for GetChannelId; it is filled on the first call.
    /// </summary>
    private        string             _strChannelName;
    /// <summary>
    /// Lets the first Update call only start SDK initialisation and skip the rest of the frame's
    /// work.
    /// </summary>
    private        bool               initFlag;
    public         bool               IsOpenGuide   = true;
    private readonly string[]         preloadList = new string[0];

    /// <summary>
    /// Counted once when the component is created; Preload iterates the same collection, so each
    /// CSV load reports an equal share of progress.
    /// </summary>
    private int csvFinishTotal = CfgManager.GetAll().Count;

    private float initStartTime;

    private void Awake()
    {
        UUID = SystemInfo.deviceUniqueIdentifier;

        initStartTime = Time.time;
    }

    /// <summary>
    /// Runs after Prepare's tables (Consts, Strings, Audio and the skill tables) have loaded,
    /// because these managers are initialised on top of that data.
    /// </summary>
    private void DoPrepare()
    {
        Consts.Init();
        AndroidSDKInterface.Instance.Init();
        ServerMgr.Instance.Init();
        OnlineMgr.Ins.Init();
        AudioMgr.Instance.Init();
        LoginMgr.Instance.Init();
        UpdateMgr.Instance.Init();
        Settings.Instance.Init();
        GlobalStatisticsMgr.Instance.Init();
    }

    /// <summary>
    /// Called only from IEOnPreLoadComplete, after all CSV tables are loaded and the card, skill
    /// and stage data has been merged. EventCenter is initialised first and CDataSync last.
    /// </summary>
    private void initModules()
    {
        EventCenter.Instance.Init();
        HeroMgr.Instance.Init();
        RoleMgr.Instance.Init();
        FormationMgr.Instance.Init();
        EffectManager.Instance.Init();
        Assets.Scripts.Battle.Battle.Instance.Init();
        BattleMgr.Instance.Init();
        ScenarioMgr.Instance.Init();
        ChapterMgr.Instance.Init();
        NoticeMgr.Instance.Init();
        EquipmentMgr.Instance.Init();
        JjcMgr.Instance.Init();
        ShopMgr.Instance.Init();
        ShopMunitions.Instance.Init();
        FriendMgr.Instance.Init();
        AvatarMgr.Instance.Init();
        BackUpMgr.Instance.Init();
        MailMgr.Instance.Init();
        ChatMgr.Instance.Init();
        ActivitiesMgr.Instance.Init();
        FactoryMgr.Instance.Init();
        BackpackMgr.Instance.Init();
        DrunkeryMgr.Instance.Init();
        JiYiSuoMgr.Instance.Init();
        DungeonMgr.Instance.Init();
        TaskMgr.Instance.Init();
        MarriageMgr.Instance.Init();
        FriendShipMgr.Instance.Init();
        ClanMgr.Instance.Init();
        LeagueWarMgr.Instance.Init();
        CBMgr.Instance.Init();
        CDataSync.Instance.Init();
    }

    private void OnApplicationFocus(bool focus)
    {
        // Forces a garbage collection each time the app loses focus.
        if (!focus)
            GC.Collect();
    }

    /// <summary>
    /// Also reached through OnQuitApplicationConfirm from the exit and network message boxes. It
    /// releases SDK, network, audio, loading and manager state, then ends the app with
    /// Application.Quit.
    /// </summary>
    public void OnApplicationQuit()
    {
        GlobalStatisticsMgr.Instance.GetStatistics().UnRegisterUmengStatistics();
        OnlineMgr.Ins.Close();
        AudioMgr.Instance.Release();
        LoadMgr.Instance.Release();
        PlatformMgr.Instance.Exit();
        BackUpMgr.Instance.Release();
        FriendMgr.Instance.Release();
        JjcMgr.Instance.Release();
        ChatMgr.Instance.Release();
        ShopMgr.Instance.Release();
        HeroMgr.Instance.Release();
        UpdateMgr.Instance.Release();
        GlobalStatisticsMgr.Instance.GetStatistics().Release();
        FactoryMgr.Instance.Release();
        DrunkeryMgr.Instance.Release();
        JiYiSuoMgr.Instance.Release();
        EffectManager.Instance.Releaser();

        Application.Quit();
    }

    private void OnPreLoadComplete()
    {
        // Handed off to a coroutine so the remaining setup can be spread over several frames.
        StartCoroutine(IEOnPreLoadComplete());
    }

    private IEnumerator IEOnPreLoadComplete()
    {
        // times[0] holds the level time at the start; each later stage appends a value computed
        // from the previous entry and logs it in yellow.
        List <float> times = new List<float>();
        times.Add(Time.timeSinceLevelLoad);
        // Each yield return null waits one frame between stages, so no single frame carries all of
        // the setup.
        yield return null;
        cfg.Consts.Init();
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));
        
        yield return null;
        AudioMgr.Instance.Init();
        LoadMgr.Instance.Init();
        CardsCfg.MergeCardCfg();
        SkillCfgs.MergeSkillCfg();
        ArmyUtils.Instance.Init();
        EquipUpgradeCfgNew.Init();

        // Adds 10 to UpdateMgr's progress. It is called four times here, for 40 in total, on top
        // of the 40 spread across the CSV loads.
        UpdateMgr.Instance.LoadCsvFileFinished(10);
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));

        yield return null;
        // The stage and chapter data is built only after every CSV table has loaded, because it
        // draws on those tables.
        StageCfg.SetItemPaths();
        StageCfg.SatgeDropItems();
        cfg.RoleUpLevelCfg.BuildOpenBuildList();
        ChapterCfg.Init();
        UpdateMgr.Instance.LoadCsvFileFinished(10);
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));

        yield return null;
        Load.LoadReference(t => { });
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));

        yield return null;
        // Unsubscribing stops a later group load from running this whole setup again.
        LoadMgr.Instance.OnGroupLoadFinished -= OnPreLoadComplete;
        mPreloaded                           =  true;
        initModules();
        UpdateMgr.Instance.LoadCsvFileFinished(10);
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));

        yield return null;
        // Runs only after initModules, so AuthMgr sees initialised managers.
        AuthMgr.Ins.SetAuth("userId", "sessionKey");
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));

        yield return null;
        GlobalStatisticsMgr.Instance.GetStatistics().RegisterUmengStatistics();
        times.Add(Time.timeSinceLevelLoad - times[times.Count-1]);
        Debug.Log(Utils.GetColorLog("t" + (times.Count-1)+":"+times[times.Count-1],Color.yellow));

        yield return null;
        UpdateMgr.Instance.LoadCsvFileFinished(10);
    }

    private void OnSensitiveWordConfLoaded(string strPath, object obj, object context)
    {
        // Any result that is not a byte array, including null, is ignored and the sensitive-word
        // manager stays uninitialised.
        byte[] bytes = obj as byte[];
        if (bytes != null)
        {
            Stream sr = new MemoryStream(bytes);
            SensitiveWordMgr.Instance.Init(new System.IO.StreamReader(sr));
        }
    }

    /// <summary>
    /// Must run after Prepare's group has finished, because ClearLoadGroup discards the current
    /// group before this new one is built.
    /// </summary>
    public void Preload()
    {
        LoadMgr.Instance.ClearLoadGroup();

        LoadTask task = new LoadTask();
        // Loaded as binary and fed to SensitiveWordMgr through OnSensitiveWordConfLoaded.
        task.resource = "Other/Sw.txt";
        task.percent = 100;
        task.type = LoadTask.ResType.Binary;
        task.onLoaded = OnSensitiveWordConfLoaded;
        LoadMgr.Instance.AddGroupLoad(task);

        foreach (string path in preloadList)
        {
            LoadTask loadTask = new LoadTask();
            loadTask.resource = path;
            loadTask.percent = 100;
            LoadMgr.Instance.AddGroupLoad(loadTask);
        }

        // Each key is a file name under Csv/ and each value is its parse callback. OnCsvFinish is
        // chained after that callback to report progress.
        foreach (var item in CfgManager.GetAll())
        {
            string path = "Csv/" + item.Key;
            StartLoad(path, item.Value, OnCsvFinish);
        }

        // Subscribed before loading starts, so the completion event cannot fire before the handler
        // is attached.
        LoadMgr.Instance.OnGroupLoadFinished += OnPreLoadComplete;
        StartCoroutine(LoadMgr.Instance.StartGroupLoadAsyc());
    }

    private void OnCsvFinish(string res, object data, object context)
    {
        // Each CSV adds 40 divided by the table count. With 80 tables, each finished file adds
        // 0.5, and all of them together add 40.
        float percent = (1.0f / csvFinishTotal) * 40.0f;
        UpdateMgr.Instance.LoadCsvFileFinished(percent);
    }

    private void OnCfgFinish()
    {
    }

    /// <summary>
    /// Builds a group of five core CSVs, each parsed into its typed table by
    /// CfgGenericity&lt;T&gt;.Load. It returns the coroutine from WaitGroupLoad so Start can yield
    /// on it before DoPrepare.
    /// </summary>
    private Coroutine Prepare()
    {
        LoadMgr.Instance.ClearLoadGroup();
        StartLoad("Csv/ConstsCfg.CSV", new CfgGenericity<Consts>().Load);
        StartLoad("Csv/StringsCfg.CSV", new CfgGenericity<Strings>().Load);
        StartLoad("Csv/AudioCfg.CSV", new CfgGenericity<AudioCfg>().Load);
        StartLoad("Csv/SkillBaseCfg.CSV", new CfgGenericity<SkillBaseCfg>().Load);
        StartLoad("Csv/SkillBuffCfg.CSV", new CfgGenericity<SkillBuffCfg>().Load);
        LoadMgr.Instance.StartGroupLoad();
        return LoadMgr.Instance.WaitGroupLoad();
    }

    private IEnumerator Start()
    {
        
        const bool OPEN_HTTP_LOG = false;

        GameDebug.Instance.ReRegisterLogCallback();
        GameDebug.EnableLog = true;
        GameDebug.LogError("--->Main start");

        GameDebug.LogError("--->BaseSdkHelper Init Begin!!!");
        yield return true;
        // Polls each frame until the SDK reports that initialisation has finished. Update's first
        // frame starts BaseSdkHelper initialisation.
        while (!(U8SDKInterface.Instance.InitResult))
        {
            yield return true;
        }
        GameDebug.LogError("--->BaseSdkHelper Init End!!!");

        NeedDeleteBG             = PublicFunExt.FindChildGameObject(this.gameObject,"NeedDeleteBG");
        RoleMgr.StartGameTime = DateTime.Now;

        // Removes any children left under the UI camera before ViewManager is initialised on the
        // root.
        ClearUIRoot();
        // The log settings end with logging enabled and priority NOTHING.
        GameDebug.LogPriority = GameDebug.EnumPriority.NOTHING;
        GameDebug.EnableLog   = OPEN_HTTP_LOG;
        GameDebug.LogPriority = GameDebug.EnumPriority.NOTHING;
        GameDebug.EnableLog   = true;
        LogModel.InitLog(GameDebug.LogError);
        Ins = this;
        UICam = transform.Find("Camera").GetComponent<Camera>();
        // 2147483647 is int.MaxValue.
        Application.targetFrameRate = 2147483647;
        // Keeps the screen from dimming or sleeping while the game runs.
        Screen.sleepTimeout         = SleepTimeout.NeverSleep;
        root                        = gameObject;
        Utils.Init();
        LoadMgr.Instance.Init();
        PlatformMgr.Instance.Init();
        ViewManager.GetInstance().Init(root);

        yield return true;
        LoadTask loadTask = new LoadTask();
        loadTask.resource = "config.txt";
        loadTask.type = LoadTask.ResType.Text;
        LoadMgr.Instance.Load(loadTask);
        // The config text must be fully loaded here, because the cast and the Conf parse below
        // read loadTask.data.
        yield return loadTask.Wait();
        GameDebug.Instance.ReRegisterLogCallback();
        string content = (string)loadTask.data;
        StringReader sr = new StringReader(content);
        
        conf = new Conf(sr);
        sr.Close();

        // AuthMgr needs the parsed conf, so it is initialised right after parsing.
        AuthMgr.Ins.Init(conf);

        // Start stays paused until Prepare's group of core tables has loaded.
        yield return Prepare();

        yield return true;
        DoPrepare();

        // Preload only queues the group and starts its async load. Start does not wait for it, so
        // the login panel appears while loading continues.
        Ins.Preload();

        yield return true;

        PlatformMgr.Instance.ShowLoginPanel();
        ViewManager.GetInstance().ShowView<LoginPanel>(-1,true,false);
        
        if(NeedDeleteBG != null)
            Destroy(NeedDeleteBG);
        
        // Checked once at startup; with no network, a confirm box is shown whose confirm action
        // quits the app.
        ProcessNetworkStatus();

        // 修改工具类的调试状态，保证加载文件等程序不会被关闭调试状态
        GameDebug.Instance.ReRegisterLogCallback();
    }
    
    public static void GetMainCameraOriginalPos()
    {
        // Looks the camera up by the exact name "Main Camera"; if no such object exists, obj is
        // null and the next line throws.
        GameObject obj = GameObject.Find("Main Camera");
        _mMainCameraOriginalPos = obj.transform.localPosition;
        GameDebug.Log("--->Main.GetMainCameraOriginalPos.Pos: " + _mMainCameraOriginalPos);
    }

    public static Vector3 MainCameraOriginalPos
    {
        get { return _mMainCameraOriginalPos; }
    }

    private void ClearUIRoot()
    {
        Transform cam = transform.Find("Camera");
        // DestroyImmediate is needed here. Destroy is deferred, so childCount would not drop and
        // the loop would never end.
        while (cam.childCount > 0)
            DestroyImmediate(cam.GetChild(0).gameObject);
    }

    private void ProcessNetworkStatus()
    {
        // Codes 1 to 3 are only logged. Code 0 opens the quit confirm box, and any other value
        // logs an error.
        int status = AndroidSDKInterface.Instance.getNetworkType();
        switch (status)
        {
            case 0: //没网络
                {
                    GameDebug.LogError("ProcessNetworkStatus 没有网络");
                    ShowMessageBoxConfirm(14412);
                }
                break;
            case 1: //wifi网络
                {
                    GameDebug.Log("ProcessNetworkStatus WIFI网络");
                }
                break;
            case 2: //wap网络
                {
                    GameDebug.Log("ProcessNetworkStatus WAP网络");
                }
                break;
            case 3: //net网络
                {
                    GameDebug.Log("ProcessNetworkStatus NET网络");
                }
                break;
            default:
                GameDebug.LogError("ProcessNetworkStatus othetype");
                break;
        }
    }

    /// <summary>
    /// Queues a text resource from inside the app into the current load group, with onLoaded as its
    /// only callback.
    /// </summary>
    private static void StartLoad(string path, LoadTask.OnLoaded onLoaded)
    {
        LoadTask loadTask =
            new LoadTask
            {
                resource = path,
                type = LoadTask.ResType.Text,
                onLoaded = onLoaded,
                percent = 100,
                loadFrom = LoadTask.LoadFrom.Inside
            };
        LoadMgr.Instance.AddGroupLoad(loadTask);
    }

    private static void StartLoad(string path, LoadTask.OnLoaded onLoaded, LoadTask.OnLoaded onFinish)
    {
        LoadTask loadTask =
            new LoadTask
            {
                resource = path,
                type = LoadTask.ResType.Text,
                onLoaded = onLoaded,
                percent = 100,
                loadFrom = LoadTask.LoadFrom.Inside
            };
        // The multicast delegate calls onLoaded first to parse the table, then onFinish to report
        // progress.
        loadTask.onLoaded += onFinish;
        LoadMgr.Instance.AddGroupLoad(loadTask);
    }

    private void Update()
    {
        if (!initFlag)
        {
            initFlag = true;
            BaseSdkHelper.GetInstance().Init();
            return;
        }
        // GetKey is true on every frame the key is held, so ExitSdk is called repeatedly while
        // Escape stays down.
        if (Input.GetKey(KeyCode.Escape))
        {
            BaseSdkHelper.GetInstance().ExitSdk();
        }
        // These updates also run before Start has finished, so they must cope with managers that
        // are not yet initialised.
        OnlineMgr.Ins.Update();

        TimeUtil.Update();
        LoadMgr.Instance.Update();
        PlatformMgr.Instance.ClickBack();
        RoleMgr.Instance.Update();
    }

    private void ShowQuitGameBox()
    {
        ShowMessageBox(StringsConst.IF_QUIT_GAME);
    }

    /// <summary>
    /// Confirming the box calls OnQuitApplicationConfirm, which quits the app.
    /// </summary>
    private void ShowMessageBox(int StrId)
    {
        MessageBoxContext Context = new MessageBoxContext();
        Context.IsHaveBiaoTi = false;
        Context.IsShowWuPin  = false;
        Context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
        MessageBoxContext.MessageBoxContent MessageBoxContxetItem = new MessageBoxContext.MessageBoxContent();

        // mColor opens the colour markup, and the "[-]" appended below closes it around the
        // message text.
        string mColor = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));
        MessageBoxContxetItem.TextStr = mColor + Utils.GetString(Utils.GetString(StrId)) + "[-]";
        Context.MessageBoxContentList.Add(MessageBoxContxetItem);
        ExitMessageBox.Show(Context, OnQuitApplicationConfirm, null, null);

        // A panel depth of 1800 and a z of -1800 put the box in front of the other views.
        ViewManager.Ins.GetView<ExitMessageBox>().GetComponent<UIPanel>().depth = 1800;
        Transform trans = ViewManager.Ins.GetView<ExitMessageBox>().transform;
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1800);
    }

    /// <summary>
    /// Same as ShowMessageBox but uses ExitMessageBox.ShowConfirm with only a confirm callback.
    /// ProcessNetworkStatus uses it when there is no network.
    /// </summary>
    public void ShowMessageBoxConfirm(int StrId)
    {
        MessageBoxContext Context = new MessageBoxContext();
        Context.IsHaveBiaoTi = false;
        Context.IsShowWuPin  = false;
        Context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
        MessageBoxContext.MessageBoxContent MessageBoxContxetItem = new MessageBoxContext.MessageBoxContent();

        string mColor = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));
        MessageBoxContxetItem.TextStr = mColor + Utils.GetString(Utils.GetString(StrId)) + "[-]";
        Context.MessageBoxContentList.Add(MessageBoxContxetItem);
        ExitMessageBox.ShowConfirm(Context, OnQuitApplicationConfirm);

        ViewManager.Ins.GetView<ExitMessageBox>().GetComponent<UIPanel>().depth = 1800;
        Transform trans = ViewManager.Ins.GetView<ExitMessageBox>().transform;
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, -1800);
    }

    private void OnQuitApplicationConfirm()
    {
        OnApplicationQuit();
    }

    public bool IsPreloaded
    {
        get { return mPreloaded; }
    }

    /// <summary>
    /// The UnityEngine.Object bool check is false for null and for objects Unity has already
    /// destroyed, so both are skipped.
    /// </summary>
    public static void DestroyImmediate1(UnityEngine.Object obj, bool allowDestroyingAssets = false)
    {
        if (obj)
        {
            DestroyImmediate(obj, allowDestroyingAssets);
        }
    }

    /// <summary>
    /// 获取服务列表文件的URL地址
    /// </summary>
    /// <returns></returns>
    public string GetAddressServerlist()
    {
        string strAddress = conf.getProperty("update", "address");
        // An empty address value throws IndexOutOfRangeException here. A value "a/b" becomes
        // "a/b/serverlist.xml".
        if (strAddress[strAddress.Length - 1] != '/')
            strAddress += '/';
        string strServerList = strAddress + "serverlist.xml";

        return strServerList;
    }

    /// <summary>
    /// 获取版本文件的URL地址
    /// </summary>
    /// <returns></returns>
    public string GetAddressVersion()
    {
        string strAddress = conf.getProperty("update", "address");
        // Same slash normalisation as GetAddressServerlist: "a/b" and "a/b/" both give
        // "a/b/version.txt".
        if (strAddress[strAddress.Length - 1] != '/')
            strAddress += '/';
        string strVersion = strAddress + "version.txt";
        return strVersion;
    }

    /// <summary>
    /// 获取apk路径
    /// </summary>
    /// <returns></returns>
    public string GetAddressNewClientUrl()
    {
        // The channel name becomes the last path segment. With newClientUrl "a/b", channel "c"
        // gives "a/b/c/".
        string strAddress = GetChannelId();
        string strNewClientUrl = conf.getProperty("update", "newClientUrl");
        if (strNewClientUrl[strNewClientUrl.Length - 1] != '/')
        {
            strNewClientUrl += '/';
        }
        strNewClientUrl = strNewClientUrl + strAddress + "/";
        GameDebug.Log("--> update pack address: " + strNewClientUrl);
        return strNewClientUrl;
    }

    /// <summary>
    /// 获取系统公告URL
    /// </summary>
    /// <returns></returns>
    public string GetAddressNotice()
    {
        // Returned as stored in conf, without the slash normalisation the other helpers apply.
        string strNotice = conf.getProperty("notice", "address");
        return strNotice;
    }

    /// <summary>
    /// 渠道包标签
    /// </summary>
    /// <returns></returns>
    public string GetChannelId()
    {
        if (string.IsNullOrEmpty(_strChannelName))
        {
            _strChannelName = "kexingren";
            string strAppName = AndroidSDKInterface.Instance.GetApkPackageName();
            // Takes the last dot-separated part of the package name, so "com.x.y" gives "y". A
            // name without dots is used whole.
            var strArray = strAppName.Split('.');
            if (strArray.Length > 0)
            {
                _strChannelName = strArray[strArray.Length - 1];
            }
        }

        // The warning is logged on every call, including calls that return the cached name.
        GameDebug.LogWarning("channelInfo:  " + _strChannelName);
        return _strChannelName;
    }
}
