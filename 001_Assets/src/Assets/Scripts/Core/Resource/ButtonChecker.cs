/*
 * Guards a UIButton against repeated clicks: once Init registers the handler, each click disables
 * the button and schedules re-enabling after the wait time through TimeUtil.DelayCall. Disabling
 * this component cancels any pending call and re-enables the button at once.
 */
using UnityEngine;
using static Assets.Scripts.Public.Utils;

public class ButtonChecker: MonoBehaviour
{
    private UIButton button;
    private float mWaitTime;

    public void Init(GameObject go, float waitTime)
    {
        mWaitTime = waitTime;

        button = go.GetComponent<UIButton>();
        button.onClick.Add(new EventDelegate(OnButtonClick));
    }

    private void DisableButton()
    {
        if (button != null)
        {
            button.isEnabled = false;
        }
    }

    private void EnableButton(params object[] args)
    {
        if (button != null)
        {
            button.isEnabled = true;
        }
    }

    void OnButtonClick()
    {
        if (button != null && button.isEnabled)
        {
            DisableButton();
            timeId = TimeUtil.DelayCall(this.mWaitTime, (ObjectArrayDelegate)EnableButton);
        }
    }

    protected void OnDisable()
    {
        if (this.timeId > 0)
        {
            TimeUtil.CancelCall(this.timeId);
            this.timeId = -1;
        }
        EnableButton();
    }

    /// <summary>
    /// Id returned by TimeUtil.DelayCall; OnDisable cancels it only when it is above zero, then
    /// sets it to -1.
    /// </summary>
    private int timeId;

}
