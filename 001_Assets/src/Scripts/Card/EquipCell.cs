/*
 * Shows one equipment slot: just a background when given no equipment, otherwise a quality frame,
 * icon and level, with a click that opens EquipmentInfoPanel. The click gathers the equipment of
 * all sibling cells under the same parent, so the info panel can page through them starting at the
 * clicked item.
 */
using Assets.Scripts.Equipment;
using Assets.Scripts.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Card
{
  public class EquipCell : MonoBehaviour
  {
    private GameObject _mRoot;
    public GameObject Icon;
    public GameObject Bg;
    public GameObject Frame;
    public GameObject LevelFrame;
    public GameObject Level;
    /// <summary>
    /// Null for an empty slot; OnClickEquip on sibling cells reads this field directly.
    /// </summary>
    private Assets.Scripts.Equipment.Equipment _mEquipment;

    private void Awake()
    {
      this.FindObjs();
    }

    private void FindObjs()
    {
      this._mRoot = this.gameObject;
      this.Bg = this._mRoot.transform.Find("Bg").gameObject;
      this.Frame = this._mRoot.transform.Find("Frame").gameObject;
      this.Icon = this._mRoot.transform.Find("Icon").gameObject;
      this.LevelFrame = this._mRoot.transform.Find("LevelFrame").gameObject;
      this.Level = this._mRoot.transform.Find("LevelFrame/Level").gameObject;
    }

    /// <summary>
    /// The object is hidden first and reactivated in both branches. isZhuanShu hides the level
    /// frame even for a filled slot. The frame sprite name is "ZhuangBei" plus the numeric quality,
    /// so quality 3 gives "ZhuangBei3" from KuangAtlas.
    /// </summary>
    public void Init(bool isZhuanShu, Assets.Scripts.Equipment.Equipment euip)
    {
      this.Awake();
      this.gameObject.SetActive(false);
      this._mEquipment = euip;
      if (this._mEquipment != null)
      {
        this.gameObject.SetActive(true);
        this.Bg.SetActive(true);
        this.Frame.SetActive(true);
        this.Icon.SetActive(true);
        this.LevelFrame.SetActive(true);
        int level = this._mEquipment.Level;
        int num = (int) this._mEquipment.Quality;
        string atlasName = "KuangAtlas";
        string spriteName1 = "ZhuangBei" + (object) num;
        string icon = this._mEquipment.EquipmentCfg.Icon;
        string iconName = this._mEquipment.EquipmentCfg.IconName;
        View.SetUISpriteName(this.Frame, atlasName, spriteName1, false, false);
        View.SetUISpriteName(this.Icon, icon, iconName, false, false);
        View.SetLabelText(this.Level, level.ToString());
        UIEventListener.Get(this.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickEquip);
      }
      else
      {
        this.gameObject.SetActive(true);
        this.Bg.SetActive(true);
        this.Frame.SetActive(false);
        this.Icon.SetActive(false);
        this.LevelFrame.SetActive(false);
      }
      if (!isZhuanShu)
        return;
      this.LevelFrame.SetActive(false);
    }

    private void Destroy()
    {
      if (UIEventListener.Get(this.gameObject).onClick == null)
        return;
      UIEventListener.Get(this.gameObject).onClick = (UIEventListener.VoidDelegate) null;
    }

    /// <summary>
    /// Any open EquipmentInfoPanel is destroyed first. GetComponentsInChildren skips inactive
    /// objects by default, and empty cells are skipped too, so the index points into the filled
    /// list. With cells [A, empty, B], clicking B yields the list [A, B] and index 1. Matching is
    /// by CfgId, so if two items share a CfgId the later one's index is used.
    /// </summary>
    private void OnClickEquip(GameObject go)
    {
      if ((bool) (UnityEngine.Object) ViewManager.GetInstance().GetView<EquipmentInfoPanel>())
        ViewManager.GetInstance().Destroy<EquipmentInfoPanel>();
      Transform parent = this.transform.parent;
      EquipCell[] componentsInChildren = parent.GetComponentsInChildren<EquipCell>();
      List<Assets.Scripts.Equipment.Equipment> equipmentList = new List<Assets.Scripts.Equipment.Equipment>();
      int num1 = 0;
      for (int index = 0; index < componentsInChildren.Length; ++index)
      {
        if (componentsInChildren[index]._mEquipment != null)
        {
          equipmentList.Add(componentsInChildren[index]._mEquipment);
          if (componentsInChildren[index]._mEquipment.CfgId == this._mEquipment.CfgId)
            num1 = equipmentList.Count - 1;
        }
      }
      EquipmentCellContext equipmentCellContext = new EquipmentCellContext();
      equipmentCellContext.Equipment = this._mEquipment;
      equipmentCellContext.ParentWin = FromWhichPanel.HeroInfoPanel;
      equipmentCellContext.curSelEquipIndex = num1;
      equipmentCellContext.listEquipment = equipmentList;
      ViewManager.GetInstance().ShowModalView<EquipmentInfoPanel>(350, equipmentCellContext);
    }
  }
}
