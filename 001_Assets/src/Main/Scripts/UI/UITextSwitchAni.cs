/*
 * Makes a label alternate between two texts with fades. Each phase lasts duration seconds. The
 * cycle runs old text fading out, new text fading in, new text fading out and old text fading in,
 * then repeats. StartSwitch attaches or reuses the component and restarts it. StopSwitch sets a
 * final text, restores full alpha and disables the component.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
public class UITextSwitchAni : MonoBehaviour {
    public float duration = 1.0f;
    public string newText;
    private UILabel mLabel;
    private string mOldText = string.Empty;
    /// <summary>
    /// Marks that SetSwitchText already supplied the old text, so Start does not overwrite it with
    /// the label's current text, as when the component is added and configured in the same frame.
    /// </summary>
    private bool mOldTextSet = false;
    private float mStartTime = 0;

    void LateUpdate()
    {
        // Example with duration 1: at 0.5 s phase 0 shows old text at alpha 0.5, at 2.25 s phase 2
        // shows new text at 0.75, at 3.25 s phase 3 shows old text at 0.25.
        float curTime = Time.time - mStartTime;
        int curPhase = (int)(curTime / duration);
        switch (curPhase % 4)
        {
            case (0):
            case (3):
                mLabel.text = mOldText;
                break;
            default:
                mLabel.text = newText;
                break;
        }

        if (curPhase % 2 == 0)
        {
            mLabel.alpha = 1 - (curTime - duration * curPhase) / duration;
        }
        else
        {
            mLabel.alpha = (curTime - duration * curPhase) / duration;
        }
    }

    void OnEnable()
    {
        // Re-enabling restarts the cycle from phase 0.
        mStartTime = Time.time;
    }

    public void ResetAlpha()
    {
        if (mLabel != null)
        {
            mLabel.alpha = 1.0f;
        }
    }

    public void SaveOldText()
    {
        if (mLabel != null)
        {
            mOldText = mLabel.text;
        }
    }

    public void SetSwitchText(string text1, string text2, float period = 1.0f)
    {
        this.mOldText = text1;
        mOldTextSet = true;
        newText = text2;
        this.duration = period;
        mStartTime = Time.time;
        ResetAlpha();
    }

    void Start()
    {
        // Durations below 0.1 seconds are raised to 0.1 here only; SetSwitchText takes its period
        // as given.
        if (duration < 0.1)
        {
            duration = 0.1f;
        }
        mLabel = GetComponent<UILabel>();
        if (!mOldTextSet)
        {
            mOldText = mLabel.text;
        }
        mStartTime = Time.time;
    }

    public static void StartSwitch(GameObject labelObj, string oldText, string newText, float period = 1.0f)
    {
        UITextSwitchAni labelSwitch = labelObj.GetComponent<UITextSwitchAni>();
        if (labelSwitch == null)
        {
            labelSwitch = labelObj.AddComponent<UITextSwitchAni>();
        }
        labelSwitch.SetSwitchText(oldText, newText, period);
        labelSwitch.enabled = true;
    }

    /// <summary>
    /// Does nothing without the component; a null text restores the saved old text.
    /// </summary>
    public static void StopSwitch(GameObject labelObj , string text = null)
    {
        UITextSwitchAni labelSwitch = labelObj.GetComponent<UITextSwitchAni>();
        if (labelSwitch != null)
        {
            if (text == null)
            {
                text = labelSwitch.mOldText;   
            }

            labelSwitch.mLabel.text = text;
            labelSwitch.ResetAlpha();
            labelSwitch.enabled = false;
        }
    }
}
}
