/*
 * Shows a reward popup view. Awake finds the background, icon and count objects, gives the
 * background a click collider and registers with ViewManager. onInit sets layer 200 and wires a
 * background click that destroys the view. onShow takes a RewardReceivedContext, fills the icon
 * and count through fillReward only when rewardNum is nonzero, and activates the panel.
 */
using Assets.Scripts.Equipment;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using Assets.Scripts.UI;
using GameServer.Proto;
using GameServer.Proto.Commom;
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 关卡获得框
/// </summary>
public class GuanQiaHuoDeKuang : View
{
    public sealed class RewardReceivedContext
    {
        public int dropId;
        public int rewardType;    //1.元宝、2.银币、3.金币、4.钻石
        public int rewardNum;     //获得数量，若为0则表示无奖励
    }

    GameObject m_panel;
    GameObject BG;
    GameObject m_rewardSprtie;
    GameObject m_rewardNum;

    private RewardReceivedContext mRewardReceivedContext;

    private void fillReward(int rewardType, int rewardNum)
    {
        string atlas = string.Empty;
        object[] param = new object[] { };
        // The atlas name comes from the HUO_BI string entry, and each sprite name comes from a
        // per-type entry. Both are looked up with an empty argument list.
        atlas = Utils.GetString(StringsConst.HUO_BI, param);
        string sprite = string.Empty;
        int index = -1;
        switch ((RolePropertysType)rewardType)
        {
            case RolePropertysType.GAME_TYPE_YUANBAO:
                index = StringsConst.HUO_BI_YUAN_BAO;
                break;
            case RolePropertysType.GAME_TYPE_YINBI:
                index = StringsConst.HUO_BI_YIN_BI;
                break;
            case RolePropertysType.GAME_TYPE_JINBI:
                index = StringsConst.HUO_BI_JIN_BI;
                break;
            case RolePropertysType.GAME_TYPE_ZUANSHI:
                index = StringsConst.HUO_BI_ZUAN_SHI;
                break;
            case RolePropertysType.GAME_TYPE_MINGWANG:
                index = StringsConst.HUO_BI_MING_WANG;
                break;
            case RolePropertysType.GAME_TYPE_LIANGSHI:
                index = StringsConst.HUO_BI_LIANG_SHI;
                break;
            case RolePropertysType.GAME_TYPE_JUNLING:
                index = StringsConst.HUO_BI_JUN_LING;
                break;
            // Any type outside the seven listed, including a value with no matching enum member,
            // falls back to the JIN_BI sprite.
            default:
                index = StringsConst.HUO_BI_JIN_BI;
                break;
        }
        sprite = Utils.GetString(index, param);
        View.SetUISpriteName(m_rewardSprtie, atlas, sprite); //获得奖励图标

        View.SetLabelText(m_rewardNum, rewardNum.ToString()); //获得奖励数量
    }

    #region 响应UI消息
    //单击窗口背景
    private void OnClickBG(GameObject go)
    {
        ViewManager.GetInstance().Destroy<GuanQiaHuoDeKuang>();
    }
    #endregion

    #region 标准协议接口
    protected override void Awake()
    {
        base.Awake();

        m_panel = transform.gameObject;

        BG = transform.Find("BanTouMing/BanTouMing").gameObject;
        BoxCollider bc = BG.AddComponent<BoxCollider>();
        // The collider is sized to the sprite's width and height with a depth of 1, so the whole
        // background receives clicks.
        bc.size = new Vector3(BG.GetComponent<UISprite>().width, BG.GetComponent<UISprite>().height, 1f);

        m_rewardSprtie = transform.Find("ShowImageYuanBao").gameObject;
        m_rewardNum = transform.Find("txt_Number").gameObject;

        ViewManager.GetInstance().addView(this);
    }

    protected override void onDestroy() { }
    protected override void onHide(System.Type childView = null) { }

    protected override void onInit()
    {
        layer = 200;

        UIEventListener.Get(BG).onClick += OnClickBG;
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        if (param != null)
        {
            // The cast throws InvalidCastException if param is any other type. A null param leaves
            // the panel untouched.
            mRewardReceivedContext = (RewardReceivedContext)param;
            //把奖励显示在UI上
            if (mRewardReceivedContext.rewardNum != 0)
            {
                fillReward(mRewardReceivedContext.rewardType, mRewardReceivedContext.rewardNum);
            }

            m_panel.SetActive(true);
        }
    }

    #endregion



}
