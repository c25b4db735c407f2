/*
 * Shows a scrolling list of passive skills for the ids passed to onShow, one row per id, with each
 * name coloured by the id's rank above the smallest id. Awake registers the view, keeps the
 * table's last child as a hidden row template and makes a click on the UIMask child close the
 * view. Each onShow clears the active rows, clones the template once per id and fills name and
 * description from the skill config. It then lays the table out a frame later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI;
using UnityEngine;

public class UITeXingQuality : View
{
    #region 成员变量

    UITable mTableItems;
    UIScrollView mScrollView;

    GameObject mItemTemplate;
    List<int> mListId;

    #endregion 成员变量

    #region Unity回调

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();

        gameObject.AddComponent<UIMask>();
        UIEventListener.Get(transform.Find("UIMask").gameObject).onClick = (go) =>
        {
            ViewManager.Ins.Destroy<UITeXingQuality>();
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

    #endregion Unity回调

    #region 私有方法

    void FindObjs()
    {
        mScrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        mTableItems = transform.Find("ScrollView/Table").GetComponent<UITable>();
        // Children are deleted from the front until one is left, so the last child in the prefab
        // becomes the row template; with three children the first two are destroyed.
        while (mTableItems.transform.childCount > 1)
        {
            DestroyImmediate(mTableItems.transform.GetChild(0).gameObject);
        }
        mItemTemplate = mTableItems.transform.GetChild(0).gameObject;
        mItemTemplate.SetActive(false);
    }

    #endregion 私有方法

    #region 事件处理

    public void SetPos(Vector2 posOffset)
    {
        // Shifts the view by the offset in local space and leaves z alone: (10, 20, 0) plus (5,
        // -5) gives (15, 15, 0).
        Vector3 pos = transform.localPosition;
        pos = new Vector3(pos.x + posOffset.x, pos.y + posOffset.y, pos.z);
        transform.localPosition = pos;
    }

    #endregion 事件处理

    #region 功能方法

    protected override void onShow(object param = null, System.Type childView = null)
    {
        // param must be a List<int> of skill ids, and it must not be empty, because ShowData takes
        // its minimum with Min, which throws on an empty sequence.
        mListId = (List<int>)param;
        ShowData();
    }

    void ShowData()
    {
        ClearItems();

        int min = mListId.Min();
        for (int i = 0; i < mListId.Count; i++)
        {
            GameObject item = Instantiate(mItemTemplate) as GameObject;
            item.SetActive(true);
            item.name = i.ToString(); ;
            item.transform.parent = mTableItems.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            UIEventListener.Get(item).onClick = OnClickItem;

            // Each id must resolve to a PassiveSkillCfg, since the cast result is used without a
            // check.
            cfg.PassiveSkillCfg skillCfg = cfg.SkillCfgs.Get(mListId[i]) as cfg.PassiveSkillCfg;
            UILabel nameLabel = item.transform.Find("Name").GetComponent<UILabel>();
            nameLabel.text = skillCfg.Name;
            // The colour index is the id's offset from the smallest id plus one: ids 201, 203, 202
            // give 1, 3, 2.
            nameLabel.color = Common.GetColorAsPinZhi(mListId[i] - min + 1);
            item.transform.Find("Desc").GetComponent<UILabel>().text = skillCfg.Desc;
        }
        StartCoroutine(Refresh());
    }

    /// <summary>
    /// 刷新中心位置
    /// </summary>
    /// <returns>The reposition.</returns>
    IEnumerator Refresh()
    {
        // Waits one frame, then re-lays out the table and resets the scroll view to its start.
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
        // Active children are gathered first and destroyed afterwards, so the transform is not
        // changed while it is being enumerated; the inactive template is skipped so later calls
        // can still clone it.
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

    #endregion 功能方法

    #region 具体布局方法

    public void SetItemCenter(int itemIndex)
    {

    }

    #endregion 具体布局方法

    #region 组件方法

    IEnumerator CenterItem(Transform trans)
    {
        // Adds a UICenterOnChild to the given transform after one frame and removes it one frame
        // later.
        yield return null;
        UICenterOnChild comp = trans.gameObject.AddComponent<UICenterOnChild>();
        yield return null;
        Destroy(comp);
    }

    #endregion 组件方法
}
