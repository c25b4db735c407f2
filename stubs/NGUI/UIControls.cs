// Stand-in for the NGUI 3.x interaction scripts (Interaction/UIButtonColor, UIButton, UIButtonScale, UIToggle,
// UIInput, UIProgressBar, UISlider, UIScrollBar, UIPopupList, UIPlayAnimation, UIPlayTween). They take the
// messages UICamera sends (OnClick, OnPress) and their value setters fire onChange as in NGUI.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public GameObject tweenTarget;

    protected State mState = State.Normal;

    /// <summary>
    /// SetState only records the state in this stub. NGUI's UIButtonColor also tweens the target's
    /// colour toward the colour for that state.
    /// </summary>
    public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public string normalSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    internal bool mEnabled = true;

    // 按钮可用: 组件启用且碰撞体未被关掉
    public bool isEnabled
    {
        get
        {
            if (!enabled || !mEnabled) return false;
            foreach (Collider c in GetComponents<Collider>()) if (!c.enabled) return false;
            return true;
        }
        set
        {
            mEnabled = value;
            foreach (Collider c in GetComponents<Collider>()) c.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        GameObject target = (tweenTarget != null) ? tweenTarget : gameObject;
        UISprite[] sprites = target.GetComponents<UISprite>();
        if (sprites.Length == 0) return;
        if (normalSprite == null) normalSprite = sprites[0].spriteName;
        // Only the normal and disabled sprites are swapped here. NGUI's UIButton also switches to
        // its hover and pressed sprites.
        sprites[0].spriteName = (state == State.Disabled && !string.IsNullOrEmpty(disabledSprite)) ? disabledSprite : normalSprite;
    }

    void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}

/// <summary>
/// This class has no OnHover or OnPress handler, so tweenTarget is never scaled. NGUI tweens its
/// scale on those events.
/// </summary>
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;
}

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    public bool startsActive = false;
    public bool instantTween = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    public static UIToggle GetActiveToggle(int group)
    {
        foreach (UIToggle toggle in list)
            if (toggle != null && toggle.group == group && toggle.mIsActive) return toggle;
        return null;
    }

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    void OnEnable() { list.Add(this); }

    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive, false);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    public void Set(bool state, bool notify = true)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
        }
        else if (mIsActive != state)
        {
            // 同组的其他开关关掉
            if (group != 0 && state)
            {
                for (int i = 0, imax = list.Count; i < imax; )
                {
                    UIToggle cb = list[i];
                    if (cb != this && cb.group == group) cb.Set(false);
                    if (list.Count != imax)
                    {
                        imax = list.Count;
                        i = 0;
                    }
                    else ++i;
                }
            }
            // Only the flag changes and onChange runs here. NGUI's UIToggle also fades its
            // activeSprite and plays its activeAnimation.
            mIsActive = state;
            if (notify && current == null)
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;   // 显示输入的标签（预制体上设置），如 NGUI：值与标签文字同步
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mValue;
    string mDefaultText = "";
    bool mSelected;
    bool mDoInit = true;

    // NGUI：首次使用时以标签原有文字为缺省文字
    void Init()
    {
        if (mDoInit && label != null)
        {
            mDoInit = false;
            mDefaultText = label.text;
        }
    }

    public string defaultText
    {
        get { Init(); return mDefaultText; }
        set { Init(); mDefaultText = value; UpdateLabel(); }
    }

    public string value
    {
        get { Init(); return mValue ?? ""; }
        set
        {
            Init();
            if (value == null) value = "";
            if (this.value != value)
            {
                mValue = value;
                UpdateLabel();
                if (current == null)
                {
                    current = this;
                    EventDelegate.Execute(onChange);
                    current = null;
                }
            }
        }
    }

    public bool isSelected
    {
        get { return mSelected; }
        // Only a flag is kept here. NGUI's UIInput selects or releases the input through
        // UICamera.selectedObject.
        set { mSelected = value; UpdateLabel(); }
    }

    // NGUI：标签显示输入的值；值为空时选中显示空，未选中显示缺省文字
    public void UpdateLabel()
    {
        if (label == null) return;
        Init();
        label.text = value.Length > 0 ? value : mSelected ? "" : mDefaultText;
    }

    public void Submit()
    {
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onSubmit);
            current = null;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public int numberOfSteps = 0;
    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    // NGUI：Start 时执行一次 onChange（脚本常把这一次当作初始化）
    protected void Start()
    {
        if (current == null)
        {
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    // numberOfSteps>1 时取值按步长对齐
    public float value
    {
        get
        {
            if (numberOfSteps > 1) return (float)System.Math.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float val = System.Math.Clamp(value, 0f, 1f);
            if (mValue != val)
            {
                float before = this.value;
                // No foreground or thumb widget is resized or moved when the value changes. NGUI
                // updates them to show the new value.
                mValue = val;
                if (before != this.value && current == null && enabled && gameObject.activeInHierarchy)
                {
                    current = this;
                    EventDelegate.Execute(onChange);
                    current = null;
                }
            }
        }
    }
}

/// <summary>
/// The class is empty, so pressing or dragging on the slider never changes its value here, unlike
/// NGUI's UISlider.
/// </summary>
public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
}

public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem != value)
            {
                mSelectedItem = value;
                if (mSelectedItem != null && current == null)
                {
                    current = this;
                    EventDelegate.Execute(onChange);
                    current = null;
                }
            }
        }
    }
}

public class UIPlayAnimation : MonoBehaviour
{
    public static UIPlayAnimation current;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    void OnClick()
    {
        if (enabled) Play(true);
    }

    // 无画面时动画即刻播完, 马上执行onFinished
    public void Play(bool forward)
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onFinished);
        current = null;
    }
}

public class UIPlayTween : MonoBehaviour
{
    public static UIPlayTween current;

    public GameObject tweenTarget;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive = 0;

    public void Play(bool forward)
    {
        GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;
        mActive = 0;
        // Only tweeners on the target itself play here. NGUI's UIPlayTween can include the
        // target's children and filters tweeners by tweenGroup.
        foreach (UITweener tw in go.GetComponents<UITweener>())
        {
            ++mActive;
            EventDelegate.Add(tw.onFinished, OnFinished, true);
            tw.Play(forward);
        }
    }

    void OnFinished()
    {
        if (--mActive == 0 && current == null)
        {
            current = this;
            EventDelegate.Execute(onFinished);
            current = null;
        }
    }
}
