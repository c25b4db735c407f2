// Stand-in for the NGUI 3.x widgets (UI/UIRect, UIWidget, UILabel, UISprite, UITexture, UIPanel, UIAtlas,
// UIFont, UIRoot, UIAnchor, UIDrawCall, NGUIText). Nothing is drawn: widgets keep their state (text, sprite
// name, size, depth, colour, clipping) so that the scripts read back what they set.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [System.NonSerialized] public float finalAlpha = 1f;

    public abstract float alpha { get; set; }

    /// <summary>
    /// This always returns four zero vectors here. NGUI computes the rectangle's corners in world
    /// space.
    /// </summary>
    public virtual Vector3[] worldCorners { get { return new Vector3[4]; } }

    public virtual void Invalidate(bool includeChildren) { }

    protected virtual void Awake() { }

    protected void Start() { OnStart(); }

    protected virtual void OnStart() { }

    public void Update() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    public bool autoResizeBoxCollider = false;

    protected UIPanel mPanel;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            mColor.a = value;
            // finalAlpha takes only the widget's own alpha here. NGUI multiplies in the alpha of
            // the parent rect.
            finalAlpha = value;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { SetDimensions(value, mHeight); }
    }

    public int height
    {
        get { return mHeight; }
        set { SetDimensions(mWidth, value); }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
            return mPanel;
        }
    }

    public virtual Material material { get { return null; } set { } }

    public virtual Texture mainTexture
    {
        get
        {
            Material mat = material;
            return (mat != null) ? mat.mainTexture : null;
        }
        set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); }
    }

    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    public void SetDimensions(int w, int h)
    {
        mWidth = System.Math.Max(w, 2);
        mHeight = System.Math.Max(h, 2);
        if (autoResizeBoxCollider) ResizeCollider();
    }

    // 与NGUI一样: 让BoxCollider跟随控件大小
    public void ResizeCollider()
    {
        Vector4 v = drawingDimensions;
        foreach (BoxCollider box in GetComponents<BoxCollider>())
        {
            box.center = new Vector3((v.x + v.z) * 0.5f, (v.y + v.w) * 0.5f, box.center.z);
            box.size = new Vector3(v.z - v.x, v.w - v.y, box.size.z);
        }
    }

    public virtual void MakePixelPerfect() { }

    public void RemoveFromPanel() { mPanel = null; }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }
}

public class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";
    public Overflow overflowMethod = Overflow.ShrinkContent;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public UIFont bitmapFont;

    // 文字原样保存, BBCode([c4dadf]..[-])不做处理
    public string text
    {
        get { return mText; }
        // The widget's size never follows the text here, whatever overflowMethod says. NGUI
        // resizes the widget for ResizeFreely and ResizeHeight.
        set { mText = value ?? ""; }
    }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
}

public class UIAtlas : MonoBehaviour
{
    public Material spriteMaterial;
    public bool premultipliedAlpha;
    public System.Collections.Generic.List<UISpriteData> spriteList = new System.Collections.Generic.List<UISpriteData>();

    public Texture texture { get { return (spriteMaterial != null) ? spriteMaterial.mainTexture : null; } }

    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData sd in spriteList) if (sd != null && sd.name == name) return sd;
        return null;
    }
}

public class UIFont : MonoBehaviour
{
}

public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName;
    [SerializeField] float mFillAmount = 1f;
    public Type type = Type.Simple;
    [System.NonSerialized] protected UISpriteData mSprite;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set
        {
            mAtlas = value;
            mSprite = null;
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value) mSprite = null;
            mSpriteName = value;
        }
    }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = System.Math.Clamp(value, 0f, 1f); }
    }

    public override Material material
    {
        get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; }
    }

    public UISpriteData GetAtlasSprite()
    {
        if (mSprite == null && mAtlas != null) mSprite = mAtlas.GetSprite(mSpriteName);
        return mSprite;
    }

    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        // Only Simple sprites take the sprite's size here. NGUI also resizes Filled and borderless
        // sprites and adds the sprite's padding.
        if (sp != null && type == Type.Simple) SetDimensions(sp.width, sp.height);
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;

    public override Texture mainTexture
    {
        get { return (mTexture != null) ? mTexture : base.mainTexture; }
        set { mTexture = value; }
    }

    public override Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }

    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null) SetDimensions(tex.width, tex.height);
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth = 0;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
    public Vector2 clipSoftness = new Vector2(4f, 4f);

    public override float alpha
    {
        get { return mAlpha; }
        set
        {
            mAlpha = System.Math.Clamp(value, 0f, 1f);
            finalAlpha = mAlpha;
        }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    // 裁剪区域: x,y 中心, z,w 宽高
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector4 finalClipRegion
    {
        get
        {
            if (clipping == UIDrawCall.Clipping.None) return new Vector4(0f, 0f, Screen.width, Screen.height);
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }

    public void SetDirty() { }
}

/// <summary>
/// The class is empty, so nothing scales the UI to the screen here, unlike NGUI's UIRoot.
/// </summary>
public class UIRoot : MonoBehaviour
{
}

/// <summary>
/// The class is empty, so nothing anchors a widget here. NGUI's UIAnchor keeps its object at a side
/// or corner of the screen or of a container.
/// </summary>
public class UIAnchor : MonoBehaviour
{
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, SoftClip = 3, ConstrainButDontClip = 4 }

    public static void ReleaseInactive() { }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}
