/*
 * A closable tip window that shows a title, a body text, and a body colour. All three are passed
 * in as strings when the window is shown, and the window registers itself with ViewManager in
 * Awake.
 */
using Assets.Scripts.UI;
using UnityEngine;

public class UIWideTip2 : View
{
    #region Asset
    private UILabel mLabelTitle;
    private UILabel mLabelText;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        gameObject.AddComponent<UIMask>();
    }

    private void FindObjs()
    {
        mLabelTitle = transform.Find("QB/txt_Tilti").GetComponent<UILabel>();
        mLabelText = transform.Find("QB/scrollText_JieShao/txt_JieShao").GetComponent<UILabel>();
        UIEventListener.Get(transform.Find("QB/bnt_Close").gameObject).onClick = OnClickClose;
    }

    private void OnClickClose(GameObject go)
    {
        ViewManager.Ins.Destroy<UIWideTip2>();
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        // The param must be a string array holding the title, the text, and the colour text, in
        // that order.
        string[] param1 = (string[])param;
        mLabelTitle.text = param1[0];
        mLabelText.text = param1[1];
        mLabelText.color = GetColorFromString(param1[2]);
    }

    /// <summary>
    /// Takes the four comma-separated numbers between the parentheses as r, g, b, a. For example,
    /// "RGBA(1.000, 0.500, 0.000, 1.000)" gives orange at full opacity.
    /// </summary>
    private Color GetColorFromString(string strColor)
    {
        var indexStart = strColor.IndexOf('(');
        var indexEnd = strColor.IndexOf(')');
        strColor = strColor.Substring(indexStart + 1, indexEnd - indexStart - 1);
        var colorInfo = strColor.Split(',');
        return new Color(float.Parse(colorInfo[0]), float.Parse(colorInfo[1]), float.Parse(colorInfo[2]), float.Parse(colorInfo[3]));
    }
}
