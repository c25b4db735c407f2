/*
 * Shows a tip for an equipment piece. onShow stores an EquipPieceTipsInfo holding the piece's
 * goods config and the clicked transform. Start places the panel beside that transform by click
 * quadrant and fills icon, name and description from the config. Start reads the info stored by
 * onShow, so onShow must run first. A left click that misses the collider named EquipPieceBK
 * destroys the panel through ViewManager.
 */
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Tips
{
    /// <summary>
    /// Parameter for EquipPieceTips.onShow: the piece's goods config and the transform whose
    /// position decides where the tip appears.
    /// </summary>
    public class EquipPieceTipsInfo
    {
        public cfg.GoodsCfg PieceCfg = null;
        public Transform ClickedTrans = null;
    }
}

public class EquipPieceTips : View
{
    private GameObject _mRoot;
    private GameObject _mDesc;
    private GameObject _mIcon;
    private GameObject _mName;
    private Camera _mMainCam2D;

    private Assets.Scripts.Tips.EquipPieceTipsInfo _mEquipPieceInfo;

    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        // A null param only logs, leaving any earlier info in place.
        if (param != null)
        {
            _mEquipPieceInfo = (Assets.Scripts.Tips.EquipPieceTipsInfo) param;
        }
        else
        {
            Debug.LogError("Error:EquipTips.onShow.param is null!");
        }
    }

    /// <summary>
    /// Icon, Name and Desc are looked up as direct children of this object.
    /// </summary>
    private void FindObjs()
    {
        _mMainCam2D = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
        _mRoot = gameObject;
        _mIcon = _mRoot.transform.Find("Icon").gameObject;
        _mName = _mRoot.transform.Find("Name").gameObject;
        _mDesc = _mRoot.transform.Find("Desc").gameObject;
    }
    private void AddDelegate()
    {

    }

    protected override void Start()
    {
        base.Start();
        var clickPos = CountClickPosToUiRoot();
        // Same offsets as AwardTipsPanel: a click at (-120, 60) is upper left, so the panel goes
        // to (209.36, -155.7) from the clicked item. Each branch parents to the clicked transform
        // only to set the offset, then restores the saved parent; the parent setter keeps world
        // position, so the placement stays. A click on an axis matches no branch.
        if (clickPos.x > 0 && clickPos.y > 0)
        {
            var temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mEquipPieceInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(-176.7f, -155.7f, -100);
            _mRoot.transform.parent = temp;
        }
        else if (clickPos.x < 0 && clickPos.y > 0)
        {
            var temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mEquipPieceInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(209.36f, -155.7f, -100);
            _mRoot.transform.parent = temp;
        }
        else if (clickPos.x < 0 && clickPos.y < 0)
        {
            var temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mEquipPieceInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(209.36f, 117.3f, -100);
            _mRoot.transform.parent = temp;
        }
        else if (clickPos.x > 0 && clickPos.y < 0)
        {
            var temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mEquipPieceInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(-176.7f, 117.3f, -100);
            _mRoot.transform.parent = temp;
        }
        ShowEquipPieceInfo(_mEquipPieceInfo);
    }

    private Vector3 CountClickPosToUiRoot()
    {
        // Sums local positions from the clicked transform upward, stopping below the object named
        // UI Root; ancestor scale and rotation are ignored.
        var transform = _mEquipPieceInfo.ClickedTrans;
        var pos = transform.localPosition;
        while ((transform.parent != null) && (transform.parent.name != "UI Root"))
        {
            pos += transform.parent.localPosition;
            transform = transform.parent;
        }
        return pos;
    }

    protected override void onInit()
    {
    }

    private void Update()
    {
        // A click on the collider named EquipPieceBK keeps the panel open; a miss within 200 units
        // or a hit on any other collider closes it.
        if (Input.GetMouseButtonDown(0))
        {
            var pos = Input.mousePosition;
            pos.z = 0;
            Ray ray = _mMainCam2D.ScreenPointToRay(pos);
            RaycastHit hit;
            var isHit = Physics.Raycast(ray, out hit, 200);
            if ((!isHit) || ((isHit) && !hit.collider.name.Equals("EquipPieceBK")))
                ViewManager.Ins.Destroy<EquipPieceTips>();
        }
    }

    private void ShowEquipPieceInfo(Assets.Scripts.Tips.EquipPieceTipsInfo pieceInfo)
    {
        ShowIcon(pieceInfo);
        ShowName(pieceInfo);
        ShowDesc(pieceInfo);
    }

    private void ShowIcon(Assets.Scripts.Tips.EquipPieceTipsInfo equipInfo)
    {
        // The sprite comes from the config's atlas and Image fields.
        View.SetUISpriteName(_mIcon, equipInfo.PieceCfg.atlas, equipInfo.PieceCfg.Image, false, false);
    }

    private void ShowName(Assets.Scripts.Tips.EquipPieceTipsInfo equipInfo)
    {
        View.SetLabelText(_mName, equipInfo.PieceCfg.Name);
    }

    private void ShowDesc(Assets.Scripts.Tips.EquipPieceTipsInfo equipInfo)
    {
        View.SetLabelText(_mDesc, equipInfo.PieceCfg.Desc);
    }

    protected override void onDestroy()
    {
        // Cleanup here runs from the ViewManager onDestroy override, not from Unity's OnDestroy
        // message as in AwardTipsPanel.
        RemoveDelegate();
    }
    private void RemoveDelegate()
    {

    }
}
