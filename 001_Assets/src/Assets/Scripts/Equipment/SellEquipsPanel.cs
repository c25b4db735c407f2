/*
 * Sale screen for unused equipment. Start spreads its setup over several frames: FindObjs caches
 * the grid slots, AddDelegate hooks their clicks and the server's recycle reply, and Init loads
 * the equipment and fills the labels. That order matters because AddDelegate walks the slot array
 * that FindObjs fills. Clicking a slot toggles it in the sell list and adjusts the running value.
 * Confirming sends the whole list to EquipmentMgr.Recycle, and a successful reply rebuilds
 * everything through Init. Closing refreshes the equipment bag panel before destroying this view,
 * and onDestroy removes every handler AddDelegate added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cfg;
using Assets.Scripts;
using Assets.Scripts.Audio;
using Assets.Scripts.Equipment;
using Assets.Scripts.Public;
using Assets.Scripts.UI;
using System.Linq;
using GameServer.Proto.Protocol;
using GameServer.Proto.Commom;

public class SellEquipsPanel : View
{
    //************Data
    private readonly Dictionary<int, BagEquipInfo> _mNotUsedEquipsDic = new Dictionary<int, BagEquipInfo>(); //key为UI列表编号(1~n) ,所以第一个装备时UI编号为1,依次分配

    /// <summary>
    /// Ids of the currently selected equipment; the Contains checks in OnClick_Equip keep each id
    /// at most once.
    /// </summary>
    private readonly List<long> _mSellEquipsIdList = new List<long>();
    /// <summary>
    /// Grid children captured once, so listeners added in AddDelegate can be removed from the same
    /// objects in RemoveDelegate.
    /// </summary>
    private GameObject[] _mPrepareEquipObjs;
    private Transform _mCurPanelTrans;
    private GameObject _mCloseObj;
    private Transform _mEquipsGridTrans;
    private UILabel _mSelectCountLabel;
    /// <summary>
    /// Sum of RecycleAmount over the selected equipment, shown in the value label and the confirm
    /// box.
    /// </summary>
    private int _mSelledValue;
    private UILabel _mSellValueLabel;
    private GameObject _mSellBtnObj;
    private Transform _mConfirmSellBoxTrans;
    private GameObject _mConfirmSellObj;
    private GameObject _mCancelSellObj;

    //***********View
    protected override void onShow(object param = null, System.Type childView = null)
    {
    }

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(Begin());
    }

    private IEnumerator Begin()
    {
        // Yielding a non-instruction value waits one frame, so each setup step runs on its own
        // frame.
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
        _mEquipsGridTrans = _mCurPanelTrans.FindChild("EquipsPanel/Grid");
        _mSelectCountLabel = _mCurPanelTrans.FindChild("txt_ShuLiang").GetComponent<UILabel>();
        _mSellValueLabel = _mCurPanelTrans.FindChild("txt_LiangShi").GetComponent<UILabel>();
        _mSellBtnObj = _mCurPanelTrans.FindChild("Sell").gameObject;
        _mConfirmSellBoxTrans = _mCurPanelTrans.FindChild("ConfirmSellBox");
        _mConfirmSellObj = _mCurPanelTrans.FindChild("ConfirmSellBox/Confirm").gameObject;
        _mCancelSellObj = _mCurPanelTrans.FindChild("ConfirmSellBox/Cancel").gameObject;
        GetPrepareEquipObjs();
    }

    private void GetPrepareEquipObjs()
    {
        // The slot objects come from the grid's children at the time FindObjs runs.
        int count = _mEquipsGridTrans.childCount;
        _mPrepareEquipObjs = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            _mPrepareEquipObjs[i] = _mEquipsGridTrans.GetChild(i).gameObject;
        }
    }

    protected override void onInit()
    {
    }

    private void AddDelegate()
    {
        #region  界面交互

        List<EventDelegate> clicks = new List<EventDelegate>();
        clicks.Add(new EventDelegate(OnClick_Close));
        _mCloseObj.AttachButtonAnimation(clicks);

        for (int i = 0; i < _mPrepareEquipObjs.Count(); i++)
        {
            UIEventListener tempListener = UIEventListener.Get(_mPrepareEquipObjs[i]);
            tempListener.onClick += OnClick_Equip;
        }

        List<EventDelegate> clicks1 = new List<EventDelegate>();
        clicks1.Add(new EventDelegate(OnClick_SellBtn));
        _mSellBtnObj.AttachButtonAnimation(clicks1);

        List<EventDelegate> clicks2 = new List<EventDelegate>();
        clicks2.Add(new EventDelegate(OnClick_ConfirmSell));
        _mConfirmSellObj.AttachButtonAnimation(clicks2);

        List<EventDelegate> clicks3 = new List<EventDelegate>();
        clicks3.Add(new EventDelegate(OnClick_CancelSell));
        _mCancelSellObj.AttachButtonAnimation(clicks3);

        #endregion

        #region 业务逻辑

        // Server recycle replies reach SEquipsSelled only while this subscription lives;
        // RemoveDelegate undoes it.
        EquipmentMgr.Instance.SEquipRecycleHandler += SEquipsSelled;

        #endregion
    }

    private void Init()
    {
        InitData();
        InitShow();
    }

    #region 数据

    private void InitData()
    {
        // Clearing the selection here also makes a successful sale start from an empty list and a
        // value of zero.
        _mSellEquipsIdList.Clear();
        _mSelledValue = 0;
        GetNotUsedEquips();
    }

    private void GetNotUsedEquips()
    {
        _mNotUsedEquipsDic.Clear();
        // Equipment of type EIT_EQUIP from GetEquipByType, sorted by ascending Quality.
        List<Equipment> tempList =
            Singleton<EquipmentMgr>.Instance.GetEquipByType(EnumItemType.EIT_EQUIP, false).OrderBy(t => t.Quality).ToList();
        for (int i = 0; i < tempList.Count; i++)
        {
            BagEquipInfo bagEquipInfoTemp = new BagEquipInfo();
            bagEquipInfoTemp.EquipInfo = tempList[i];
            bagEquipInfoTemp.IsValidSelect = false;
            // Keys start at 1, so three items get keys 1, 2 and 3 in quality order.
            _mNotUsedEquipsDic.Add(i + 1, bagEquipInfoTemp);
        }
        tempList.Clear();
        tempList = null;
    }

    #endregion

    #region 显示

    private void InitShow()
    {
        InitShowInfos();
        InitShowEquips();
    }

    private void InitShowInfos()
    {
        _mSelectCountLabel.text = _mSellEquipsIdList.Count.ToString();
        _mSellValueLabel.text = _mSelledValue.ToString();
    }

    private void InitShowEquips()
    {
        // The grid's BagEquipMgr receives the dictionary to fill the slots.
        _mEquipsGridTrans.GetComponent<BagEquipMgr>().Init(_mNotUsedEquipsDic);
    }

    #endregion

    private void OnClick_Close()
    {
        AudioMgr.Instance.PlayClickButton();
        // Expects the equipment bag view to be open, since its result is used without a null
        // check.
        ViewManager.Ins.GetView<EquipBagPanel>().GetComponent<EquipBagPanel>().ShowAfterSell();
        ViewManager.Ins.Destroy<SellEquipsPanel>();
    }

    private void OnClick_Equip(GameObject clickObj)
    {
        // The widget on the slot's first child holds the selection flag and the equipment data.
        BagEquipWidget equipWidget = clickObj.transform.GetChild(0).GetComponent<BagEquipWidget>();
        equipWidget.WidgetInfo.IsValidSelect = !equipWidget.WidgetInfo.IsValidSelect;
        if (equipWidget.WidgetInfo.IsValidSelect) //将装备数据添加进列表
        {
            // Example: selecting items worth 10 and 25 gives a value of 35, and deselecting the
            // first drops it to 25; the Contains check stops a repeat from counting twice.
            if (!_mSellEquipsIdList.Contains((int)equipWidget.WidgetInfo.EquipInfo.Id))
            {
                _mSellEquipsIdList.Add((int)equipWidget.WidgetInfo.EquipInfo.Id);
                int tempValue = CfgGenericity<EquipmentCfg>.Get(equipWidget.WidgetInfo.EquipInfo.CfgId).RecycleAmount;
                _mSelledValue += tempValue;
            }
            clickObj.transform.GetChild(0).FindChild("Select").gameObject.SetActive(true);
        }
        else //将装备数据从列表移除
        {
            if (_mSellEquipsIdList.Contains((int)equipWidget.WidgetInfo.EquipInfo.Id))
            {
                _mSellEquipsIdList.Remove((int)equipWidget.WidgetInfo.EquipInfo.Id);
                int tempValue = CfgGenericity<EquipmentCfg>.Get(equipWidget.WidgetInfo.EquipInfo.CfgId).RecycleAmount;

                _mSelledValue -= tempValue;
            }
            clickObj.transform.GetChild(0).FindChild("Select").gameObject.SetActive(false);
        }
        UpdateShowSellInfo();
    }

    private void UpdateShowSellInfo()
    {
        ShowSelectCount();
        ShowFenJieValue();
    }

    private void ShowSelectCount()
    {
        _mSelectCountLabel.text = _mSellEquipsIdList.Count.ToString();
    }

    private void ShowFenJieValue()
    {
        _mSellValueLabel.text = _mSelledValue.ToString();
    }

    private void OnClick_SellBtn()
    {
        AudioMgr.Instance.PlayClickButton();
        // With nothing selected, an alert is shown instead of the confirm box.
        if (_mSellEquipsIdList.Count > 0)
        {
            _mConfirmSellBoxTrans.FindChild("Content/Num").GetComponent<UILabel>().text =
                _mSellEquipsIdList.Count.ToString();
            _mConfirmSellBoxTrans.FindChild("Content/Money").GetComponent<UILabel>().text =
                _mSelledValue.ToString();
            _mConfirmSellBoxTrans.gameObject.SetActive(true);
        }
        else
        {
            Assets.Scripts.MsgAlert.AlertBox.Show(Utils.GetString(11500));
        }
    }

    private void OnClick_ConfirmSell()
    {
        AudioMgr.Instance.PlayClickButton();
        // The panel stays open and the confirm box stays visible until SEquipsSelled handles the
        // reply.
        EquipmentMgr.Instance.Recycle(_mSellEquipsIdList);
    }

    private void OnClick_CancelSell()
    {
        AudioMgr.Instance.PlayClickButton();
        _mConfirmSellBoxTrans.gameObject.SetActive(false);
    }

    private void SEquipsSelled(SEquipRecycle msg)
    {
        // On success the box closes and Init reloads the remaining equipment. On failure only an
        // error is logged, and the selection is kept.
        if (msg.Result)
        {
            _mConfirmSellBoxTrans.gameObject.SetActive(false);
            Init();
        }
        else
        {
            Debug.LogError("Error:SEquipFenJie wrong!");
        }
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    private void RemoveDelegate()
    {
        for (int i = 0; i < _mPrepareEquipObjs.Count(); i++)
        {
            UIEventListener tempListener = UIEventListener.Get(_mPrepareEquipObjs[i]);
            tempListener.onClick -= OnClick_Equip;
        }
        EquipmentMgr.Instance.SEquipRecycleHandler -= SEquipsSelled;
    }
}
