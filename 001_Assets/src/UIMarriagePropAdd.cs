/*
 * Pop-up that lists the attribute bonuses granted by the current love points, both passed in an
 * InParam on show. FindObjs trims the grid to one child and keeps it hidden as the row template.
 * ShowData removes the active rows, clones the template once per CProAddRatio with text from
 * GetProp, then repositions the grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI;
using GameServer.Proto;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;

public class UIMarriagePropAdd : View
{
    /// <summary>
    /// Set on every show and read by ShowData for the tip label and the rows.
    /// </summary>
    private UIMarriagePropAdd.InParam mInParam;
    private UIGrid mGridItems;
    private GameObject mItemTemplate;

    public UIMarriagePropAdd()
    {
    }

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        this.FindObjs();
        this.AddDelegate();
        base.gameObject.AddComponent<UIMask>();
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        this.RemoveDelegate();
    }

    private void FindObjs()
    {
        UIEventListener.Get(((Component) base.transform.Find("QB/bnt_Close")).gameObject).onClick = (UIEventListener.VoidDelegate) (go => ViewManager.Ins.Destroy<UIMarriagePropAdd>());
        this.mGridItems = ((Component) base.transform.Find("QB/Prop")).GetComponent<UIGrid>();
        // Destroys child 0 until one child is left. With 3 children, the former last child becomes
        // the template.
        while (((Component)this.mGridItems).transform.childCount > 1)
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object) ((Component) ((Component) this.mGridItems).transform.GetChild(0)).gameObject);
        this.mItemTemplate = ((Component) this.mGridItems.GetChild(0)).gameObject;
        // Hidden so that ClearItems, which removes only active children, never destroys it.
        this.mItemTemplate.SetActive(false);
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        // param must be an InParam whose listAddProp is not null, because ShowData walks that
        // list.
        this.mInParam = (UIMarriagePropAdd.InParam) param;
        this.ShowData();
    }

    private void ShowData()
    {
        // Clears the rows from any earlier show so that repeated shows do not stack rows.
        this.ClearItems();
        ((Component) base.transform.Find("QB/txt_lovePointTip")).GetComponent<UILabel>().text = string.Format("[c4dadf]当前恩爱点数为[33cd62]{0}[-]，双方所有英雄获得如下属性加成:", (object) this.mInParam.lovePoint);
        for (int index = 0; index < this.mInParam.listAddProp.Count; ++index)
        {
            GameObject gameObject = UnityEngine.Object.Instantiate((UnityEngine.Object) this.mItemTemplate) as GameObject;
            gameObject.SetActive(true);
            ((UnityEngine.Object) gameObject).name = index.ToString();
            gameObject.transform.parent = ((Component) this.mGridItems).transform;
            // Position and scale are reset after reparenting, and Reposition below then lays the
            // rows out.
            gameObject.transform.localPosition = UnityEngine.Vector3.zero;
            gameObject.transform.localScale = UnityEngine.Vector3.one;
            gameObject.GetComponent<UILabel>().text = this.GetProp(this.mInParam.listAddProp[index]);
        }
        this.mGridItems.Reposition();
    }

    private string GetProp(CProAddRatio propAdd)
    {
        // ProType is cast to ArmyPropertyType to get its description, and AddRatio is printed
        // as-is with a percent sign, so 5 becomes 5%. The bracketed hex codes are NGUI colour
        // tags, each closed by [-].
        return string.Format("[3a79ba]{0}[-][ffffff]{1}%", (object) ((ArmyPropertyType) propAdd.ProType).GetDesc(), (object) propAdd.AddRatio);
    }

    private void ClearItems()
    {
        List<Transform> transformList = new List<Transform>();
        // Children are collected first and destroyed afterwards, because destroying them during
        // this enumeration would change the child list being walked.
        foreach (Transform transform in ((Component) this.mGridItems).transform)
        {
            if (((Component) transform).gameObject.activeSelf)
                transformList.Add(transform);
        }
        foreach (Transform transform in transformList)
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object) ((Component) transform).gameObject);
    }

    /// <summary>
    /// Show parameter that carries the love point total for the tip label and the bonuses to list.
    /// </summary>
    public class InParam
    {
        public int lovePoint;
        public List<CProAddRatio> listAddProp;
    }
}
