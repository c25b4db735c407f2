/*
 * Drives the main marriage screen. onShow calls ShowData, which copies MarriageMgr.State into
 * mMarriageState; each Set* method and click handler then branches on that cached copy rather than
 * on the manager. The screen shows the player's own head info and, when married, the spouse's,
 * found in FriendMgr by MarriageID. ShowData is public so UIMarriageConfirm can redraw the screen
 * after a proposal notification. Avatar change events redraw only the player's own head. The three
 * test buttons build server messages locally and pass them to MarriageMgr's handlers.
 */
using System;
using UnityEngine;
using Assets.Scripts.UI;
using ProtoBuf.Meta;
using ProtoBuf;
using Assets.Scripts.Avatar;
using Assets.Scripts.Role;
using Assets.Scripts.Public;
using System.Linq;
using Assets.Scripts.Friend;
using cfg;
using GameServer.Proto.Protocol.Friends;
using GameServer.Proto.Protocol;
using GameServer.Proto.Public;
using Assets.Scripts.MarriageMgr;
using Assets.Scripts.MsgAlert;

public class UIMarriageHall : View
{
    GameObject mGoMarriageButton;

    GameObject mGoSelfInfo;

    GameObject mGoOtherInfo;

    UILabel mLabelDiamondRingNum;

    UILabel mLabelLovePoint;

    GameObject mGoPresentBtn;

    GameObject mGoDivorceBtn;

    GameObject mGoPropertyAddBtn;

    GameObject mGoPresentText;

    /// <summary>
    /// Copy of MarriageMgr.State made by UpdateData; it stays out of date until ShowData runs
    /// again. Handlers test only Single, ProposalQuest and MarriageNormal by name.
    /// </summary>
    EnumMarriageState mMarriageState;
    protected override void Awake()
    {
        base.Awake();
        ViewManager.GetInstance().addView(this);
        AddComponentIfNotExist<UITitlePanel>(gameObject);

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
        // Widgets are looked up once by fixed hierarchy paths. Transform.Find returns null for a
        // missing node, so a renamed node makes Awake throw when .gameObject or GetComponent is
        // called on the result.
        mGoMarriageButton = transform.Find("Mid/btn_QiuHun").gameObject;

        mGoOtherInfo = transform.Find("Mid/YHeroIcon").gameObject;

        mGoSelfInfo = transform.Find("Mid/MHeroIcon").gameObject;

        mLabelDiamondRingNum = transform.Find("Up/ZuanShi/txt_ZuanJieShuLiang").GetComponent<UILabel>();

        mLabelLovePoint = transform.Find("Low/EnAiDian/txt_EnAiDianShuLiang").GetComponent<UILabel>();

        mGoPresentBtn = transform.Find("Mid/ZengSong/btn_ZengSong").gameObject;

        mGoDivorceBtn = transform.Find("Low/btn_Divorce").gameObject;

        mGoPropertyAddBtn = transform.Find("Mid/btn_ShuXingJiaCheng").gameObject;

        mGoPresentText = transform.Find("Mid/ZengSong/txt_MeiRiSongHua").gameObject;

        UIEventListener.Get(transform.Find("Mid/btn_QiuHun").gameObject).onClick = OnClickMarriageButton;

        UIEventListener.Get(transform.Find("Mid/ZengSong/btn_ZengSong").gameObject).onClick = OnClickPresent;

        UIEventListener.Get(transform.Find("Mid/btn_ShuXingJiaCheng").gameObject).onClick = OnClickPropAdd;

        UIEventListener.Get(transform.Find("Low/btn_FuQiHeZuo").gameObject).onClick = OnClickMateCooperate;

        UIEventListener.Get(transform.Find("Low/btn_FuQiTiaoZhan").gameObject).onClick = OnClickMateChallenge;

        UIEventListener.Get(transform.Find("Low/btn_Divorce").gameObject).onClick = OnClickDivorce;

        UIEventListener.Get(transform.Find("Up/btn_Prompt").gameObject).onClick = OnClickIntroduce;

        UIEventListener.Get(transform.Find("UITitlePanel/QB/Up/btn_Return").gameObject).onClick = OnClickClose;

        UIEventListener.Get(transform.Find("btn_Test1").gameObject).onClick = OnClickTest1;

        UIEventListener.Get(transform.Find("btn_Test2").gameObject).onClick = OnClickTest2;

        UIEventListener.Get(transform.Find("btn_Test3").gameObject).onClick = OnClickTest3;
    }

    void OnClickTest1(GameObject go)
    {
       // These test handlers build a protocol message in code with fixed ids and feed it to the
       // matching MarriageMgr receive handler. This drives the client-side reaction without a
       // server.
       SMarriageProposalAgree agree = new SMarriageProposalAgree();
       agree.bSuccess = true;
       // Stored as DateTime ticks, the same unit OnClickMarriageButton reads back through new
       // DateTime(ticks).
       agree.CurStateTime = DateTime.Now.Ticks;
       agree.LovePointSour = 1;
       agree.LovePointTarget = 1;
       agree.SourID = 1380104;
       agree.TargetID = 1380121;
       Singleton<MarriageMgr>.Instance.OnSMarriageProposalAgree(agree);
    }

    void OnClickTest2(GameObject go)
    {
        SMarriageProposalReject reject = new SMarriageProposalReject();
        reject.bSuccess = true;
        reject.SourID = 1380104;
        reject.TargetID = 1380121;
        Singleton<MarriageMgr>.Instance.OnSMarriageProposalReject(reject);
    }

    void OnClickTest3(GameObject go)
    {
        SMarriageProposal proposal = new SMarriageProposal();
        proposal.bSuccess = true;
        proposal.SourID = 1380104;
        proposal.TargetID = 1380121;
        Singleton<MarriageMgr>.Instance.OnSMarriageProposal(proposal);
    }

	void OnClickClose(GameObject go)
	{
        // Closing swaps this screen for UIFriendBuilding rather than only destroying it.
        ViewManager.Ins.Destroy<UIMarriageHall>();
        ViewManager.Ins.ShowView<UIFriendBuilding>(100);
	}

    void AddDelegate()
    {
        Singleton<AvatarMgr>.Instance.SChangeAvatarEvent += OnChangeAvatar;
    }

    void RemoveDelegate()
    {
        Singleton<AvatarMgr>.Instance.SChangeAvatarEvent -= OnChangeAvatar;
    }

    void OnClickDivorce(GameObject go)
    {
        // Single and ProposalQuest get an alert. MarriageNormal opens the leave confirmation with
        // the spouse id as its parameter. Any other state does nothing.
        if(mMarriageState == EnumMarriageState.Single || mMarriageState == EnumMarriageState.ProposalQuest)
        {
            AlertBox.Show("你还未婚", 54, 54, 54, 255);
        }
        else if(mMarriageState == EnumMarriageState.MarriageNormal)
        {
            ViewManager.Ins.ShowView<UIMarriageLeaveConfirm>(LAYER_ALERT, Singleton<MarriageMgr>.Instance.MarriageID);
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
        // Every state other than MarriageNormal is refused here, including ones not otherwise
        // handled.
        if (mMarriageState != EnumMarriageState.MarriageNormal)
        {
            AlertBox.Show("你还未婚", 54, 54, 54, 255);
            return;
        }
        // Picks the last level whose MinPoint is at or below the current love points. For example,
        // with MinPoints 0, 100 and 300 and 150 love points, the entries 0 and 100 match and 100
        // is chosen. That is the highest level reached when the list is in ascending order.
        var cfg = CfgGenericity<MarriageLevel>.AllList.LastOrDefault(s => Singleton<MarriageMgr>.Instance.LovePointMarriage >= s.MinPoint);
        UIMarriagePropAdd.InParam param = new UIMarriagePropAdd.InParam();
        param.lovePoint = Singleton<MarriageMgr>.Instance.LovePointMarriage;
        param.listAddProp = cfg.lstPro;
        ViewManager.Ins.ShowModalView<UIMarriagePropAdd>(LAYER_ALERT,param);
    }

    void OnClickIntroduce(GameObject go)
    {
        ViewManager.GetInstance().ShowModalView<UIWideTip>(LAYER_ALERT, 4);
    }

    void OnClickPresent(GameObject go)
    {
       // For a married player, IsCanSentGift decides between opening the gift view and alerting
       // that a gift was already sent.
       if(mMarriageState == EnumMarriageState.Single || mMarriageState == EnumMarriageState.ProposalQuest)
       {
           AlertBox.Show("您还未有伴侣", 54, 54, 54, 255);
       }
       else if(mMarriageState == EnumMarriageState.MarriageNormal)
       {
          if(Singleton<MarriageMgr>.Instance.IsCanSentGift){
           ViewManager.Ins.ShowView<UIMarriageSendGift>(LAYER_WAITTING);
          }
          else
          {
              AlertBox.Show("已赠送礼物，无法重复发送", 54, 54, 54, 255);
          }
       }
    }

    void OnClickMarriageButton(GameObject go)
    {
        if (mMarriageState == EnumMarriageState.Single)
        {
            // CurStateTime holds ticks. If it is 10 hours before now, TotalHours is 10, which is
            // below 24, so the player is blocked. At 30 hours the check passes.
            DateTime time = new DateTime(Singleton<MarriageMgr>.Instance.CurStateTime);

            if((DateTime.Now - time).TotalHours < 24)
            {
                AlertBox.Show("离婚后24小时不可再次结婚", 54, 54, 54, 255);
                return ;
            }
            // Checked before opening UIMarriageSelectMate so that view never opens with no
            // candidates.
            if(Singleton<MarriageMgr>.Instance.GetMateList().Count == 0)
            {
                AlertBox.Show("您没有符合条件的异性未婚好友，快去加好友找对象吧！", 54, 54, 54, 255);
                return;
            }
           ViewManager.Ins.ShowView<UIMarriageSelectMate>(LAYER_WAITTING);
        }
        else if (mMarriageState == EnumMarriageState.ProposalQuest)
        {
            AlertBox.Show("已发送求婚信息，请耐心等候回复", 54, 54, 54, 255); 
        }
        else if(mMarriageState == EnumMarriageState.MarriageNormal)
        {
            AlertBox.Show("当前状态：已婚", 54, 54, 54, 255); 
        }
    }

    protected override void onShow(object param = null, Type childView = null)
    {
        ShowData();
        // Drawn first, then, for anyone not married whose QuestList has entries, UIMarriageAccept
        // opens on top.
        if(Singleton<MarriageMgr>.Instance.State != EnumMarriageState.MarriageNormal
            &&Singleton<MarriageMgr>.Instance.QuestList.Count > 0)
         ViewManager.Ins.ShowView<UIMarriageAccept>(LAYER_WAITTING);
    }

    void UpdateData()
    {
        mMarriageState = Singleton<MarriageMgr>.Instance.State;
    }

    /// <summary>
    /// UpdateData must run first because every Set* call below reads mMarriageState.
    /// </summary>
    public void ShowData()
    {
        UpdateData();
        SetMarriageState();
        SetPresentState();
        SetDivorceBtnState();
        SetPropertyAddBtnState();
        mLabelDiamondRingNum.text = Singleton<MarriageMgr>.Instance.GetDiamondRingNum().ToString();
        mLabelLovePoint.text = Singleton<MarriageMgr>.Instance.LovePointMarriage.ToString();
        SetSelfHeadInfo();
        SetOtherHeadInfo();
    }

    void SetPropertyAddBtnState()
    {
        if (mMarriageState == EnumMarriageState.Single || mMarriageState == EnumMarriageState.ProposalQuest)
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
        // Label colour and visibility are reset before branching, so a state other than the three
        // named ones leaves the button visible with white text.
        mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().color = Color.white;
        mGoPresentBtn.SetActive(true);
        if (mMarriageState == EnumMarriageState.Single||mMarriageState == EnumMarriageState.ProposalQuest)
        {
            mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().text = "赠送";
            // Each channel is 0xb7/255, about 0.718, giving a grey.
            mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().color = new Color(0xb7 / (float)255, 0xb7 / (float)255, 0xb7 / (float)255);
            mGoPresentBtn.SetActive(false);
            mGoPresentBtn.transform.GetComponent<UISprite>().spriteName = "btn_SummonAn";
            mGoPresentText.SetActive(false);
        }
        else if (mMarriageState == EnumMarriageState.MarriageNormal)
        {
            mGoPresentBtn.transform.Find("txt_ZengSong").GetComponent<UILabel>().color = Color.white;
            mGoPresentBtn.transform.GetComponent<UISprite>().spriteName = "btn_Summon";
            mGoPresentBtn.SetActive(true);
            // IsCanSentGift selects the label only; the button itself stays active either way.
            if(Singleton<MarriageMgr>.Instance.IsCanSentGift)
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
        // Defaults are restored first and then overridden only for Single and ProposalQuest, so
        // every other state shows the button.
        mGoDivorceBtn.transform.Find("txt_SiLiao").GetComponent<UILabel>().color = Color.white;
        mGoDivorceBtn.SetActive(true);
        mGoDivorceBtn.transform.GetComponent<UISprite>().spriteName = "btn_DetialInfo";
        if (mMarriageState == EnumMarriageState.Single || mMarriageState == EnumMarriageState.ProposalQuest)
        {
            mGoDivorceBtn.transform.Find("txt_SiLiao").GetComponent<UILabel>().color = new Color(0xb7 / (float)255, 0xb7 / (float)255, 0xb7 / (float)255);
            mGoDivorceBtn.SetActive(false);
            mGoDivorceBtn.transform.GetComponent<UISprite>().spriteName = "btn_SummonAn";
        }
    }

    void SetSelfHeadInfo()
    {
        // The icon comes from the avatar config keyed by the player's current AvatarId;
        // OnChangeAvatar calls this method again when that id changes.
        AvatarCfg cfg = CfgGenericity<AvatarCfg>.Get(Singleton<AvatarMgr>.Instance.AvatarId);
        SetUISpriteName(mGoSelfInfo.transform.Find("PlayerIcon").gameObject, cfg.AtlasUrl, cfg.IconUrl);

        mGoSelfInfo.transform.Find("PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", Singleton<RoleMgr>.Instance.Level);

        mGoSelfInfo.transform.Find("PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", Singleton<RoleMgr>.Instance.VipLevel);

        mGoSelfInfo.transform.Find("txt_MyName").GetComponent<UILabel>().text = Singleton<RoleMgr>.Instance.RoleName;

        // Sex true shows the Man marker and false the Woman marker, so exactly one of the two is
        // active.
        mGoSelfInfo.transform.Find("XingBie/Man").gameObject.SetActive(Singleton<RoleMgr>.Instance.Sex);

        mGoSelfInfo.transform.Find("XingBie/Woman").gameObject.SetActive(!Singleton<RoleMgr>.Instance.Sex);
    }

    void SetOtherHeadInfo()
    {
        if (mMarriageState == EnumMarriageState.Single || mMarriageState == EnumMarriageState.ProposalQuest)
        {
            // Unmarried states show a fixed placeholder icon and hide the spouse's title, name,
            // sex and star frame.
            SetUISpriteName(mGoOtherInfo.transform.Find("PlayerIcon").gameObject, "UIWeddingHall_Atlas", "PlayerIcon");

            mGoOtherInfo.transform.Find("PlayerIconTitle").gameObject.SetActive(false);

            mGoOtherInfo.transform.Find("txt_YourName").gameObject.SetActive(false);

            mGoOtherInfo.transform.Find("XingBie").gameObject.SetActive(false);

            mGoOtherInfo.transform.Find("StarKuang").gameObject.SetActive(false);

        }
        else if (mMarriageState == EnumMarriageState.MarriageNormal)
        {
            // The detail nodes are activated before the spouse lookup, so they are active even
            // when the lookup below fails.
            mGoOtherInfo.transform.Find("PlayerIconTitle").gameObject.SetActive(true);

            mGoOtherInfo.transform.Find("txt_YourName").gameObject.SetActive(true);

            mGoOtherInfo.transform.Find("XingBie").gameObject.SetActive(true);

            mGoOtherInfo.transform.Find("StarKuang").gameObject.SetActive(true);

            // The spouse must be in the friend list under MarriageID. If not, an error is logged
            // and the icon and labels are left unchanged.
            SFriend target = Singleton<FriendMgr>.Instance.AllFriends.FirstOrDefault(s => s.Id == Singleton<MarriageMgr>.Instance.MarriageID);

            if (target == null)
            {
                Debug.LogError("wrong friend id");
                return;
            }

            AvatarCfg cfg = CfgGenericity<AvatarCfg>.Get(target.Avatar);

            SetUISpriteName(mGoOtherInfo.transform.Find("PlayerIcon").gameObject, cfg.AtlasUrl, cfg.IconUrl);

            mGoOtherInfo.transform.Find("PlayerIconTitle/txt_DengJi").GetComponent<UILabel>().text = string.Format("{0}", target.Level);

            mGoOtherInfo.transform.Find("PlayerIconTitle/txt_VIP").GetComponent<UILabel>().text = string.Format("{0}", target.VipLv);

            mGoOtherInfo.transform.Find("txt_YourName").GetComponent<UILabel>().text = target.Name;

            mGoOtherInfo.transform.Find("XingBie/Man").gameObject.SetActive(target.Sex);

            mGoOtherInfo.transform.Find("XingBie/Woman").gameObject.SetActive(!target.Sex);
        }
    }

    void SetMarriageState()
    {
        // All three labels are hidden first, then the one matching the state is shown; any other
        // state leaves all three hidden.
        mGoMarriageButton.transform.Find("txt_QiuHun").gameObject.SetActive(false);

        mGoMarriageButton.transform.Find("txt_QiuHunZhong").gameObject.SetActive(false);

        mGoMarriageButton.transform.Find("txt_JieHun").gameObject.SetActive(false);

        if (mMarriageState == EnumMarriageState.Single)
        {
            mGoMarriageButton.transform.Find("txt_QiuHun").gameObject.SetActive(true);
        }
        else if (mMarriageState == EnumMarriageState.ProposalQuest)
        {
            mGoMarriageButton.transform.Find("txt_QiuHunZhong").gameObject.SetActive(true);
        }
        else if(mMarriageState == EnumMarriageState.MarriageNormal)
        {
            mGoMarriageButton.transform.Find("txt_JieHun").gameObject.SetActive(true);
        } 
    }

    /// <summary>
    /// Only the player's own head depends on AvatarMgr, so only that part is redrawn; the
    /// subscription is removed in onDestroy.
    /// </summary>
    void OnChangeAvatar(SChangeAvatar mgr)
    {
        SetSelfHeadInfo();
    }
}
