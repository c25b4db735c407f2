/*
 * Shows the hero strengthening screen: a left column with the hero's name, level and first skill,
 * a tab strip, one of three sub-panels and a rotatable 3D model. onShow takes a HeroQiangHuaInfo
 * that every part shares. Begin then finds the child objects, hooks the clicks and the upgrade
 * message, and draws the tab named by WhichTab. Tab clicks write WhichTab back into the shared
 * info before swapping sub-panels, and an SCardShengJi message redraws the left column and the
 * model. Closing restores whichever screen FromWhich names, and OnDestroy removes the hooks added
 * in Begin.
 */
using UnityEngine;
using System;
using Assets.Scripts.UI;
using Assets.Scripts.Card;
using Assets.Scripts.Guide;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Audio;
using Assets.Scripts.Backpack;

public class HeroQiangHuaPanel : View
{
    #region 成员变量

    //主数据
    HeroQiangHuaInfo _mQiangHuaInfo;

    //都有的物体
    Transform _mCurTrans;
    Transform _mLeftTrans;

    GameObject _mCloseObj;

    Transform _mTabTrans;
    Transform _mTabSelectTrans;
    Transform _mTabShengJiTrans;
    Transform _mTabJinJieTrans;

    /// <summary>
    /// Script on the Model3D child. Every model refresh on this panel goes through it.
    /// </summary>
    HeroModel3DCam _mModel3DCamScript;

    //每次根据WhichTap显示的子节点
    GameObject _mShengJiObj;
    HeroShengJiPanel _mShengJiPanel;

    GameObject _mJinJieObj;
    HeroJinJiePanel _mJinJiePanel;

    Transform _mFuJiangTrans;
    FuJiangPanel _mFuJiangPanel;

    int _mCurWhichTab = (int)HeroQiangHuaType.ShengJi;
    #endregion

    #region 属性
    public HeroQiangHuaInfo QiangHuaInfo
    {
        get
        {
            return _mQiangHuaInfo;
        }
        set
        {
            _mQiangHuaInfo = value;
        }
    }

    #endregion

    #region 函数
    protected override void Awake()
    {
        base.Awake();
        // Registering with ViewManager lets other views reach this panel through GetView, as
        // OnClick_Close does for its sources.
        ViewManager.GetInstance().addView(this);
        View.AddComponentIfNotExist<UITitlePanel>(gameObject);
        //添加蒙版方便下层添加按钮在当前界面显示
        gameObject.AddComponent<UIMask>();
    }
    protected override void onShow(object param = null, Type childView = null)
    {
        if (param != null)
        {
            // The cast throws for any type other than HeroQiangHuaInfo. Guide events fire only for
            // the tab values 1 and 2.
            _mQiangHuaInfo = (HeroQiangHuaInfo)param;
            //GuideEvent
            if (_mQiangHuaInfo.WhichTab == 1)
            {
                GuideEvent.Instance.ShengJiOnShow();
            }
            else if (_mQiangHuaInfo.WhichTab == 2)
            {
                GuideEvent.Instance.JinJieOnShow();
            } 
        }
        else
        {
            Debug.LogError("Error:HeroQiangHuaPanel.onShow.param is null!");
        }
        Begin();
    }
    /// <summary>
    /// FindObjs has to run first because AddDelegate and Init read the transforms it fills.
    /// </summary>
    void Begin()
    {
        _mCurTrans = transform;
        FindObjs();
        AddDelegate();
        Init();
        IsShowJinJieTab();
        IsShowFuJiangTab();
    }
    protected override void Start()
    {
        base.Start();
    }

    void FindObjs()
    {
        _mCurTrans = transform;
        _mLeftTrans = _mCurTrans.Find("Left");

        _mCloseObj = _mCurTrans.Find("Close").gameObject;

        _mTabTrans = _mCurTrans.Find("Tab");
        _mTabSelectTrans = _mTabTrans.Find("Select");
        _mTabShengJiTrans = _mTabTrans.Find("ShengJiItem");
        _mTabJinJieTrans = _mTabTrans.Find("JinJieItem");

        _mShengJiObj = _mCurTrans.Find("ShengJi").gameObject;
        _mShengJiPanel = _mShengJiObj.GetComponent<HeroShengJiPanel>();
        _mJinJieObj = _mCurTrans.Find("JinJie").gameObject;
        _mJinJiePanel = _mJinJieObj.GetComponent<HeroJinJiePanel>();

        _mFuJiangTrans = _mCurTrans.Find("FuJiang");
        // The FuJiang child is optional. ShowShengJi and ShowJinJie check for it before hiding it.
        if (_mFuJiangTrans != null)
        {
            _mFuJiangPanel = _mFuJiangTrans.GetComponent<FuJiangPanel>();
        }

        _mModel3DCamScript = _mCurTrans.Find("Model3D").GetComponent<HeroModel3DCam>();
    }

    void AddDelegate()
    {
        // The return button's handler is assigned, replacing any earlier one. The tab handlers are
        // added with += and removed again in RemoveDelegate.
        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClick_Close;
        UIEventListener.Get(_mTabShengJiTrans.gameObject).onClick += OnClick_Tab1;
        UIEventListener.Get(_mTabJinJieTrans.gameObject).onClick += OnClick_Tab2;
        // MsgEx<T>.handler is static, so every SCardShengJi message redraws this panel until
        // RemoveDelegate unsubscribes it.
        MsgEx<GameServer.Proto.Protocol.SCardShengJi>.handler += OnSCardShengJi;
    }

    protected override void onInit()
    {
        
    }
    void Init()
    {
        InitData();
        InitShow();
    }

    void InitData()
    {
    }

    void InitShow()
    {
        // Draws the tab marker, the left column, the sub-panel and then the model. An unknown
        // WhichTab logs an error, but the left column and model are still drawn.
        ShowTabSelect(_mQiangHuaInfo.WhichTab);
        ShowLeft(_mQiangHuaInfo.BaseInfo);
        switch (_mQiangHuaInfo.WhichTab)
        {
            case (int)HeroQiangHuaType.ShengJi:
                ShowShengJi();
                break;
            case (int)HeroQiangHuaType.JinJie:
                ShowJinJie();
                break;
            case (int)HeroQiangHuaType.FuJiang:
                ShowFuJiang();
                break;
            default:
                Debug.LogError("错误:没有此功能Tab项!");
                break;
        }
        Show3DModel(_mQiangHuaInfo.BaseInfo.Cfg);
    }
    void IsShowJinJieTab()
    {
        // Tab visibility changes only while the guide is on. With the guide off, the JinJie tab
        // keeps whatever active state it already had.
        if (Main.Ins.IsOpenGuide)
        {
            if (GuideEvent.Instance.IsCanJinJie())
            {
                _mTabJinJieTrans.gameObject.SetActive(true);
            }
            else
            {
                _mTabJinJieTrans.gameObject.SetActive(false);
            }
        }

    }
    void IsShowFuJiangTab()
    {

    }
    //Show    
    public void ShowLeft()
    {
        // Redraws the left column and reloads the model from the shared BaseInfo. This is the path
        // taken after an upgrade message.
        ShowLeft(_mQiangHuaInfo.BaseInfo);
        Show3DModel(_mQiangHuaInfo.BaseInfo.Cfg);
    }
    /// <summary>
    /// Redraws the left column only; the model is not reloaded.
    /// </summary>
    public void ShowAfterJinJieSuccese()
    {
        ShowLeft(_mQiangHuaInfo.BaseInfo);
    }
    public void Show3DModel(cfg.CardCfg curHeroCfg)
    {
        _mModel3DCamScript.ShowHero3DModel(curHeroCfg);
    }
    /// <summary>
    /// Redraws the sub-panel for the current tab as InitShow does, but leaves the tab marker where
    /// it is.
    /// </summary>
    public void ShowAfterFuJiangQiangHua()
    {
        ShowLeft(_mQiangHuaInfo.BaseInfo);
        switch (_mQiangHuaInfo.WhichTab)
        {
            case (int)HeroQiangHuaType.ShengJi:
                ShowShengJi();
                break;
            case (int)HeroQiangHuaType.JinJie:
                ShowJinJie();
                break;
            case (int)HeroQiangHuaType.FuJiang:
                ShowFuJiang();
                break;
            default:
                Debug.LogError("错误:没有此功能Tab项!");
                break;
        }
        Show3DModel(_mQiangHuaInfo.BaseInfo.Cfg);
    }

    /// <summary>
    /// Both markers are hidden first, so ShengJi or JinJie ends with exactly one marker shown.
    /// FuJiang has no marker, so it ends with none.
    /// </summary>
    void ShowTabSelect(int whichTab)
    {
        _mTabShengJiTrans.Find("Select").gameObject.SetActive(false);
        _mTabJinJieTrans.Find("Select").gameObject.SetActive(false);
        switch (whichTab)
        {
            case (int)HeroQiangHuaType.ShengJi:
                {
                    _mTabShengJiTrans.Find("Select").gameObject.SetActive(true);
                }
                break;
            case (int)HeroQiangHuaType.JinJie:
                {
                    _mTabJinJieTrans.Find("Select").gameObject.SetActive(true);
                }
                break;
            case (int)HeroQiangHuaType.FuJiang:
                {
                }
                break;
            default:
                {
                    Debug.LogError("错误:没有此功能Tab项!");
                }
                break;
        }
        _mTabSelectTrans.localPosition = Vector3.zero;
    }

    public void ShowLeft(HeroInfo curHeroInfo)
    {
        //名字
        string name = curHeroInfo.Name;
        Common.ShowTextAsPinZhi(_mLeftTrans.Find("HeroName").GetComponent<UILabel>(), name, curHeroInfo.Cfg.Quality);

        //等级
        _mLeftTrans.Find("HeroLevel").GetComponent<UILabel>().text = (string.Format("Lv:{0}", curHeroInfo.Level));

        // The first entry of the hero's skill list is treated as an active skill. Its name takes
        // the hero's quality colour and its description fills JueZhaoDesc.
        int jueZhaoId = curHeroInfo.Cfg.Skills[0];
        var jueZhaoCfg = cfg.SkillCfgs.Get(jueZhaoId) as cfg.ActiveSkillCfg;
        Common.ShowTextAsPinZhi(_mLeftTrans.Find("JueZhaoName").GetComponent<UILabel>(), jueZhaoCfg.Name, curHeroInfo.Cfg.Quality);
        View.SetLabelText(_mLeftTrans.Find("JueZhaoDesc").gameObject, jueZhaoCfg.Desc);
    }

    /// <summary>
    /// Each Show method activates one sub-panel, hides the others, and re-initialises the shown one
    /// with the shared info, so it reads the current BaseInfo and WhichTab.
    /// </summary>
    void ShowShengJi()
    {
        _mJinJieObj.SetActive(false);
        _mShengJiObj.SetActive(true);
        if (_mFuJiangTrans != null)
        {
            _mFuJiangTrans.gameObject.SetActive(false);
        }
        _mShengJiPanel.Init(_mQiangHuaInfo);
    }

    void ShowJinJie()
    {
        _mShengJiObj.SetActive(false);
        _mJinJieObj.SetActive(true);
        if (_mFuJiangTrans != null)
        {
            _mFuJiangTrans.gameObject.SetActive(false);
        }
        _mJinJiePanel.Init(_mQiangHuaInfo);
        // In every call made here, WhichTab is already JinJie at this point, so the arrow is
        // disabled each time.
        if (_mQiangHuaInfo.WhichTab == (int)HeroQiangHuaType.JinJie)
        {
            _mJinJiePanel.EnableArrow(false);
        }
    }

    void ShowFuJiang()
    {
        _mShengJiObj.SetActive(false);
        _mJinJieObj.SetActive(false);
        if (_mFuJiangTrans != null)
        {
            _mFuJiangTrans.gameObject.SetActive(true);
        }
        _mFuJiangPanel.Init(_mQiangHuaInfo);
    }

    #endregion

    #region 回调函数
    void OnClick_Close(GameObject go)
    {
        AudioMgr.Instance.PlayClickButton();
        if (_mQiangHuaInfo.FromWhich == FromWhichPanel.ShangZhenPanel)
        {
            ViewManager.Ins.GetView<ShangZhenPanel>().gameObject.SetActive(true);

            // Looks up whichever hero now sits in slot HeroNum and selects it again, so the
            // formation screen shows that hero after levelling.
            long oldHeroId = Singleton<FormationMgr>.Instance.GetHeroIdByPostionId(_mQiangHuaInfo.HeroNum);
            ViewManager.GetInstance().GetView<ShangZhenPanel>().ChangeSelectHero(_mQiangHuaInfo.HeroNum, oldHeroId, true);

            ViewManager.Ins.GetView<ShangZhenPanel>().GetComponent<ShangZhenPanel>().ShowAfterShengJi(_mQiangHuaInfo.HeroNum);
            ViewManager.Ins.Destroy<HeroQiangHuaPanel>();
        }
        else if (_mQiangHuaInfo.FromWhich == FromWhichPanel.WuJiangPanel)
        {
            ViewManager.Ins.Destroy<HeroQiangHuaPanel>();
        }
        else if (_mQiangHuaInfo.FromWhich == FromWhichPanel.FuJiangPanel)
        {
            // Coming from the deputy-change screen, this panel stays: it is reactivated and
            // redrawn for the current tab, and the FuJiangQiangHuaPanel view is destroyed instead.
            ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.SetActive(true);
            ViewManager.Ins.GetView<HeroQiangHuaPanel>().gameObject.GetComponent<HeroQiangHuaPanel>().ShowAfterFuJiangQiangHua();
            ViewManager.Ins.Destroy<FuJiangQiangHuaPanel>();
        }
        else if (_mQiangHuaInfo.FromWhich == FromWhichPanel.BackpackPanel)
        {
            // Reactivates both the backpack and its DNA page and refreshes the DNA detail window
            // before this panel is destroyed.
            ViewManager.Ins.GetView<BackpackMainPanel>().gameObject.SetActive(true);
            ViewManager.Ins.GetView<BackpackDNAPanel>().gameObject.SetActive(true);
            ViewManager.Ins.GetView<BackpackDNAPanel>().RefreshDetailWin();
            ViewManager.Ins.Destroy<HeroQiangHuaPanel>();
        }
        else if (_mQiangHuaInfo.FromWhich == FromWhichPanel.HeroInfoPanel)
        {
            ViewManager.Ins.GetView<HeroInfoPanel>().gameObject.SetActive(true);
            ViewManager.Ins.GetView<HeroInfoPanel>().RefreshData();
            // Marking the UIPanel dirty makes the reactivated info panel redraw with the refreshed
            // data.
            ViewManager.Ins.GetView<HeroInfoPanel>().gameObject.GetComponent<UIPanel>().SetDirty();
            ViewManager.Ins.Destroy<HeroQiangHuaPanel>();
        }
        else
        {
            // Any other source, including None and the later enum values, only destroys this
            // panel.
            ViewManager.Ins.Destroy<HeroQiangHuaPanel>();
        }

    }

    void OnClick_Tab1(GameObject clickObj)
    {
        AudioMgr.Instance.PlayClickButton();
        // Written back into the shared info so the sub-panel and later redraws see the chosen tab.
        _mQiangHuaInfo.WhichTab = (int)HeroQiangHuaType.ShengJi;
        ShowTabSelect((int)HeroQiangHuaType.ShengJi);
        ShowShengJi();
    }

    void OnClick_Tab2(GameObject clickObj)
    {
        AudioMgr.Instance.PlayClickButton();
        _mQiangHuaInfo.WhichTab = (int)HeroQiangHuaType.JinJie;
        ShowTabSelect((int)HeroQiangHuaType.JinJie);
        ShowJinJie();
    }

    void OnClick_Tab3(GameObject clickObj)
    {
        AudioMgr.Instance.PlayClickButton();
        _mQiangHuaInfo.WhichTab = (int)HeroQiangHuaType.FuJiang;
        ShowTabSelect((int)HeroQiangHuaType.FuJiang);
        ShowFuJiang();
    }
    #endregion

    #region 功能函数
    /// <summary>
    /// 若有进入界面需要存储的数据,请使用该方法重置
    /// </summary>
    protected override void onDestroy()
    {

    }

    void OnDestroy()
    {
        RemoveDelegate();
        Release();
    }

    void RemoveDelegate()
    {
        // Removing the static message handler matters most. Otherwise it keeps a reference to this
        // destroyed panel and calls ShowLeft on it.
        UIEventListener.Get(_mTabShengJiTrans.gameObject).onClick -= OnClick_Tab1;
        UIEventListener.Get(_mTabJinJieTrans.gameObject).onClick -= OnClick_Tab2;
        MsgEx<GameServer.Proto.Protocol.SCardShengJi>.handler -= OnSCardShengJi;
        StopCoroutine("Begin");
    }

    void Release()
    {

    }

    /// <summary>
    /// Redraws from the current shared info without finding children or adding handlers again, so
    /// Begin must already have run.
    /// </summary>
    public override void RefreshData()
    {
        Init();
        IsShowJinJieTab();
        IsShowFuJiangTab();
    }

    /// <summary>
    /// Ignores the message contents and redraws from the shared BaseInfo, which must already hold
    /// the upgraded values.
    /// </summary>
    void OnSCardShengJi(GameServer.Proto.Protocol.SCardShengJi msg)
    {
        ShowLeft();
    }
    #endregion
}
