/*
 * Shows a titled, scrolling list of rows built from an InParam passed to onShow. Each row has a
 * name, a description and a name colour supplied by the caller. Awake registers the view, keeps
 * the table's last child as a hidden row template and closes the view when the UIMask child is
 * clicked. Each onShow clears earlier rows, sets the HeroName label from the title, clones one row
 * per Item and lays the table out a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI;
using UnityEngine;

public class UITeXingEquip : View
{
    UITable mTableItems;
    UIScrollView mScrollView;
    GameObject mItemTemplate;
    InParam mInParam;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();

        gameObject.AddComponent<UIMask>();
        UIEventListener.Get(transform.Find("UIMask").gameObject).onClick = (go) =>
            {
                ViewManager.Ins.Destroy<UITeXingEquip>();
            };
    }

    private void AddDelegate()
    {
    }

    private void RemoveDelegate()
    {
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {
        mScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        mTableItems = transform.Find("ScrollView/Table").GetComponent<UITable>();
        // Children are destroyed from the front until one remains, and that last child becomes the
        // template.
        while (mTableItems.transform.childCount > 1)
        {
            DestroyImmediate(mTableItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mTableItems.transform.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);
    }

    public void SetPos(Vector2 posOffset)
    {
        Vector3 pos = transform.localPosition;
        pos = new Vector3(pos.x + posOffset.x, pos.y + posOffset.y, pos.z);
        transform.localPosition = pos;
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {

        // param must be an InParam whose listItem is not null.
        mInParam = (InParam)param;
        ShowData();
    }

    private void ShowData()
    {
        ClearItems();
        transform.Find("HeroName").GetComponent<UILabel>().text = mInParam.title;
        for (int i = 0; i < mInParam.listItem.Count; i++)
        {
            GameObject item = Instantiate(mItemTemplate) as GameObject;
            item.SetActive(true);
            // Rows are named by their index, starting at 0.
            item.name = i.ToString();
            item.transform.parent = mTableItems.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            UIEventListener.Get(item).onClick = OnClickItem;

            item.transform.Find("Name").GetComponent<UILabel>().text = mInParam.listItem[i].name;
            item.transform.Find("Desc").GetComponent<UILabel>().text = mInParam.listItem[i].desc;
            item.transform.Find("Name").GetComponent<UILabel>().color = mInParam.listItem[i].color;
        }
        StartCoroutine(Reposition());

    }
    /// <summary>
    /// After one frame, re-lays out the table and resets the scroll view to its start.
    /// </summary>
    IEnumerator Reposition()
    {
        yield return null;
        mTableItems.Reposition();
        mScrollView.ResetPosition();
    }

    void OnClickItem(GameObject go)
    {
        int index = int.Parse(go.name);
    }


    void ClearItems()
    {
        // Active children are collected before any are destroyed, so the transform is not altered
        // mid-enumeration; the inactive template is kept for the next ShowData.
        List<Transform> listTemp = new List<Transform>();
        foreach (Transform t in mTableItems.transform)
        {
            if (t.gameObject.activeSelf)
            {
                listTemp.Add(t);
            }
        }

        foreach (Transform t in listTemp)
        {
            DestroyImmediate(t.gameObject);
        }
    }

    #region InnerClass

    /// <summary>
    /// Holds one row's content: label text, description, and the colour applied to the name label.
    /// </summary>
    public class Item
    {
        public string name;
        public string desc;
        public Color color;
    }

    public class InParam
    {
        public string title;
        public List<Item> listItem;
    }

    #endregion InnerClass
}
