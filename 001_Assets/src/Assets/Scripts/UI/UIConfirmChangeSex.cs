/*
 * Asks the player to confirm a sex change and reports the answer through the caller's callback.
 * The caller passes an InParam as the show param, and onShow stores it. ShowData fills the icon,
 * the cost and the free-or-paid tip. Either button invokes onConfirm before destroying the view.
 */
using System;
using Assets.Scripts.UI;
using UnityEngine;

public class UIConfirmChangeSex : View
{
    #region define
    /// <summary>
    /// Show param: times decides free versus paid, cost is shown as text, and onConfirm receives
    /// true on confirm and false on cancel.
    /// </summary>
    public class InParam
    {
        public int times;
        public string strSexIcon;
        public int cost;
        public Action<bool> onConfirm;
    }
    #endregion

    #region member
    UISprite mSpriteSex;
    UILabel mLabelCost;
    GameObject mGoTipFree;
    GameObject mGoTipCost;

    public InParam mInParam;
    #endregion

    #region method
    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        // Find ui objects.
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }

    // add member delegate
    void AddDelegate()
    {
       

    }

    void RemoveDelegate()
    {
        

    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {

        mSpriteSex = transform.Find("Line1/sexIcon").GetComponent<UISprite>();
        mLabelCost = transform.Find("Line2/d2/tip2").GetComponent<UILabel>();
        mGoTipFree = transform.Find("Line2/d1").gameObject;
        mGoTipCost = transform.Find("Line2/d2").gameObject;

        UIEventListener.Get(transform.Find("ConfirmAndCancel/btn_Cancel").gameObject).onClick = OnClickCancel;
        UIEventListener.Get(transform.Find("ConfirmAndCancel/btn_Confirm").gameObject).onClick = OnClickOk;
    }


    /// <summary>
    /// Needs onShow to have stored an InParam with a non-null onConfirm, since the callback runs
    /// before the view is destroyed.
    /// </summary>
    void OnClickOk(GameObject go)
    {
        mInParam.onConfirm(true);
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIConfirmChangeSex>();
    }

    void OnClickCancel(GameObject go)
    {
        mInParam.onConfirm(false);
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIConfirmChangeSex>();
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        mInParam = (InParam)param;
        ShowData();
    }

    void ShowData()
    {
        // confirmdata
        mSpriteSex.spriteName = mInParam.strSexIcon;
        mLabelCost.text = mInParam.cost.ToString();
        // Times of 1 or less shows the free tip, and more shows the cost tip; times 2 with cost
        // 100 shows the cost line with "100".
        if (mInParam.times > 1)
        {
            mGoTipFree.SetActive(false);
            mGoTipCost.SetActive(true);
        }
        else
        {
            mGoTipFree.SetActive(true);
            mGoTipCost.SetActive(false);
        }
        
    }
    #endregion

}
