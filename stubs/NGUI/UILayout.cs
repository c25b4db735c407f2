// Stand-in for the NGUI 3.x layout scripts (Interaction/UIGrid, UITable, UIScrollView, UIDragScrollView,
// UICenterOnChild, SpringPanel, SpringPosition). Reposition places the children at once as NGUI does
// (no smooth animation); the scroll view moves its panel's clip offset from the bounds of its widgets.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public Sorting sorting = Sorting.None;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public bool repositionNow
    {
        set
        {
            if (value) enabled = true;
        }
    }

    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (t != null && t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
        else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
        else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        // 占位预制件（美术缺失）的空格子：模板子物体按查找补上，名为 item0（格子里的复制品常以序号命名）；正常物体 Find 返回 null
        if (index >= list.Count && index >= transform.childCount) return transform.Find("item" + index);
        return (index < list.Count) ? list[index] : null;
    }

    public void AddChild(Transform trans)
    {
        if (trans != null)
        {
            trans.parent = transform;
            ResetPosition(GetChildList());
        }
    }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    public virtual void Reposition()
    {
        ResetPosition(GetChildList());
    }

    // 按格子大小与每行个数排布子节点(从左上起, 横排)
    protected void ResetPosition(List<Transform> list)
    {
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            // Cells always run left to right and then downward from the origin here. NGUI's UIGrid
            // also honours its arrangement and pivot, and can animate children into place.
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
    public int columns = 0;
    public Vector2 padding = Vector2.zero;

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (t != null && t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    // 与NGUI一样: 按子节点控件的范围, 逐行逐列(向下)排开
    public virtual void Reposition()
    {
        List<Transform> children = GetChildList();
        int cols = columns > 0 ? columns : System.Math.Max(children.Count, 1);
        int rows = (children.Count + cols - 1) / cols;
        Vector4[] bounds = new Vector4[children.Count];
        float[] colW = new float[cols];
        float[] rowH = new float[System.Math.Max(rows, 1)];
        for (int i = 0; i < children.Count; ++i)
        {
            NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i], out bounds[i]);
            colW[i % cols] = System.Math.Max(colW[i % cols], bounds[i].z - bounds[i].x);
            rowH[i / cols] = System.Math.Max(rowH[i / cols], bounds[i].w - bounds[i].y);
        }
        float y = 0f;
        for (int r = 0; r < rows; ++r)
        {
            float x = 0f;
            for (int c = 0; c < cols && r * cols + c < children.Count; ++c)
            {
                int i = r * cols + c;
                Vector3 pos = children[i].localPosition;
                pos.x = x + padding.x - bounds[i].x;
                pos.y = -(y + padding.y) - bounds[i].w;
                children[i].localPosition = pos;
                x += colW[c] + padding.x * 2f;
            }
            y += rowH[r] + padding.y * 2f;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    /// <summary>
    /// momentumAmount is never read, since this stub handles no press or drag. NGUI's UIScrollView
    /// drags the panel and keeps it moving after release.
    /// </summary>
    public float momentumAmount = 35f;

    UIPanel mPanel;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanel;
        }
    }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

    public void ResetPosition()
    {
        SetDragAmount(0f, 0f, false);
    }

    // 与NGUI一样: x,y 为0..1的拖动量, 移动面板并改clipOffset
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        Vector4 b;
        if (p == null || !NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out b)) return;
        if (b.x == b.z || b.y == b.w) return;

        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.x + hx;
        float right = b.z - hx;
        float bottom = b.y + hy;
        float top = b.w - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x;
            right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y;
            top += p.clipSoftness.y;
        }
        float ox = left + (right - left) * x;
        float oy = top + (bottom - top) * y;

        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = p.baseClipRegion;
        p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
    }

    // 按相对量移动面板
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    /// <summary>
    /// Dragging this object never scrolls anything here. NGUI forwards its press, drag and scroll
    /// events to scrollView.
    /// </summary>
    public UIScrollView scrollView;
}

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;

    void OnEnable() { Recenter(); }

    // 把离裁剪区中心最近的子节点移到中心
    public void Recenter()
    {
        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (sv == null || sv.panel == null || transform.childCount == 0) return;
        Transform panelTrans = sv.panel.transform;
        Vector4 clip = sv.panel.finalClipRegion;
        Vector3 center = new Vector3(clip.x, clip.y, 0f);
        float min = float.MaxValue;
        Transform closest = null;
        Vector3 closestPos = Vector3.zero;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            Vector3 pos = NGUIMath.RelativePosition(panelTrans, t, Vector3.zero);
            float sqr = (pos - center).sqrMagnitude;
            if (sqr < min)
            {
                min = sqr;
                closest = t;
                closestPos = pos;
            }
        }
        if (closest == null) return;
        Vector3 offset = center - closestPos;
        if (!sv.canMoveHorizontally) offset.x = 0f;
        if (!sv.canMoveVertically) offset.y = 0f;
        offset.z = 0f;
        // The panel jumps to the new place at once through MoveRelative. NGUI springs it there
        // over time with SpringPanel.Begin at springStrength, which this stub never reads.
        sv.MoveRelative(offset);
    }
}

/// <summary>
/// The class is empty, so no panel is ever sprung here. NGUI's SpringPanel moves a panel and its
/// clip offset toward a target each frame.
/// </summary>
public class SpringPanel : MonoBehaviour
{
}

public class SpringPosition : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    // 每帧向目标弹近, 足够近时停下
    void Update()
    {
        Vector3 pos = transform.localPosition;
        Vector3 d = target - pos;
        // The stop test uses a fixed squared distance of 0.01 and the scaled Time.deltaTime. In
        // NGUI the threshold scales with the starting distance, the spring can ignore the time
        // scale, and onFinished is called on arrival.
        if (d.sqrMagnitude < 0.01f)
        {
            transform.localPosition = target;
            enabled = false;
            return;
        }
        transform.localPosition = pos + d * NGUIMath.SpringLerp(strength, Time.deltaTime);
    }

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = NGUITools.AddMissingComponent<SpringPosition>(go);
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}
