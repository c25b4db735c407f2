using UnityEngine;

/// <summary>
/// 拖动物体：按下开始拖（通知 eventReceiver.functionNameOnDragStart），
/// 拖动时移动 target，松开通知 functionNameOnDragEnd
/// </summary>
public class UIDragObjectEx : MonoBehaviour
{
    public Transform target;
    public GameObject eventReceiver;
    public string functionNameOnDragStart;
    public string functionNameOnDragEnd;

    private bool mDragging;

    private void OnPress(bool pressed)
    {
        // A repeated press or release state is ignored, so each start notification is paired with
        // one end.
        if (pressed == mDragging)
        {
            return;
        }
        mDragging = pressed;
        Notify(pressed ? functionNameOnDragStart : functionNameOnDragEnd);
    }

    private void OnDrag(Vector2 delta)
    {
        if (mDragging && target != null)
        {
            // Move by the delta measured at the target's own screen depth, so one pixel matches
            // the finger at that distance.
            Camera cam = UICamera.currentCamera;
            if (cam != null)
            {
                float depth = cam.WorldToScreenPoint(target.position).z;
                target.position += cam.ScreenToWorldPoint(new Vector3(delta.x, delta.y, depth)) - cam.ScreenToWorldPoint(new Vector3(0f, 0f, depth));
            }
            else
            {
                // Without a UI camera, the pixel delta is applied as local units.
                target.localPosition += new Vector3(delta.x, delta.y, 0);
            }
        }
    }

    private void Notify(string functionName)
    {
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
        {
            eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
        }
    }
}
