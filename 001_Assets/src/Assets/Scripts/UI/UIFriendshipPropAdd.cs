/*
 * Shows the stat bonuses an alliance grants. onShow receives an InParam carrying the love points
 * and the attack, defense and HP percentages, and ShowData writes them into four labels. The only
 * interaction is the close button, which destroys the panel.
 */
using Assets.Scripts;
using static Assets.Scripts.Public.Utils;
using Assets.Scripts.UI;
using UnityEngine;

public class UIFriendshipPropAdd : View
{
    /// <summary>
    /// Filled by the caller and passed as the onShow parameter. The three stat fields are shown as
    /// whole percentages, so an attack of 5 shows as 5%.
    /// </summary>
    public class InParam
    {
        public int lovePoint;
        public int attack;
        public int defense;
        public int hp;
    }
    #region private variables
    private InParam mInParam;
    #endregion
    #region unity function
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        FindObjs();
        AddDelegate();
        gameObject.AddComponent<UIMask>();
    }
    private void AddDelegate()
    {
    }
    private void RemoveDelegate()
    {
    }
    protected override void onDestroy()
    {
        RemoveDelegate();
    }
    #endregion

    #region UI event
    private void FindObjs()
    {
        UIEventListener.Get(transform.Find("QB/bnt_Close").gameObject).onClick = (GameObject go) =>
        {
            ViewManager.Ins.Destroy<UIFriendshipPropAdd>();
        };
    }
    #endregion

    #region interface
    protected override void onShow(object param = null, System.Type childView = null)
    {
        // The cast needs an InParam or null. A null parameter makes ShowData throw when it reads
        // lovePoint.
        mInParam = (InParam)param;
        ShowData();
    }
    #endregion

    private void ShowData()
    {
        transform.Find("QB/txt_lovePointTip").GetComponent<UILabel>().text = string.Format("[c4dadf]当前恩爱点数为[33cd62]{0}[-]，双方所有英雄获得如下属性加成:", mInParam.lovePoint);
        transform.Find("QB/txt_Attack").GetComponent<UILabel>().text = string.Format("[3a79ba]攻击[-][ffffff]{0}%", mInParam.attack);
        transform.Find("QB/txt_Defense").GetComponent<UILabel>().text = string.Format("[3a79ba]防御[-][ffffff]{0}%", mInParam.defense);
        transform.Find("QB/txt_HP").GetComponent<UILabel>().text = string.Format("[3a79ba]血量[-][ffffff]{0}%", mInParam.hp);
    }
}
