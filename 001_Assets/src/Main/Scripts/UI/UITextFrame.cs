/*
 * Sizes and places a background sprite around a label, both found on the object or its children,
 * so the sprite extends past the label by padding on each side. UpdateSize copies the label's
 * pivot to the sprite and sets the sprite to label size plus twice the padding. It then offsets
 * the sprite from the label according to that pivot. Style limits this to width and x, to height
 * and y, or applies both. Being ExecuteInEditMode, Awake and so the first fit also run in the
 * editor.
 */
using UnityEngine;

namespace Assets.Scripts.UI
{
[ExecuteInEditMode]
public class UITextFrame : MonoBehaviour {

    void Awake()
    {
        mLabel = gameObject.GetComponentInChildren<UILabel>();
        mBackground = gameObject.GetComponentInChildren<UISprite>();
        UpdateSize();
    }

    /// <summary>
    /// Changing the text does not refit the frame; call UpdateSize afterwards.
    /// </summary>
    public void SetLabelText(string text)
    {
        if (mLabel != null)
        {
            mLabel.text = text;
        }
    }

    public void UpdateSize()
    {
        // If either part is missing it is only looked up again and nothing is resized, so a second
        // call is needed once both exist.
        if (mLabel == null || mBackground == null)
        {
            mLabel = gameObject.GetComponentInChildren<UILabel>();
            mBackground = gameObject.GetComponentInChildren<UISprite>();
        }      
        else
        {
            mBackground.pivot = mLabel.pivot;
            // A label of 80 by 20 with padding (5, 5) gives a background of 90 by 30.
            mSize.x = mLabel.width + padding.x * 2;
            mSize.y = mLabel.height + padding.y * 2;
            if (style != Style.Vertical)
            {
                mBackground.width = (int)(mSize.x);
            }
            if (style != Style.Horizontal)
            {
                mBackground.height = (int)(mSize.y);
            }

            Vector2 vecOffsetPos;
            // The sprite shares the label's pivot, so the pivot point is moved outward by the
            // padding. With TopLeft it sits 5 left of and 5 above the label's, and the 90-wide
            // sprite then spills 5 on each side. Center and any unlisted pivot need no offset.
            switch (mBackground.pivot)
            {
                case UIWidget.Pivot.TopLeft:
                    vecOffsetPos = new Vector2(-padding.x, padding.y);
                    break;
                case UIWidget.Pivot.Top:
                    vecOffsetPos = new Vector2(0f, padding.y);
                    break;
                case UIWidget.Pivot.TopRight:
                    vecOffsetPos = new Vector2(padding.x, padding.y);
                    break;
                case UIWidget.Pivot.Left:
                    vecOffsetPos = new Vector2(-padding.x, 0f);
                    break;
                case UIWidget.Pivot.Right:
                    vecOffsetPos = new Vector2(padding.x, 0f);
                    break;
                case UIWidget.Pivot.BottomLeft:
                    vecOffsetPos = new Vector2(-padding.x, -padding.y);
                    break;
                case UIWidget.Pivot.Bottom:
                    vecOffsetPos = new Vector2(0, -padding.y);
                    break;
                case UIWidget.Pivot.BottomRight:
                    vecOffsetPos = new Vector2(padding.x, -padding.y);
                    break;
                default:
                    vecOffsetPos = new Vector2(0, 0);
                    break;
            }

            Vector3 backgroundPos = mBackground.transform.localPosition;
            Vector3 labelPos = mLabel.transform.localPosition;
            if (style != Style.Vertical)
            {
                backgroundPos.x = labelPos.x + vecOffsetPos.x;
            }
            if (style != Style.Horizontal)
            {
                backgroundPos.y = labelPos.y + vecOffsetPos.y;
            }
            mBackground.transform.localPosition = backgroundPos;
        }
    }

    public Vector2 padding = new Vector2(5, 5);
    /// <summary>
    /// Horizontal adjusts only width and x, Vertical only height and y, Both everything.
    /// </summary>
    public Style style = Style.Both;
    private UISprite mBackground;
    private UILabel mLabel;
    /// <summary>
    /// Last computed background size, read through Size and set only by UpdateSize.
    /// </summary>
    private Vector2 mSize = new Vector2(1, 1);

    public UISprite Background
    {
        get { return mBackground; }
    }

    public UILabel Label
    {
        get { return mLabel; }
    }

    public Vector2 Size
    {
        get { return mSize; }
    }

    public enum Style
    {
        Horizontal, 
        Vertical,
        Both
    }
}
}
