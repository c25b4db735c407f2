/*
 * Reward popup for the league whose close and confirm buttons both destroy the panel through
 * ViewManager. Awake registers the view, caches the two buttons and the AwardItems container, and
 * wires the clicks. onShow, onHide and onDestroy call the event hooks. Those hooks have empty
 * bodies, as do UpdatePanel and LoadElement, so no award entries are filled.
 */
using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using System;
using GameServer.Proto.Protocol;
using Assets.Scripts.Role;

public class UILeagueAwardPanel : View
{
    #region [VARIABLES]

    /// <summary>
    /// Panel Root
    /// </summary>
    GameObject Root;

    #region Buttons

    GameObject _btnClose;

    GameObject _btnConfirm;

    GameObject _awardItems;

    #endregion

    #endregion

    #region [INIT]

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Assets.Scripts.UI.ViewManager.Ins.addView(this);
        Root = gameObject;
        _btnClose = Root.FindChildGameObject("btnClose");
        _btnConfirm = Root.FindChildGameObject("btnConfirm");
        _awardItems = Root.FindChildGameObject("AwardItems");

        // Both listeners are assigned with =, so a repeated call replaces the handlers rather than
        // stacking them.
        AddButtonEvent();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        base.onShow(param, childView);
        EventRegister();
    }

    protected override void onHide(System.Type childView = null)
    {
        base.onHide(null);
        EventRemove();
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        EventRemove();
    }

    protected override void onInit()
    {
        base.onInit();
    }

    #endregion


    #region [EVENT]


    /// <summary>
    /// LEAGUE EVENT Register
    /// </summary>
    protected void EventRegister()
    {
    }

    protected void EventRemove()
    {
    }

    #endregion

    #region Add Button Event

    /// <summary>
    /// Add Event For Button
    /// </summary>
    private void AddButtonEvent()
    {
        UIEventListener.Get(_btnClose).onClick = OnClosePanel;
        UIEventListener.Get(_btnConfirm).onClick = OnClosePanel;
    }

    #endregion

    #region UPDATE

    /// <summary>
    /// Update Panel
    /// </summary>
    void UpdatePanel()
    {

    }
    #endregion


    #region [INSTANTIATING]


    void LoadElement(GameObject mitem)
    {

    }

    #endregion

    #region [ON CLICK]

    void OnClosePanel(GameObject btn)
    {
        // The confirm button shares this handler, so confirming only closes the panel.
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UILeagueAwardPanel>();
    }


    #endregion




}
