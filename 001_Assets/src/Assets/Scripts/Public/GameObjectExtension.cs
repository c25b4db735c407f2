/*
 * Extension methods on Transform, GameObject, UILabel and UISprite, most forwarding to View,
 * UIContext, Common or Utils. FindChildTransform carries the only real logic: a depth-first search
 * that first tries Transform.Find on the current node and then recurses into each child in order.
 * FindChildGameObject is built on it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject / Transform 扩展方法
/// </summary>
public static class GameObjectExtension
{
    /// <summary> 先按路径找，找不到再在整棵子树里按名字找 </summary>
    public static Transform FindChildTransform(this Transform trans, string name)
    {
        if (trans == null)
        {
            return null;
        }
        // Find accepts a slash path relative to trans, and every recursion level retries it, so a
        // path can also match under a deeper node.
        Transform ret = trans.Find(name);
        // The loop stops at the first non-null result, so the earliest match in child order wins
        // over deeper or later ones.
        for (int i = 0; ret == null && i < trans.childCount; i++)
        {
            ret = FindChildTransform(trans.GetChild(i), name);
        }
        return ret;
    }

    public static GameObject FindChildGameObject(this Transform trans, string name)
    {
        Transform ret = FindChildTransform(trans, name);
        // A null trans or no match gives null instead of throwing.
        return ret == null ? null : ret.gameObject;
    }

    /// <summary> UIContext.Attach 挂在物体上的数据 </summary>
    public static T Get<T>(this GameObject go)
    {
        // Reads data previously attached through UIContext.Attach on this object.
        return Assets.Scripts.UI.UIContext.Get<T>(go);
    }

    public static void SetLabelText(this GameObject go, string text)
    {
        Assets.Scripts.UI.View.SetLabelText(go, text);
    }

    /// <summary> 按品质颜色显示文字 </summary>
    public static void ShowTextAsPinZhi(this UILabel label, string content, int pinZhi)
    {
        Common.ShowTextAsPinZhi(label, content, pinZhi);
    }

    public static GameObject FindChildGameObject(this GameObject go, string name)
    {
        // Searches from go.transform, so go itself must not be null.
        return FindChildGameObject(go.transform, name);
    }

    public static T AddComponentIfNotExist<T>(this GameObject go) where T : Component
    {
        T t = go.GetComponent<T>();
        return t != null ? t : go.AddComponent<T>();
    }

    /// <summary> 按钮动画播完后执行 events </summary>
    public static void AttachButtonAnimation(this GameObject go, List<EventDelegate> events)
    {
        // Replaces the existing onFinished list rather than adding to it; go must carry a
        // UIPlayAnimation.
        go.GetComponent<UIPlayAnimation>().onFinished = events;
    }

    public static void HideTeXiao(this GameObject go)
    {
        Assets.Scripts.UI.View.HideTeXiao(go);
    }

    public static void SetSprite(this UISprite sprite, string atlasName, string spriteName)
    {
        Assets.Scripts.Public.Utils.SetSprite(sprite, atlasName, spriteName);
    }
}
