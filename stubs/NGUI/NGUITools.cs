// Stand-in for NGUI 3.x NGUITools, NGUIMath and RealTime (Internal/*.cs): the helpers the scripts call.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    // 给控件加上与其大小一致的BoxCollider
    public static void AddWidgetCollider(GameObject go)
    {
        if (go == null) return;
        BoxCollider box = go.GetComponents<BoxCollider>().Length > 0 ? go.GetComponents<BoxCollider>()[0] : go.AddComponent<BoxCollider>();
        UIWidget[] ws = go.GetComponents<UIWidget>();
        if (ws.Length > 0)
        {
            Vector4 v = ws[0].drawingDimensions;
            box.center = new Vector3((v.x + v.z) * 0.5f, (v.y + v.w) * 0.5f, 0f);
            box.size = new Vector3(v.z - v.x, v.w - v.y, 0f);
        }
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T[] comps = go.GetComponents<T>();
        return comps.Length > 0 ? comps[0] : go.AddComponent<T>();
    }

    // 不经GetComponent(占位预制体上会自动补组件), 只找已有的组件
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = (go != null) ? go.transform : null; t != null; t = t.parent)
        {
            T[] comps = t.GetComponents<T>();
            if (comps.Length > 0) return comps[0];
        }
        return null;
    }

    public static Color ApplyPMA(Color c)
    {
        if (c.a != 1f)
        {
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;
        }
        return c;
    }
}

public static class NGUIMath
{
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    public static Rect ConvertToTexCoords(Rect rect, int width, int height)
    {
        if (width == 0 || height == 0) return rect;
        return new Rect(rect.x / width, 1f - (rect.y + rect.height) / height, rect.width / width, rect.height / height);
    }

    // 按毫秒逐步衰减速度, 返回这段时间的位移
    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = (int)System.Math.Round(deltaTime * 1000f);
        float totalDampening = (float)System.Math.Pow(dampeningFactor, ms);
        Vector2 vTotal = velocity * ((totalDampening - 1f) / (float)System.Math.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return vTotal * 0.06f;
    }

    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = (int)System.Math.Round(deltaTime * 1000f);
        return 1f - (float)System.Math.Pow(1f - 0.001f * strength, ms);
    }

    // 控件在relativeTo坐标系下的位置(只计平移和缩放, 界面不旋转)
    public static Vector3 RelativePosition(Transform relativeTo, Transform t, Vector3 p)
    {
        for (; t != null && t != relativeTo; t = t.parent)
        {
            Vector3 s = t.localScale;
            p = t.localPosition + new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
        }
        return p;
    }

    // content下所有激活控件在relativeTo坐标系下的范围: x,y 最小, z,w 最大; 没有控件时返回false
    public static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, out Vector4 b)
    {
        // Unlike NGUI's version, which returns a Bounds, this returns a Vector4 of corners plus a
        // found flag; with no widgets they end as zero and false.
        b = new Vector4(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);
        bool found = false;
        foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector4 d = w.drawingDimensions;
            Vector3 min = RelativePosition(relativeTo, w.transform, new Vector3(d.x, d.y, 0f));
            Vector3 max = RelativePosition(relativeTo, w.transform, new Vector3(d.z, d.w, 0f));
            b.x = System.Math.Min(b.x, System.Math.Min(min.x, max.x));
            b.y = System.Math.Min(b.y, System.Math.Min(min.y, max.y));
            b.z = System.Math.Max(b.z, System.Math.Max(min.x, max.x));
            b.w = System.Math.Max(b.w, System.Math.Max(min.y, max.y));
            found = true;
        }
        if (!found) b = Vector4.zero;
        return found;
    }
}

public static class RealTime
{
    // 不受timeScale影响的时钟
    public static float time { get { return Time.realtimeSinceStartup; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
