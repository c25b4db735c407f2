/*
 * Shows a scrollable help popup whose body text comes from entry 1 of the interface description
 * config. Awake looks up the controls, fills the label, wires the clicks and registers the view
 * with ViewManager. Clicking either the background or the close button destroys the view through
 * ViewManager, and only the close button also plays the click sound.
 */
using System;
using UnityEngine;
using cfg;
using Assets.Scripts.UI;
using Assets.Scripts.Audio;
using Assets.Scripts.Public;
using static Assets.Scripts.Public.Utils;

public class KuangChangTIPS : Assets.Scripts.UI.View
{
    private GameObject _mShuoMing;
    private GameObject _mBg;
    private GameObject _mClose;
    private GameObject _L_Context;
    private GameObject _Scrollcontent;

    protected override void Awake()
    {
        base.Awake();
        _mShuoMing = PublicFunExt.FindChildGameObject(transform, "ZhanYiShuoMing");
        _mBg = PublicFunExt.FindChildGameObject(transform, "BeiTelvarel");
        // This handler is added with +=, so onDestroy must remove it. The close button below is
        // assigned with =, which replaces any earlier handler, and it is not removed.
        UIEventListener.Get(_mBg).onClick += OnClickCloseBg;
        _mClose = PublicFunExt.FindChildGameObject(transform, "GuanBi");
		_Scrollcontent = PublicFunExt.FindChildGameObject(transform, "Scrollcontent");
        _L_Context = PublicFunExt.FindChild(transform, "L_Context").gameObject;
        UIEventListener.Get(_mClose).onClick = OnClickClose;
        var context = CfgGenericity<cfg.InterfaceDescCfg>.Get(1).Content;
        // The config text holds the two-character sequence backslash-n, and replacing it with a
        // real newline lets the label break lines. For example, "a\\nb" shows as "a" and "b" on
        // two lines.
        _L_Context.GetComponent<UILabel>().text = context.Replace("\\n", "\n");
		// The scroll view is reset after the label text changes so the text starts at the top.
		_Scrollcontent.GetComponent<UIScrollView>().ResetPosition();
		Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
    }

    protected override void onDestroy()
    {
        UIEventListener.Get(_mBg).onClick -= OnClickCloseBg;
    }

    private void OnClickCloseBg(GameObject kGo)
    {
		Assets.Scripts.UI.ViewManager.GetInstance().Destroy<KuangChangTIPS>();
    }
    private void OnClickClose(GameObject kGo)
    {
        AudioMgr.Instance.PlayClickButton();
		Assets.Scripts.UI.ViewManager.GetInstance().Destroy<KuangChangTIPS>();
    }

    protected override void onHide(Type childView = null)
    {
    }

    protected override void onInit()
    {
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        BoxCollider closeBox = _mClose.GetComponent<BoxCollider>();
        // This adds 2 to the close collider's z depth and 1 to the description collider's. The
        // current size is the base, so every show adds the amounts again.
        closeBox.size = new Vector3(closeBox.size.x, closeBox.size.y, closeBox.size.z + 2f);
        BoxCollider introBox = _mShuoMing.GetComponent<BoxCollider>();
        introBox.size = new Vector3(introBox.size.x, introBox.size.y, introBox.size.z + 1f);

    }
}
