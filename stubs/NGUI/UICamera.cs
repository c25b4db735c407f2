// Stand-in for NGUI 3.x UICamera (UI/UICamera.cs): the statics the scripts read, and the entry that the start
// program and the tests call to deliver a touch to a GameObject (Click, Press, Drag). As in NGUI, a touch is a
// set of messages (OnPress, OnClick, OnDragStart/OnDrag/OnDragEnd) sent to the object's scripts and to the
// genericEventHandler: UIEventListener, UIButton, UIToggle and UIPlayAnimation react to them.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum EventType { World_3D, UI_3D, World_2D, UI_2D }
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    public EventType eventType = EventType.UI_3D;

    public static GameObject genericEventHandler;
    public static GameObject hoveredObject;
    public static MouseOrTouch currentTouch;
    public static Camera currentCamera;
    public static Vector2 lastTouchPosition = Vector2.zero;

    public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null) return;
        Send(go, funcName, obj);
        if (genericEventHandler != null && genericEventHandler != go) Send(genericEventHandler, funcName, obj);
    }

    static void Send(GameObject go, string funcName, object obj)
    {
        if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    // 触摸只落在激活且碰撞体未被关掉的物体上 (UIButton.isEnabled=false 即关掉碰撞体)
    public static bool CanTouch(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        foreach (Collider c in go.GetComponents<Collider>()) if (!c.enabled) return false;
        foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.mEnabled) return false;
        return true;
    }

    static bool Begin(GameObject go)
    {
        if (!CanTouch(go)) return false;
        currentTouch = new MouseOrTouch();
        currentTouch.pos = lastTouchPosition;
        hoveredObject = go;
        if (currentCamera == null) currentCamera = Camera.main;
        return true;
    }

    static void End()
    {
        currentTouch = null;
    }

    // 按下再抬起: OnPress(true), OnPress(false), OnClick
    public static bool Click(GameObject go)
    {
        if (!Begin(go)) return false;
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        if (currentTouch.clickNotification != ClickNotification.None) Notify(go, "OnClick", null);
        End();
        return true;
    }

    public static bool Press(GameObject go, bool isPressed)
    {
        if (!Begin(go)) return false;
        Notify(go, "OnPress", isPressed);
        End();
        return true;
    }

    // 按下, 拖动delta, 抬起
    public static bool Drag(GameObject go, Vector2 delta)
    {
        if (!Begin(go)) return false;
        currentTouch.delta = delta;
        currentTouch.pos = lastTouchPosition = lastTouchPosition + delta;
        Notify(go, "OnPress", true);
        Notify(go, "OnDragStart", null);
        Notify(go, "OnDrag", delta);
        Notify(go, "OnDragEnd", null);
        Notify(go, "OnPress", false);
        End();
        return true;
    }
}
