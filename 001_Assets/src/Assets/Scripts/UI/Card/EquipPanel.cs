using System;

using System.Collections;

using System.Collections.Generic;

using System.Linq;

using UnityEngine;


using GameServer.Proto.Protocol;


using Assets.Scripts.Audio;

using Assets.Scripts.BuZhen;

using Assets.Scripts.Card;


using Assets.Scripts.Equipment;

using Assets.Scripts.UI;


/// <summary>
/// 装备替换界面
/// </summary>
public class EquipPanel : View {

    private HeroEquipInfo _mHeroEquipInfo = null;                                   // 英雄装备信息

    private GameObject _mHasEquipedObj;

    private List<Equipment> _mHeroEquipedList = new List<Equipment>();             //英雄已装备装备

    private List<Equipment> _mNotEquipedList = new List<Equipment>();              //没有装备的装备

    private Dictionary<int, Equipment> _mSortEquipsInfoDic = new Dictionary<int, Equipment>();            //筛顺序后的装备列表信息

    private Transform _mCurPanelTrans = null;                                       //当前面板Transform

    private Transform _mEquipGridTrans = null;                                      //当前面板中的widget表格

    private GameObject _mCloseObj;                                                  //关闭按钮

    private GameObject _mXieXiaObj;                                                 //卸下按钮

    private long _mNewEquipId = -1l;                                                //新装备Id

    //初始化
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        if (null != param)
        {
            _mHeroEquipInfo = (HeroEquipInfo)param;
        }
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(Begin());
    }

    #region 显示数据

    private IEnumerator Begin()
    {
        yield return true;
        FindObjs();
        yield return true;
        AddDelegate();
        yield return true;
        Init();

        yield return true;
    }

    private void FindObjs()
    {
        _mCurPanelTrans = transform;
        _mCloseObj = _mCurPanelTrans.FindChild("Close").gameObject;       
        _mHasEquipedObj = _mCurPanelTrans.FindChild("YiZhuanBeiLan").gameObject;        
        _mEquipGridTrans = _mCurPanelTrans.FindChild("WidgetsPanel/WidgetsGrid");      
        _mXieXiaObj = _mCurPanelTrans.FindChild("XieXia").gameObject;
    }

    private void AddDelegate()
    {
        List<EventDelegate> tempClickCloseEventList = new List<EventDelegate>();
        tempClickCloseEventList.Add(new EventDelegate(OnClick_Close));
        PublicFunExt.AttachButtonAnimation(_mCloseObj, tempClickCloseEventList);
        for (int i = 0, count = _mEquipGridTrans.childCount; i < count; ++i)
        {
            UIEventListener tempListener = UIEventListener.Get(_mEquipGridTrans.GetChild(i).gameObject);
            tempListener.onClick += OnClickEquip;
        }
        List<EventDelegate> tempClickXieXiaEventList = new List<EventDelegate>();
        tempClickXieXiaEventList.Add(new EventDelegate(OnClick_XieXia));
        PublicFunExt.AttachButtonAnimation(_mXieXiaObj, tempClickXieXiaEventList);
        Singleton<FormationMgr>.Instance.STakeOnEquipHandler += STakeOnEquip;
        Singleton<FormationMgr>.Instance.STakeOffEquipHandler += STakeOffEquip;
    }

    protected override void onInit()
    {

    }



    private void Init()
    {
 
        GetCurTypeEquips();
        ShowHasEquiped();
        if (_mNotEquipedList.Count > 0)
        {
            ShowEquips();
        }
    }

    private void ShowHasEquiped()
    {
        _mHeroEquipedList = Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(_mHeroEquipInfo.HeroId, _mHeroEquipInfo.HeroEquipType).ToList();

        if (_mHeroEquipedList.Count > 0)
        {
            _mHasEquipedObj.GetComponent<EquipWidget>().Show(_mHeroEquipedList[0]);
        }
        else
        {
            _mHasEquipedObj.GetComponent<EquipWidget>().Show(null);
        }

    }


    /// <summary>
    /// 筛选当前装备类型下可装备的物品
    /// </summary>
    private void GetCurTypeEquips()
    {
        _mNotEquipedList.Clear();
        int heroLevel = Singleton<HeroMgr>.Instance.GetHero(_mHeroEquipInfo.HeroId).Level;

        List<Equipment> wuQiList = Singleton<EquipmentMgr>.Instance.GetEquipByType(_mHeroEquipInfo.HeroEquipType, false).ToList();//当前所有装备列表
        for (int i = 0; i < wuQiList.Count; i++)
        {
            int requiedLevel = CfgGenericity<EquipmentCfg>.Get(wuQiList[i].CfgId).RequiredLv;

            if (heroLevel >= requiedLevel)
            {
                _mNotEquipedList.Add(wuQiList[i]);
            }
        }
        print(_mNotEquipedList.Count);
        wuQiList.Clear();
        wuQiList = null;


    }

    /// <summary>
    /// 按行加入网格控件
    /// </summary>
    private void ShowEquips()
    {

        List<Equipment> sortedEquipList = _mNotEquipedList.OrderByDescending(t => t.TotalAttrAdd(_mHeroEquipInfo.HeroId)).ToList();
        int index = 1;
        for (int i = 0; i < sortedEquipList.Count; i++)
        {
            _mSortEquipsInfoDic.Add(index, sortedEquipList[i]);
            index++;
        }

        _mEquipGridTrans.GetComponent<EquipsManager>().Init(_mSortEquipsInfoDic);

        sortedEquipList.Clear();
        sortedEquipList = null;

    }

    /// <summary>
    /// 获取专属和非专属背包装备
    /// </summary>
    ///   /// <param name="equipsList"></param>
    /// <param name="exclusiveList"></param>
    /// <param name="nonexclusiveList"></param>
    private void GetExclusiveOrNotEquips(List<Equipment> equipsList, ref List<Equipment> exclusiveList, ref List<Equipment> nonexclusiveList)
    {
        int heroCfgId = Singleton<HeroMgr>.Instance.GetHero(_mHeroEquipInfo.HeroId).CfgId;
        string heroName = CardsCfg.Get(heroCfgId).Name;
        for (int i = 0, count = equipsList.Count; i < count; ++i)
        {
            if (equipsList[i].PrivilegeHeroName.Equals(heroName))
            {
                exclusiveList.Add(equipsList[i]);
            }
            else
            {
                nonexclusiveList.Add(equipsList[i]);
            }
        }
    }

    #endregion

    // Update is called once per frame
    void Update()
    {
    }

    #region 装备带上和替换

    /// <summary>
    /// 装备带上
    /// </summary>
    /// <param name="clickObj"></param>
    private void OnClickEquip(GameObject clickObj)
    {
        _mNewEquipId = clickObj.transform.GetChild(0).GetComponent<EquipWidget>().EquipInfo.Id;
        List<long> equipsId = new List<long>();
        equipsId.Add(_mNewEquipId);
        Singleton<EquipmentMgr>.Instance.TakeOnEquip(_mHeroEquipInfo.HeroId, equipsId);
        Debug.Log("已发送带上装备或替换装备请求到服务端!");
    }

    /// <summary>
    /// 服务端回复带上装备或是替换装备信息
    /// </summary>
    /// <param name="msg"></param>
    private void STakeOnEquip(STakeOnEquip msg)
    {
        if (msg.Result)
        {

            Common.UpdateTroopZhanLi();
            // 刷新EquipInfoPanel界面
            if (null != ViewManager.Ins.GetView<EquipInfoPanel>())
            {
                List<Equipment> newEquipInfo = Singleton<FormationMgr>.Instance.GetEquipByWuJiangId(msg.HeroId, _mHeroEquipInfo.HeroEquipType).ToList();
                if (newEquipInfo.Count > 0)
                {
                    ViewManager.Ins.GetView<EquipInfoPanel>().InitShow(newEquipInfo[0]);
                }
                else
                {
                    Debug.LogError("错误:上装备或替换装备出错,新装备为空!");
                }
            }

            ViewManager.Ins.GetView<ShangZhenPanel>().ShowAfterEquipTakeOn();
            ViewManager.Ins.Destroy<EquipPanel>();
        }
        else
        {
            Debug.Log("上装备或替换装备的返回结果为失败!");
        }
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private void OnClick_Close()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        int postionId = Singleton<FormationMgr>.Instance.GetPostionIdByHeroId(_mHeroEquipInfo.HeroId);
        ViewManager.GetInstance().GetView<ShangZhenPanel>().ChangeSelectHero(postionId, _mHeroEquipInfo.HeroId, false);
        ViewManager.Ins.GetView<ShangZhenPanel>().ShowAfterEquipClose();
        ViewManager.Ins.Destroy<EquipPanel>();
    }

    /// <summary>
    /// 卸下按钮
    /// </summary>
    private void OnClick_XieXia()
    {
        Singleton<AudioMgr>.Instance.PlayClickButton();
        int curEquipedCount = _mHeroEquipedList.Count;
        if (curEquipedCount > 0)
        {
            Singleton<EquipmentMgr>.Instance.TakeOffEquip(_mHeroEquipInfo.HeroId, (int)_mHeroEquipedList[0].Id);
            Debug.Log("已发送卸下装备请求给服务端!");
        }
    }

    /// <summary>
    /// 服务端回复卸下装备信息
    /// </summary>
    /// <param name="msg"></param>
    private void STakeOffEquip(STakeOffEquip msg)
    {
        if (msg.Result)
        {
            Common.UpdateTroopZhanLi();
            if (null != ViewManager.Ins.GetView<EquipInfoPanel>())
            {
                ViewManager.Ins.Destroy<EquipInfoPanel>();
            }
            ViewManager.Ins.GetView<ShangZhenPanel>().ShowAfterEquipTakeOff();
            ViewManager.Ins.Destroy<EquipPanel>();
        }
        else
        {
            Debug.Log("卸下装备返回结果为失败!");
        }
    }

    #endregion

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void RemoveDelegate()
    {
        for (int i = 0, count = _mEquipGridTrans.childCount; i < count; ++i)
        {
            UIEventListener tempListener = UIEventListener.Get(_mEquipGridTrans.GetChild(i).gameObject);
            tempListener.onClick -= OnClickEquip;
        }
        Singleton<FormationMgr>.Instance.STakeOnEquipHandler -= STakeOnEquip;
        Singleton<FormationMgr>.Instance.STakeOffEquipHandler -= STakeOffEquip;
    }
}
