/*
 * In Start, scrolls the enclosing vertical UIScrollView so transTarget lines up with the top of
 * the panel's clip area, inside the soft edge. It does nothing without a target, scroll view or
 * panel, or if the view cannot move vertically.
 */
using UnityEngine;

/// <summary>
/// 挂在滚动列表的一项上：布局完成后把 transTarget 滚到滚动区域的顶部
/// </summary>
public class TopItemInScrollView : MonoBehaviour
{
    public Transform transTarget;

    void Start()
    {
        UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (transTarget == null || scrollView == null || scrollView.panel == null || !scrollView.canMoveVertically)
        {
            return;
        }
        Vector4 clip = scrollView.panel.finalClipRegion;
        Vector3 pos = NGUIMath.RelativePosition(scrollView.panel.transform, transTarget, Vector3.zero);
        float top = clip.y + clip.w * 0.5f - scrollView.panel.clipSoftness.y;
        scrollView.MoveRelative(new Vector3(0f, top - pos.y, 0f));
    }
}
