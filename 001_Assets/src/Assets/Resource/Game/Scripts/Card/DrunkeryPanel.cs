/*
 * Hosts two DrunkeryCell cards, keyed by a bool: the non-GaoJi card under the Left child and the
 * GaoJi card under Right. Awake finds the cells, wires the close button and subscribes to
 * DrunkeryMgr.SDrunkeryDataEvent. Showing the panel, RefreshData and every server data update all
 * rerun Init, which reinitializes both cells. Closing or destroying the panel releases both cells,
 * and onDestroy also removes the subscriptions.
 */
using Assets.Scripts.Audio;
using Assets.Scripts.Guide;
using Assets.Scripts.Role;
using Assets.Scripts.UI;
using cfg;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Card
{
  public class DrunkeryPanel : View
  {
    private GameObject _mCloseObj;
    /// <summary>
    /// Key false is the Left, non-GaoJi card; key true is the Right, GaoJi card. Init passes the
    /// key straight to DrunkeryCell.Init as its mode.
    /// </summary>
    private Dictionary<bool, DrunkeryCell> _mDrunkeryCells;
    private UITitlePanel mTitlePanel;

    protected override void Awake()
    {
      base.Awake();
      this.FindObjs();
      this.AddDelegate();
      ViewManager.GetInstance().addView(this);
    }

    protected override void onShow(object param = null, Type childView = null)
    {
      Singleton<GuideEvent>.Instance.DrunkeryOnShow();
      this.Init();
    }

    /// <summary>
    /// Builds the request with the current role id; the reply reaches this panel through
    /// SDrunkeryDataEvent and OnDrunkeryData.
    /// </summary>
    private void RequestDrunkeryData()
    {
      GameServer.Proto.Protocol.Drunkery.CDrunkeryData drunkeryData = new GameServer.Proto.Protocol.Drunkery.CDrunkeryData();
      drunkeryData.RoleId = Singleton<RoleMgr>.Instance.RoleId;
      Singleton<DrunkeryMgr>.Instance.RequestDrunkeryData(drunkeryData);
    }

    protected override void Start()
    {
      base.Start();
    }

    protected override void onInit()
    {
    }

    public override void RefreshData()
    {
      this.Init();
    }

    public void Init()
    {
      using (Dictionary<bool, DrunkeryCell>.Enumerator enumerator = this._mDrunkeryCells.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<bool, DrunkeryCell> current = enumerator.Current;
          current.Value.Init(current.Key);
        }
      }
    }

    /// <summary>
    /// AddComponentIfNotExist reuses a DrunkeryCell already on the child, so each slot ends up with
    /// one component.
    /// </summary>
    private void FindObjs()
    {
      this.mTitlePanel = View.AddComponentIfNotExist<UITitlePanel>(this.transform.gameObject);
      this.mTitlePanel.EnableUpBackground(true);
      this.mTitlePanel.SetMenuVisible(true);
      this._mCloseObj = PublicFunExt.FindChildGameObject(this.transform, "UITitlePanel/QB/Up/btn_Return");
      this._mDrunkeryCells = new Dictionary<bool, DrunkeryCell>();
      foreach (bool index in new List<bool>()
      {
        false,
        true
      })
      {
        string str = "Left";
        if (index)
          str = "Right";
        GameObject gameObject = this.transform.Find(str).gameObject;
        this._mDrunkeryCells.Add(index, View.AddComponentIfNotExist<DrunkeryCell>(gameObject));
      }
    }

    private void AddDelegate()
    {
      UIEventListener.Get(this._mCloseObj).onClick = new UIEventListener.VoidDelegate(this.OnClickClose);
      Singleton<DrunkeryMgr>.Instance.SDrunkeryDataEvent += new Action<GameServer.Proto.Protocol.Drunkery.SDrunkeryData>(this.OnDrunkeryData);
    }

    /// <summary>
    /// Cells are released before the panel is destroyed so their countdown timers stop; onDestroy
    /// then releases them a second time.
    /// </summary>
    private void OnClickClose(GameObject go)
    {
      Singleton<AudioMgr>.Instance.PlayClickButton();
      using (Dictionary<bool, DrunkeryCell>.Enumerator enumerator = this._mDrunkeryCells.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<bool, DrunkeryCell> current = enumerator.Current;
          current.Value.Release();
        }
      }
      ViewManager.Ins.ShowView<MainUIPanel>();
      ViewManager.Ins.Destroy<DrunkeryPanel>();
    }

    private void OnDrunkeryData(GameServer.Proto.Protocol.Drunkery.SDrunkeryData msg)
    {
      this.Init();
    }

    protected override void onDestroy()
    {
      this.RemoveDelegate();
      using (Dictionary<bool, DrunkeryCell>.Enumerator enumerator = this._mDrunkeryCells.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<bool, DrunkeryCell> current = enumerator.Current;
          current.Value.Release();
        }
      }
    }

    private void RemoveDelegate()
    {
      UIEventListener.Get(this._mCloseObj).onClick = (UIEventListener.VoidDelegate) null;
      // Removing a freshly created delegate works because delegates with the same target and
      // method compare equal.
      Singleton<DrunkeryMgr>.Instance.SDrunkeryDataEvent -= new Action<GameServer.Proto.Protocol.Drunkery.SDrunkeryData>(this.OnDrunkeryData);
    }
  }
}
