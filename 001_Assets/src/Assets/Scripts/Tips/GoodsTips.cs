/*
 * Shows a goods tooltip built the same way as the equipment tip. Awake registers with ViewManager
 * and caches children, and onShow stores a GoodsTipsInfo. Start places the tip beside
 * GoodsTipsInfo.ClickedTrans and then copies icon, name, description and type text straight from
 * GoodsTipsInfo.GoodsCfg, with no lookup by id. Start dereferences the stored info, so onShow must
 * have received a non-null parameter first. Update closes the tip on a left click that misses the
 * collider named EquipPieceBK.
 */
using System;
using Assets.Scripts.Tips;
using Assets.Scripts.UI;
using UnityEngine;

#region 类入口

public class GoodsTips : Assets.Scripts.UI.View
{
    #region 数据对象

    /// <summary>
    /// The tip's own root, plus four children found by name in FindObjs; the type label is the
    /// child called txt_ZhuangBei.
    /// </summary>
    private GameObject _mRoot;
    private GameObject _mDesc;
    private GameObject _mIcon;
    private GameObject _mName;
    private GameObject _mTypeText;     // 类型
    #endregion

    #region clickArea

    private Camera _mMainCam2D;              // 2dCamera用于射击检测是否点击了UI

    #endregion

    #region 成员

    /// <summary>
    /// Null until onShow receives a parameter; Start and every Show helper dereference it without
    /// checks.
    /// </summary>
    private GoodsTipsInfo _mGoodsTipsInfo;

    #endregion

    #region 系统函数

    //========================================================================================================
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
    }
    //========================================================================================================
    protected override void onShow(object param = null,Type childView = null)
    {
        if (param != null)
        {
            // Explicit cast: a parameter that is not a GoodsTipsInfo throws InvalidCastException
            // here.
            _mGoodsTipsInfo = (GoodsTipsInfo)param;
        }
        else
        {
            UnityEngine.Debug.LogError("Error:GoodsTips.onShow.param is null!");
        }
    }
    //========================================================================================================
    private void FindObjs()
    {
        _mMainCam2D = GameObject.Find("UI Root/Camera").GetComponent<Camera>();

        _mRoot = gameObject;
        _mIcon = _mRoot.transform.Find("Icon").gameObject;
        _mName = _mRoot.transform.Find("Name").gameObject;
        _mDesc = _mRoot.transform.Find("Desc").gameObject;
        _mTypeText = _mRoot.transform.Find("txt_ZhuangBei").gameObject;
    }

    //========================================================================================================
    private void AddDelegate()
    {
    }
    //========================================================================================================
    protected override void Start()
    {
        base.Start();

        Vector3 pos = CountClickPosToUiRoot();
        // Chooses a corner from the signs of the clicked item's summed offset. Example: (-30, 80)
        // takes the second branch and puts the tip at (209.36, -155.7) from the item, which is
        // right of and below it. A coordinate of exactly zero matches no branch and leaves the tip
        // where it is.
        if (pos.x > 0 && pos.y > 0)
        {
            // Reparenting for a moment turns localPosition into an offset from the clicked item;
            // the parent setter keeps the world position when the old parent is restored.
            Transform temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mGoodsTipsInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(-176.7f, -155.7f, -100);
            _mRoot.transform.parent = temp;
        }
        else if (pos.x < 0 && pos.y > 0)
        {
            Transform temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mGoodsTipsInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(209.36f, -155.7f, -100);
            _mRoot.transform.parent = temp;
        }
        else if (pos.x < 0 && pos.y < 0)
        {
            Transform temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mGoodsTipsInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(209.36f, 117.3f, -100);
            _mRoot.transform.parent = temp;
        }
        else if (pos.x > 0 && pos.y < 0)
        {
            Transform temp = _mRoot.transform.parent;
            _mRoot.transform.parent = _mGoodsTipsInfo.ClickedTrans;
            _mRoot.transform.localPosition = new Vector3(-176.7f, 117.3f, -100);
            _mRoot.transform.parent = temp;
        }

        ShowGoodsInfo(_mGoodsTipsInfo);
    }
    /// <summary>
    /// 计算点击转国历UIRoot的距离
    /// </summary>
    /// <returns></returns>
    private Vector3 CountClickPosToUiRoot()
    {
        // Walks up from the clicked transform, adding each localPosition, until the next parent is
        // named UI Root or no parent remains.
        Transform curTransform = _mGoodsTipsInfo.ClickedTrans;
        Vector3 distance = curTransform.localPosition;
        while (curTransform.parent != null && !curTransform.parent.name.Equals("UI Root"))
        {
            distance += curTransform.parent.localPosition;
            curTransform = curTransform.parent;
        }
        return distance;
    }
    //========================================================================================================
    protected override void onInit()
    {
    }
    //========================================================================================================
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 clickPos = Input.mousePosition;
            clickPos.z = 0;
            Ray ray = _mMainCam2D.ScreenPointToRay(clickPos);
            RaycastHit hit;
            bool isHit = Physics.Raycast(ray, out hit, 200);
            // Unlike the equipment tip, the collider that keeps this tip open is named
            // EquipPieceBK; any other hit, or a miss, destroys it.
            if (!isHit || (isHit && !hit.collider.name.Equals("EquipPieceBK")))
            {
                ViewManager.Ins.Destroy<GoodsTips>();
            }
        }
    }

    #endregion

    #region 函数

    /// <summary>
    /// 显示物品详情
    /// </summary>
    /// <param name="goodsInfo"></param>
    void ShowGoodsInfo(GoodsTipsInfo goodsInfo)
    {
        ShowIcon(goodsInfo);
        ShowName(goodsInfo);
        ShowDesc(goodsInfo);
        ShowGoodsType(goodsInfo);
    }
    /// <summary>
    /// 显示Ｉcon
    /// </summary>
    /// <param name="goodsInfo">物品信息</param>
    void ShowIcon(GoodsTipsInfo goodsInfo)
    {
        // Both the atlas and the sprite name come straight from the config.
        SetUISpriteName(_mIcon, goodsInfo.GoodsCfg.atlas, goodsInfo.GoodsCfg.Image);
    }
    /// <summary>
    /// 显示物品名
    /// </summary>
    /// <param name="goodsInfo">物品信息</param>
    void ShowName(GoodsTipsInfo goodsInfo)
    {
        SetLabelText(_mName, goodsInfo.GoodsCfg.Name);
    }
    /// <summary>
    /// 显示描述
    /// </summary>
    /// <param name="goodsInfo">物品信息</param>
    void ShowDesc(GoodsTipsInfo goodsInfo)
    {
        SetLabelText(_mDesc, goodsInfo.GoodsCfg.Desc);
    }
    /// <summary>
    /// 物品的类型
    /// </summary>
    /// <param name="goodsInfo">物品信息</param>
    void ShowGoodsType(GoodsTipsInfo goodsInfo)
    {
        SetLabelText(_mTypeText, goodsInfo.GoodsCfg.Name);
    }
    //========================================================================================================
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    //========================================================================================================
    private void RemoveDelegate()
    {
    }

    #endregion
}
#endregion
