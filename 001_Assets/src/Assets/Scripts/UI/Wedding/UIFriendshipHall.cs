/*
 * Drives the main alliance screen, which shows the player's alliance state, ring count and love
 * points, both players' portraits, and sends each button to the matching dialog. ShowData first
 * copies the manager's state into mFriendshipState; the Set methods and the click handlers then
 * branch on that cached value, so the handlers act on the state from the last ShowData call.
 * onShow redraws the screen and opens the accept dialog when the player is not allied and requests
 * are queued. Other views, such as the confirm dialog, call ShowData to refresh it, while avatar
 * change events redraw only the player's own portrait.
 */
using System;
using System.Linq;
using UnityEngine;
using Assets.Scripts.UI;
using cfg;
using Assets.Scripts.Avatar;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.Friends;
using Assets.Scripts.Role;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.FriendShipMgr;
using Assets.Scripts.Public;
using Assets.Scripts.Friend;
using GameServer.Proto.Public;
using Assets.Scripts.MsgAlert;

public class UIFriendshipHall : Assets.Scripts.UI.View
{
    protected override void Awake()
    {
        base.Awake();
        Assets.Scripts.UI.ViewManager.GetInstance().addView(this);
        AddComponentIfNotExist<Assets.Scripts.UI.UITitlePanel>(gameObject);

        FindObjs();
        AddDelegate();

        gameObject.AddComponent<UIMask>();
    }

    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {
        // These cached objects are reused on every refresh; each path must exist under this view,
        // or Find returns null and the following member access throws.
        mGoFriendshipButton = transform.Find("Mid/btn_QiuHun").gameObject;
        mGoOtherInfo = transform.Find("Mid/YHeroIcon").gameObject;
        mGoSelfInfo = transform.Find("Mid/MHeroIcon").gameObject;

        mLabelDiamondRingNum = transform.Find("Up/ZuanShi/txt_ZuanJieShuLiang").GetComponent<UILabel>();
        mLabelLovePoint = transform.Find("Low/EnAiDian/txt_EnAiDianShuLiang").GetComponent<UILabel>();
        mGoPresentBtn = transform.Find("Mid/ZengSong/btn_ZengSong").gameObject;
        mGoDivorceBtn = transform.Find("Low/btn_Divorce").gameObject;
        mGoPropertyAddBtn = transform.Find("Mid/btn_ShuXingJiaCheng").gameObject;
        mGoPresentText = transform.Find("Mid/ZengSong/txt_MeiRiSongHua").gameObject;

        UIEventListener.Get(transform.Find("Mid/btn_QiuHun").gameObject).onClick = OnClickFriendshipButton;
        UIEventListener.Get(transform.Find("Mid/ZengSong/btn_ZengSong").gameObject).onClick = OnClickPresent;
        UIEventListener.Get(transform.Find("Mid/btn_ShuXingJiaCheng").gameObject).onClick = OnClickPropAdd;
        UIEventListener.Get(transform.Find("Low/btn_FuQiHeZuo").gameObject).onClick = OnClickMateCooperate;
        UIEventListener.Get(transform.Find("Low/btn_FuQiTiaoZhan").gameObject).onClick = OnClickMateChallenge;
        UIEventListener.Get(transform.Find("Low/btn_Divorce").gameObject).onClick = OnClickDivorce;
        UIEventListener.Get(transform.Find("Up/btn_Prompt").gameObject).onClick = OnClickIntroduce;
        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;
        // These three buttons build messages with fixed ids and pass them straight to the marriage
        // manager's agree, reject and proposal handlers, with no server round trip.
        UIEventListener.Get(transform.Find("btn_Test1").gameObject).onClick = OnClickTest1;
        UIEventListener.Get(transform.Find("btn_Test2").gameObject).onClick = OnClickTest2;
        UIEventListener.Get(transform.Find("btn_Test3").gameObject).onClick = OnClickTest3;
    }

    void OnClickTest1(GameObject go)
    {
        SMarriageProposalAgree newData = new SMarriageProposalAgree();
        newData.bSuccess = true;
        newData.CurStateTime = DateTime.Now.Ticks;
        newData.LovePointSour = 1;
        newData.LovePointTarget = 1;
        newData.SourID = 1380104;
        newData.TargetID = 1380121;

        MarriageMgr.Instance.OnSMarriageProposalAgree(newData);
    }

    void OnClickTest2(GameObject go)
    {
        SMarriageProposalReject newData = new SMarriageProposalReject();
        newData.bSuccess = true;
        newData.SourID = 1380104;
        newData.TargetID = 1380121;

        MarriageMgr.Instance.OnSMarriageProposalReject(newData);
    }

    void OnClickTest3(GameObject go)
    {
        SMarriageProposal newData = new SMarriageProposal();
        newData.bSuccess = true;
        newData.SourID = 1380104;
        newData.TargetID = 1380121;

        MarriageMgr.Instance.OnSMarriageProposal(newData);
    }

    void OnClickClose(GameObject go)
    {
        Assets.Scripts.UI.ViewManager.Ins.Destroy<UIFriendshipHall>();
    }

    void AddDelegate()
    {
        AvatarMgr.Instance.SChangeAvatarEvent += OnChangeAvatar;
    }

    void RemoveDelegate()
    {
        AvatarMgr.Instance.SChangeAvatarEvent -= OnChangeAvatar;
    }

    void OnClickDivorce(GameObject go)
    {
        // Unmarried and WaitingMarried both count as not allied; any state other than these and
        // Married falls through with no action.
        if (mFriendshipState == EnumFriendShipState.Unmarried || mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            AlertBox.Show("你还未结盟", 54, 54, 54, 255);
            return;
        }
        else if (mFriendshipState == EnumFriendShipState.Married)
        {
            // The leave dialog receives the current ally id as its parameter.
            ViewManager.Ins.ShowView<UIFriendshipLeaveConfirm>(LAYER_ALERT, FriendShipMgr.Instance.FriendShipID);
        }
    }

    void OnClickMateChallenge(GameObject go)
    {
    }

    void OnClickMateCooperate(GameObject go)
    {
    }

    void OnClickPropAdd(GameObject go)
    {
        // Only the Married state reaches the level lookup; every other state gets the alert.
        if (mFriendshipState != EnumFriendShipState.Married)
        {
            AlertBox.Show("你还结盟", 54, 54, 54, 255);
            return;
        }

        // LastOrDefault returns the last entry, in list order, whose MinPoint the points reach;
        // with MinPoint 0, 100, 300 in that order and 150 points, it returns the 100 entry.
        var lastProp = cfg.CfgGenericity<cfg.MarriageLevel>.AllList.LastOrDefault(s => FriendShipMgr.Instance.LovePointFriendShip >= s.MinPoint);

        UIMarriagePropAdd.InParam inParam = new UIMarriagePropAdd.InParam();
        inParam.lovePoint = FriendShipMgr.Instance.LovePointFriendShip;
        inParam.listAddProp = lastProp.lstPro;
        ViewManager.Ins.ShowModalView<UIMarriagePropAdd>(LAYER_ALERT, inParam);
    }

    void OnClickIntroduce(GameObject go)
    {
        ViewManager.GetInstance().ShowModalView<UIWideTip>(LAYER_ALERT, 4);
    }

    void OnClickPresent(GameObject go)
    {
        if (mFriendshipState == EnumFriendShipState.Unmarried || mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            AlertBox.Show("您还未结盟", 54, 54, 54, 255);
            return;
        }
        else if (mFriendshipState == EnumFriendShipState.Married)
        {
            // The manager's IsCanSentGift flag decides between opening the gift dialog and telling
            // the player a gift was already sent.
            if (FriendShipMgr.Instance.IsCanSentGift)
            {
                ViewManager.Ins.ShowView<UIFriendshipSendGift>(LAYER_WAITTING);
            }
            else
            {
                AlertBox.Show("已赠送礼物，无法重复发送", 54, 54, 54, 255);
            }
        }
    }

    void OnClickFriendshipButton(GameObject go)
    {
        if (mFriendshipState == EnumFriendShipState.Unmarried)
        {
            // CurStateTime is read as DateTime ticks, the unit OnClickTest1 writes with
            // DateTime.Now.Ticks. A state change 10 hours ago gives TotalHours 10, which is below
            // 24, so the request is blocked. A value of 0 maps to year 1 and passes the check.
            DateTime ts = new DateTime(FriendShipMgr.Instance.CurStateTime);
            if ((DateTime.Now - ts).TotalHours < 24)
            {
                AlertBox.Show("弃盟后24小时不可再次结盟", 54, 54, 54, 255);
                return;
            }

            // GetMateList decides which friends qualify; an empty list stops here, before the
            // selector opens.
            if(FriendShipMgr.Instance.GetMateList().Count == 0)
            {
                AlertBox.Show("您没有符合条件的未结盟好友，快去加好友找同盟吧！", 54, 54, 54, 255);
                return;
            }

            ViewManager.Ins.ShowView<UIFriendshipSelectMate>(LAYER_WAITTING);
        }
        else if (mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            AlertBox.Show("已发送结盟信息，请耐心等候回复", 54, 54, 54, 255);
        }
        else if (mFriendshipState == EnumFriendShipState.Married)
        {
            AlertBox.Show("当前状态：已结盟", 54, 54, 54, 255);
        }
    }

    protected override void onShow(object param = null, System.Type childView = null)
    {
        ShowData();

        // Queued requests are offered only while the player is not allied, and the accept dialog
        // opens after the hall has been drawn.
        if(FriendShipMgr.Instance.State != EnumFriendShipState.Married && FriendShipMgr.Instance.QuestList.Count > 0)
        {
            ViewManager.Ins.ShowView<UIFriendshipAccept>(LAYER_WAITTING);
        }
    }

    void UpdateData()
    {
        // Until ShowData first runs this, mFriendshipState keeps the enum's default value, and the
        // click handlers would branch on that.
        mFriendshipState = FriendShipMgr.Instance.State;
    }

    public void ShowData()
    {
        // UpdateData must come first because each Set call below reads the refreshed
        // mFriendshipState.
        UpdateData();

        SetMarriageState();
        SetPresentState();
        SetDivorceBtnState();
        SetPropertyAddBtnState();

        // Ring count and love points are read live from the manager on each refresh, not from
        // cached fields.
        mLabelDiamondRingNum.text = FriendShipMgr.Instance.GetDiamondRingNum().ToString();
        mLabelLovePoint.text = FriendShipMgr.Instance.LovePointFriendShip.ToString();

        SetSelfHeadInfo();
        SetOtherHeadInfo();
    }

    void SetPropertyAddBtnState()
    {
        if (mFriendshipState == EnumFriendShipState.Unmarried || mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            mGoPropertyAddBtn.SetActive(false);
        }
        else
        {
            mGoPropertyAddBtn.SetActive(true);
        }
    }

    void SetPresentState()
    {
        // The label color and button visibility are reset on each call, so the grey not-allied
        // look does not carry over once the state becomes Married.
        mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().color = Color.white;
        mGoPresentBtn.SetActive(true);

        if (mFriendshipState == EnumFriendShipState.Unmarried || mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().text = "赠送";
            // 183/255 on each channel gives the grey not-allied label, set even though the button
            // is hidden on the next line.
            mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().color = new Color(183f / 255f, 183f / 255f, 183f / 255f);
            mGoPresentBtn.SetActive(false);
            mGoPresentBtn.transform.GetComponent<UISprite>().spriteName = "btn_SummonAn";

            mGoPresentText.SetActive(false);
        }
        else if (mFriendshipState == EnumFriendShipState.Married)
        {
            mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().color = Color.white;
            mGoPresentBtn.transform.GetComponent<UISprite>().spriteName = "btn_Summon";
            mGoPresentBtn.SetActive(true);

            // The caption reflects whether today's gift can still be sent, matching the check in
            // OnClickPresent.
            if (FriendShipMgr.Instance.IsCanSentGift)
            {
                mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().text = "赠送";
            }
            else
            {
                mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().text = "已赠送";
            }

            mGoPresentText.SetActive(true);
        }
    }

    void SetDivorceBtnState()
    {
        mGoDivorceBtn.transform.Find("txt_SiLiao").GetComponent<UILabel>().color = Color.white;
        mGoDivorceBtn.SetActive(true);
        // Visible, white text and the normal sprite are restored first; only the not-allied states
        // switch back to the grey, hidden look.
        mGoDivorceBtn.transform.GetComponent<UISprite>().spriteName = "btn_DetialInfo";

        if (mFriendshipState == EnumFriendShipState.Unmarried || mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            mGoDivorceBtn.transform.Find("txt_SiLiao").GetComponent<UILabel>().color = new Color(183f / 255f, 183f / 255f, 183f / 255f);
            mGoDivorceBtn.SetActive(false);
            mGoDivorceBtn.transform.GetComponent<UISprite>().spriteName = "btn_SummonAn";
        }
    }

    void SetSelfHeadInfo()
    {
        // The own portrait comes from the avatar config for the current avatar id; OnChangeAvatar
        // also calls this method on its own.
        AvatarCfg item = CfgGenericity<AvatarCfg>.Get(AvatarMgr.Instance.AvatarId);
        SetUISpriteName(mGoSelfInfo.transform.Find("PlayerIcon").gameObject, item.AtlasUrl, item.IconUrl, false, false);
        mGoSelfInfo.transform.Find("PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", RoleMgr.Instance.Level);
        mGoSelfInfo.transform.Find("PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", RoleMgr.Instance.VipLevel);
        mGoSelfInfo.transform.Find("txt_MyName").GetComponent<UILabel>().text = RoleMgr.Instance.RoleName;
        // Sex true shows the Man marker and false shows the Woman marker, so exactly one of them
        // is active.
        mGoSelfInfo.transform.Find("XingBie/Man").gameObject.SetActive(RoleMgr.Instance.Sex);
        mGoSelfInfo.transform.Find("XingBie/Woman").gameObject.SetActive(!RoleMgr.Instance.Sex);
    }

    void SetOtherHeadInfo()
    {
        if (mFriendshipState == EnumFriendShipState.Unmarried || mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            // When not allied, a placeholder icon is shown and the partner's title, name, sex and
            // frame are hidden.
            SetUISpriteName(mGoOtherInfo.transform.Find("PlayerIcon").gameObject, "UIWeddingHall_Atlas", "PlayerIcon", false, false);
            mGoOtherInfo.transform.Find("PlayerIconTitle").gameObject.SetActive(false);
            mGoOtherInfo.transform.Find("txt_YourName").gameObject.SetActive(false);
            mGoOtherInfo.transform.Find("XingBie").gameObject.SetActive(false);
            mGoOtherInfo.transform.Find("StarKuang").gameObject.SetActive(false);
        }
        else if (mFriendshipState == EnumFriendShipState.Married)
        {
            mGoOtherInfo.transform.Find("PlayerIconTitle").gameObject.SetActive(true);
            mGoOtherInfo.transform.Find("txt_YourName").gameObject.SetActive(true);
            mGoOtherInfo.transform.Find("XingBie").gameObject.SetActive(true);
            mGoOtherInfo.transform.Find("StarKuang").gameObject.SetActive(true);

            // The ally is looked up among friends by FriendShipID. If no friend matches, an error
            // is logged and the icon and labels keep their earlier content, while the parts
            // enabled above stay visible.
            SFriend mate = FriendMgr.Instance.AllFriends.FirstOrDefault(s => s.Id == FriendShipMgr.Instance.FriendShipID);
            if(mate == null)
            {
                Debug.LogError("wrong friend id");
                return;
            }
            AvatarCfg item = CfgGenericity<AvatarCfg>.Get(mate.Avatar);
            SetUISpriteName(mGoOtherInfo.transform.Find("PlayerIcon").gameObject, item.AtlasUrl, item.IconUrl, false, false);
            mGoOtherInfo.transform.Find("PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", mate.Level);
            mGoOtherInfo.transform.Find("PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", mate.VipLv);
            mGoOtherInfo.transform.Find("txt_YourName").GetComponent<UILabel>().text = mate.Name;
            mGoOtherInfo.transform.Find("XingBie/Man").gameObject.SetActive(mate.Sex);
            mGoOtherInfo.transform.Find("XingBie/Woman").gameObject.SetActive(!mate.Sex);
        }
    }

    void SetMarriageState()
    {
        // All three captions are hidden first, then only the one matching the state is turned on;
        // a state outside these three leaves none visible.
        mGoFriendshipButton.transform.Find("txt_QiuHun").gameObject.SetActive(false);
        mGoFriendshipButton.transform.Find("txt_QiuHunZhong").gameObject.SetActive(false);
        mGoFriendshipButton.transform.Find("txt_JieHun").gameObject.SetActive(false);
        if (mFriendshipState == EnumFriendShipState.Unmarried)
        {
            mGoFriendshipButton.transform.Find("txt_QiuHun").gameObject.SetActive(true);
        }
        else if (mFriendshipState == EnumFriendShipState.WaitingMarried)
        {
            mGoFriendshipButton.transform.Find("txt_QiuHunZhong").gameObject.SetActive(true);
        }
        else if (mFriendshipState == EnumFriendShipState.Married)
        {
            mGoFriendshipButton.transform.Find("txt_JieHun").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only the player's own portrait depends on the avatar, so the rest of the screen is not
    /// redrawn here.
    /// </summary>
    void OnChangeAvatar(SChangeAvatar mgr)
    {
        SetSelfHeadInfo();
    }

    GameObject mGoFriendshipButton;
    GameObject mGoSelfInfo;
    GameObject mGoOtherInfo;

    UILabel mLabelDiamondRingNum;
    UILabel mLabelLovePoint;
    GameObject mGoPresentBtn;
    GameObject mGoDivorceBtn;
    GameObject mGoPropertyAddBtn;
    GameObject mGoPresentText;

    /// <summary>
    /// A cached copy of FriendShipMgr.State, written only by UpdateData and read by the Set methods
    /// and click handlers.
    /// </summary>
    GameServer.Proto.Public.EnumFriendShipState mFriendshipState;
}
