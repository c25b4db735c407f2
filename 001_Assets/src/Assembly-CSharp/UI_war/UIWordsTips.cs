/*
 * Builds a tip panel that closes itself. Awake registers the view with ViewManager, finds the
 * child transforms and strips leftover children so that one hidden grid child is left as the item
 * template. onShow takes an InParam and clones the title child named after the enum value under
 * TitlePos. It then clones the template once per string, and three seconds later asks ViewManager
 * to destroy the view.
 */
using System;
using UnityEngine;

public class UIWordsTips : Assets.Scripts.UI.View
{
    /// <summary>
    /// Set by casting the onShow param, so a param of another type throws there, and a null param
    /// makes ShowData throw.
    /// </summary>
    public UIWordsTips.InParam mInParam;

    private Transform mTransTitlePos;
    private UIGrid mGridItems;
    private GameObject mItemTemplate;

    /// <summary>
    /// Each name must match a child under "Titles", for example Upgrade looks up "Titles/Upgrade".
    /// </summary>
    public enum TitleEnum
    {
        Advance,
        Upgrade
    }

    public class InParam
    {
        public UIWordsTips.TitleEnum title;
        public string[] values;
    }

    protected override void Awake()
    {
        base.Awake();

        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);

        // Must run before onShow, which uses mItemTemplate and mTransTitlePos.
        FindObjs();
        AddDelegate();

    }

    void AddDelegate()
    {

    }

    void RemoveDelegate()
    {
    }

    override protected void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {
        mTransTitlePos = transform.Find("TitlePos");
        mGridItems = transform.Find("grid_Grid").GetComponent<UIGrid>();
        ClearItem();
    }


    override protected void onShow(object param = null, System.Type childView = null)
    {
        mInParam = (UIWordsTips.InParam)param;
        ShowData();
        // Runs DestroySelf by name three seconds later.
        Invoke("DestroySelf", 3);
    }

    void DestroySelf()
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIWordsTips>();
    }

    void ShowData()
    {
        SetTitle();
        SetItem();
    }

    void SetItem()
    {
        // An empty array leaves only the hidden template in the grid.
        foreach (string value in mInParam.values)
        {
            GameObject item = UnityEngine.Object.Instantiate(mItemTemplate) as GameObject;
            // Reparenting keeps the world transform, so scale and position are reset afterwards.
            item.transform.parent = mGridItems.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            item.SetActive(true);

            item.transform.Find("Text").GetComponent<UILabel>().text = value;
        }

        mGridItems.Reposition();
    }

    void SetTitle()
    {
        string name = mInParam.title.ToString();
        //设置图片
        GameObject titleTemplate = transform.Find(string.Format("Titles/{0}", name)).gameObject;
        GameObject title = UnityEngine.Object.Instantiate(titleTemplate) as GameObject;
        title.transform.parent = mTransTitlePos;
        title.transform.localScale = Vector3.one;
        title.transform.localPosition = Vector3.zero;
        title.SetActive(true);
    }

    void ClearItem()
    {
        // DestroyImmediate lowers childCount at once, where Destroy would defer it and loop
        // forever. Removing index 0 keeps the last child, for example four children lose three.
        while (mGridItems.transform.childCount > 1)
            UnityEngine.Object.DestroyImmediate(mGridItems.transform.GetChild(0).gameObject);

        mItemTemplate = mGridItems.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);

        // Removes any title clones, emptying TitlePos before SetTitle adds one.
        while (mTransTitlePos.transform.childCount > 0)
            UnityEngine.Object.DestroyImmediate(mTransTitlePos.transform.GetChild(0).gameObject);

    }
}
