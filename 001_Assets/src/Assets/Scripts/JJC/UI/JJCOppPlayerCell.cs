/*
 * Displays one opponent that can be challenged, built from an SOpponent: portrait, a quality
 * frame, a points bar, points, name, level and stars. Clicking the head runs OnClickPlayer. If the
 * challenge cost check fails, it asks the open TelvarelJiChangPanel to show its buy box. Otherwise
 * it stores a JJCBattleContext on BattleMgr and sends a CJjcOpponentIntro through JjcMgr.
 * OnClickBuyConfirm and OnJJCBuyChallengeTimesConfirm form a purchase flow: the first shows the
 * price of the next purchase in a message box, and its confirm callback checks yuanbao and sends
 * CJjcPurchaseChances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameServer.Proto.Protocol;
using GameServer.Proto.Protocol.JJC;
using Assets.Scripts;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.BattleView;
using Assets.Scripts.Resource;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;

namespace Assets.Scripts.JJC
{
public class JJCOppPlayerCell : MonoBehaviour
{
  /// <summary>
  /// Sprite name prefixes, each completed by appending the opponent's quality.
  /// </summary>
  private const string HeadFrameAtlas = "KuangAtlas";
  private const string HeadFrame = "WuJiang";
  private const string PointsFrame = "ZhanDouLiTiao";
  
  public GameObject WuJiangTouXiangKuang;
  public GameObject Head;
  public GameObject XingMingTiao;
  public GameObject Name;
  public GameObject JiFenTiao;
  public GameObject JiFen;


  private UILabel mLabelLevel;

  private GameObject mGoStar;
  
  private int cfgId;
  private long playerId;
  private int points;
  private int quality;

  //颜色框配色
  Color[] _colors;

  //图集
  private string _atlas = string.Empty;
  
  /// <summary>
  /// A missing child makes .gameObject or GetComponent throw here.
  /// </summary>
  void Awake()
  {
    _atlas = Utils.GetString(StringsConst.ATLAS_TELVAREL_JI_CHANG);

    //颜色配置
    _colors = new Color[7];
    _colors[0] = new Color(160f, 160f, 160f, 255f);
    _colors[1] = new Color(55f, 214f, 74f, 255f);
    _colors[2] = new Color(55f, 197f, 218f, 255f);
    _colors[3] = new Color(247f, 196f, 74f, 255f);
    _colors[4] = new Color(150f, 100f, 244f, 255f);
    _colors[5] = new Color(254f, 64f, 55f, 255f);
    _colors[6] = new Color(255f, 249f, 236f, 255f);

    WuJiangTouXiangKuang = transform.Find("WuJiangTouXiangKuang").gameObject;
    Head = transform.Find("Head").gameObject;
    XingMingTiao = transform.Find("XingMingTiao").gameObject;
    Name = transform.Find("txt_Name").gameObject;
    JiFenTiao = transform.Find("JiFenTiao").gameObject;
    JiFen = transform.Find("txt_JiFen").gameObject;

    mLabelLevel = transform.Find("txt_DengJi").GetComponent <UILabel >();
    mGoStar = transform.Find("StarIcon").gameObject;
  }
  
  public void FillOppPlayer(SOpponent opp)
  {
    cfgId = opp.CfgId;
    playerId = opp.Id;
    points = opp.Points;
    quality = opp.Quality;
    
    cfg.CardCfg cfgCard = cfg.CardsCfg.Get (cfgId);
    cfg.HeroModelCfg model = cfg.CfgGenericity<cfg.HeroModelCfg>.Get (cfgCard.ModelId);
    View.SetUISpriteName (Head, model.headAtlas, model.headSprite);
    View.SetUISpriteName (WuJiangTouXiangKuang, HeadFrameAtlas, HeadFrame + quality.ToString ());
    // The points bar comes from the atlas read in Awake, e.g. quality 2 gives "ZhanDouLiTiao2".
    View.SetUISpriteName (JiFenTiao, _atlas, PointsFrame + quality.ToString ());

    View.SetLabelText(JiFen, points.ToString());
    View.SetLabelText(Name, opp.NickName);
    mLabelLevel.text = opp.Lv.ToString();

    // Unlike JJCOppPlayer, the star count here comes from the card's StarLevel.
    mGoStar.GetComponent<StarSet >().SetNum (cfgCard.StarLevel);
    // Subscribes to clicks on the head; Destroy holds the matching unsubscribe.
    UIEventListener.Get(Head).onClick += OnClickPlayer;
  }
  
  void OnClickPlayer(GameObject go)
  {
    //竞技场挑战次数不足
    if(Singleton<Assets.Scripts.JJC.JjcMgr>.Instance.CheckTelvarelJiChangCost() == false){
      // The buy box is shown only when ViewManager returns the panel; otherwise the click does
      // nothing.
      if(Assets.Scripts.UI.ViewManager.GetInstance().GetView<Assets.Scripts.JJC.TelvarelJiChangPanel>() != null){
        Assets.Scripts.UI.ViewManager.GetInstance ().GetView<Assets.Scripts.JJC.TelvarelJiChangPanel>().ShowBuyChallengeTimesMessageBox();
      }
      return;
    }

    // Only PlayerId is set, so JjcBattleType keeps its default and the intro is sent without a
    // LogId.
    JJCBattleContext battleContext = new JJCBattleContext()
    {
      PlayerId = playerId
    };
    
    Singleton<BattleMgr>.Instance.Context.UserData = battleContext;
    Singleton<BattleMgr>.Instance.Context.Type = BattleContext.BattleType.JJC;
    
    var intro = new CJjcOpponentIntro();
    intro.BattleType = battleContext.JjcBattleType;
    intro.OpponentId = playerId;
    Singleton<JjcMgr>.Instance.JjcOpponentIntro (intro);
  }

  //挑战次数不足，弹出购买挑战次数二次确认框
  void OnClickBuyConfirm()
  {
    // The limit is checked against the current count before it is incremented.
    int purchaseTimes = Singleton<RoleMgr>.Instance.JjcChancesPurchaseTimes;
    if(Singleton<RoleMgr>.Instance.UptoMaxJjcBuyTimes(purchaseTimes))
    {
      AlertBox.Show(StringsConst.LIMIT_JJC_BUY_TIMES);
      return;
    }
    // The price is for the next purchase, e.g. after 2 purchases it is computed for purchase 3.
    purchaseTimes++;
    int calcNeedYuanBao = Singleton<JjcMgr>.Instance.CalcNeedYuanBao(purchaseTimes);

    string colorGreen = Utils.GetString(StringsConst.COLOUR_GREEN);
    // The localized text contains a literal backslash-n, which is turned into real newlines; each
    // line then becomes one content row in the box.
    string text = Utils.GetString(13095, colorGreen + calcNeedYuanBao.ToString() + "[-]").Replace("\\n", "\n");
    string[] descriptionArray = text.Split(new char[] { '\n' }); 
    MessageBoxContext context = new MessageBoxContext();
    context.IsHaveBiaoTi = false;
    context.IsShowWuPin = false;
    context.MessageBoxContentList = new List<MessageBoxContext.MessageBoxContent>();
    for (int i=0; i<descriptionArray.Length; i++)
    {
      MessageBoxContext.MessageBoxContent content = new MessageBoxContext.MessageBoxContent();
      content.TextStr = descriptionArray[i];
      context.MessageBoxContentList.Add(content);
    }
    // OnJJCBuyChallengeTimesConfirm runs as the confirm callback.
    MessageBox.Show(context, OnJJCBuyChallengeTimesConfirm);
  }

  void OnJJCBuyChallengeTimesConfirm()
  {
    int purchaseTimes = Singleton<RoleMgr>.Instance.JjcChancesPurchaseTimes;
    purchaseTimes++;
    // actualMaxBuyTimes holds the yuanbao cost from CalcNeedYuanBao, not a count.
    int actualMaxBuyTimes = Singleton<JjcMgr>.Instance.CalcNeedYuanBao(purchaseTimes);
    // Only a cost above the held yuanbao is rejected; an exactly equal balance goes through.
    if(actualMaxBuyTimes > Singleton<RoleMgr>.Instance.Yuanbao)
    {
      AlertBox.Show(13096);
      return;
    }
    
    CJjcPurchaseChances msg = new CJjcPurchaseChances();
    // Times carries the incremented count, e.g. 3 after two earlier purchases.
    msg.Times = purchaseTimes;
    Singleton<JjcMgr>.Instance.PurchaseChances(msg);
  }
  
  /// <summary>
  /// Removes the handler added in FillOppPlayer.
  /// </summary>
  void Destroy()
  {
    UIEventListener.Get(Head).onClick -= OnClickPlayer;
  }
}
}
