/*
 * Starts an alpha tween between two values. A zero or negative duration applies the final alpha at
 * once and disables the tween.
 */
using UnityEngine;

public class TweenAlphaEx : TweenAlpha
{
    public static TweenAlphaEx Begin(GameObject go, float duration, float alphaFrom, float alphaTo)
    {
        TweenAlphaEx comp = Begin<TweenAlphaEx>(go, duration);
        comp.from = alphaFrom;
        comp.to = alphaTo;

        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
