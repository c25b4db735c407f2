/*
 * Shows one opponent hero from an Intro message: head sprite, a quality frame, a name colored by
 * quality, a star row and the level. Awake resolves the child objects by name. FillOppPlayer then
 * reads the card config for cfgID and the hero model config it points to.
 */
using UnityEngine;
using GameServer.Proto.Protocol.JJC;
using Assets.Scripts;
using Assets.Scripts.UI;
using Assets.Scripts.Public;
using Assets.Scripts.Resource;
using cfg;
using Assets.Scripts.Role;
using Assets.Scripts.MsgAlert;

public class JJCOppPlayer : MonoBehaviour
{
  private const string HeadFrameAtlas = "KuangAtlas";
  private const string HeadFrame = "WuJiang";
  
  public GameObject TouXiangKuang;
  public GameObject Head;
  public GameObject Name;
  public GameObject mGoStars;
  public UILabel mLabelLevel;
  
  private int cfgID;
  private int quality;

  //颜色框配色
  Color[] _colors;

  //图集
  private string _atlas = string.Empty;
  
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

    TouXiangKuang = transform.Find("TouXiangKuang").gameObject;
    Head = transform.Find("Head").gameObject;
    Name = transform.Find("txt_MingZi").gameObject;
    mGoStars = transform.Find("StarIcon").gameObject;
    mLabelLevel = transform.Find("txt_DengJi").GetComponent<UILabel >();
  }
  
  public void FillOppPlayer(Intro intro)
  {
    cfgID = intro.CfgId;
    quality = intro.Quality;
    
    CardCfg cfgCard = CardsCfg.Get(cfgID);
    // The card config's ModelId selects the hero model, which supplies the head atlas and sprite.
    HeroModelCfg model = CfgGenericity<HeroModelCfg>.Get(cfgCard.ModelId);
    View.SetUISpriteName(Head, model.headAtlas, model.headSprite);
    // The frame sprite name is the prefix plus the quality, e.g. quality 3 gives "WuJiang3" in
    // KuangAtlas.
    View.SetUISpriteName(TouXiangKuang, HeadFrameAtlas, HeadFrame + quality.ToString());

    // The color prefix from the quality is closed with "[-]" so that only the name is tinted.
    View.SetLabelText(Name, string.Format("{0}{1}[-]",Common.GetColorStringAsPinZhi(quality),cfgCard.Name));

    // The star count is fixed at 3 and does not depend on the card config.
    mGoStars.GetComponent<StarSet>().SetNum(3);
    mLabelLevel.text = intro.Level.ToString();
  }
  
}
