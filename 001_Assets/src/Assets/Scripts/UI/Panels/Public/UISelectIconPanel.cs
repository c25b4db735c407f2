/*
 * Lets the user choose a league icon from the avatar config entries whose key is above 1000. Each
 * icon in the grid is named with its id. Clicking one parses the id back, passes it to the static
 * IconCallbackMsg, and closes the panel back to its parent. The callback is cleared when the panel
 * hides or is destroyed, so a caller must assign it before each showing.
 */
using System.Collections.Generic;
using cfg;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Assets.Scripts.UI;
using static Assets.Scripts.Public.Utils;

public class UISelectIconPanel : View
{
    private GameObject Root;

    private GameObject _chGrid;

    private GameObject btnClose;

    //联盟头像选择MESSAGE
    public static IntDelegate IconCallbackMsg;
    private int _iconId;
    private readonly List<int> _leagueIconSet = new List<int>(); //所有联盟头像ID

    private int _IconID
    {
        get { return _iconId; }
        set { _iconId = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        ViewManager.Ins.addView(this);

        Root = gameObject;
        _chGrid = Root.FindChildGameObject("Grid");
        btnClose = Root.FindChildGameObject("btn_Close");

        AddButtonEvent();
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        base.onShow(param, childView);
        UpdatePanel();
    }

    protected override void onHide(System.Type childView = null)
    {
        base.onHide(null);
        IconCallbackMsg = null;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        IconCallbackMsg = null;
    }

    protected override void onInit()
    {
        base.onInit();
    }

    private void EventResgit()
    {
    }

    private void EventRemove()
    {
    }

    private void AddButtonEvent()
    {
        UIEventListener.Get(btnClose).onClick = btn => { ViewManager.Ins.DestroyThenShowParent(typeof (UISelectIconPanel)); };
    }

    private void UpdatePanel()
    {
        LoadChangeIconWin();
    }


    #region 加载，选择军团头像

    private void LoadChangeIconWin()
    {
        foreach (var data in CfgGenericity<AvatarCfg>.All)
        {
            // Only avatar keys above 1000 count as league icons; lower keys are left out.
            if (data.Key > 1000)
            {
                _leagueIconSet.Add(data.Key);
            }
        }
        // The first league icon is selected by default, and with no league icons the previous id
        // is kept.
        if (_leagueIconSet.Count != 0)
            _IconID = _leagueIconSet[0];
        // The grid is filled over several frames by a coroutine, which binds LoadIconElement to
        // each id and OnClickIconElement to each item's click.
        StartCoroutine(IEShowListInGrid(_chGrid, _leagueIconSet, LoadIconElement,OnClickIconElement));
    }

    private void LoadIconElement(GameObject mitem, int id)
    {
        UISprite Icon = mitem.FindChildGameObject("Icon").GetComponent<UISprite>();
        UISprite Frame = mitem.FindChildGameObject("Frame").GetComponent<UISprite>();

        // The item name carries the id so that OnClickIconElement can read it back.
        mitem.name = id.ToString();
        AvatarCfg data = CfgGenericity<AvatarCfg>.Get(id);
        SetUiSpriteName(Icon,data.AtlasUrl, data.IconUrl);
    }

    private void OnClickIconElement(GameObject btn)
    {
        int targetID;
        // If the name does not parse, TryParse leaves targetID at 0 and that value is still
        // reported.
        int.TryParse(btn.name, out targetID);
        _IconID = targetID;
        if (IconCallbackMsg != null)
        {
            IconCallbackMsg(_IconID);
        }
        Debug.Log("Choose Icon Id =  " + targetID);
        ViewManager.Ins.DestroyThenShowParent(typeof (UISelectIconPanel));
    }

    #endregion
}
