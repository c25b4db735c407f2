/*
 * Fills one card's UI from a CardBattleInfo. Init stores the data and calls one setter per widget;
 * each finds its child by a fixed name and writes a label, sprite or active state. Stars, passive
 * skills and the selection frame are reset first and then switched on as the data requires, so a
 * reused card keeps nothing from a previous fill. The static flag set by SetIsFenJie is shared by
 * every card. SetIsValidSelect uses it to decide whether the selection frame is shown, so it must
 * be set before Init.
 */
using GameServer.Proto.Commom;
using System.Collections.Generic;
using UnityEngine;
using cfg;
using Assets.Scripts.UI;

public class CardWidget : MonoBehaviour
{
    /// <summary>
    /// Static, so one SetIsFenJie call changes the selection frame for every card the next time it
    /// is initialised.
    /// </summary>
    private static bool _mIsFenJie = false; //是否是卡牌分解界面
    public static void SetIsFenJie(bool isFenJie)
    {
        _mIsFenJie = isFenJie;
    }

    private CardBattleInfo _mCardBattleInfo; //卡片的数据信息

    public Transform m_transFiveStars; //卡牌星级
    private GameObject _mIsSelectedObj; //表示这张卡牌是否被选中的图标

    void Awake()
    {
        // Cached here, but SetIsValidSelect looks it up again on each Init.
        _mIsSelectedObj = transform.FindChild("IsSelected").gameObject;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The setters each touch their own children, so their order does not matter. Every one of them
    /// reads CardInfo and its Cfg, which must be set.
    /// </summary>
    public void Init(CardBattleInfo tempCardBattleInfo)
    {
        _mCardBattleInfo = tempCardBattleInfo;
        SetStarLevel(_mCardBattleInfo.CardInfo.Cfg.StarLevel);
        SetHeroName(_mCardBattleInfo.CardInfo.Cfg.Name);
        SetHeroLevel(_mCardBattleInfo.CardInfo.Level);
        SetIsGotoBattle(_mCardBattleInfo.IsGotoBattle);

        // Command, force and intelligence are shown as 0. Only troop capacity and fighting power
        // come from getValue, truncated to int.
        int heroTong = 0; //0统率
        int heroWu = 0; //1 武力
        int heroZhi = 0; //2智力
        int heroBingLi = (int)_mCardBattleInfo.CardInfo.getValue(ArmyPropertyType.APT_CommanderCap); //3兵力
        int heroFightingCap = (int)_mCardBattleInfo.CardInfo.getValue(ArmyPropertyType.APT_Fight); //17战斗力

        SetTongWuZhi(heroTong, heroWu, heroZhi);
        SetHeroBingLi(heroBingLi);
        SetFightingCap(heroFightingCap);
        // Skills[0] is taken as the active skill, so Skills must not be empty; the entries after
        // it are the passives.
        SetActiveSkill(_mCardBattleInfo.CardInfo.Cfg.Skills[0]);
        SetPassiveSkills(_mCardBattleInfo.CardInfo.Cfg.Skills, _mCardBattleInfo.CardInfo.Cfg.Quality);
        SetBingZhong();

        SetQuality(_mCardBattleInfo.CardInfo.Cfg.Quality);
        SetHeroModel(_mCardBattleInfo.CardInfo.Cfg.ModelId);
        SetIsValidSelect(_mCardBattleInfo.IsValidSelect);
    }

    private void SetStarLevel(int starLevel)
    {
        // Hides every star under FiveStars, then shows the first starLevel of them, so 3 leaves
        // children 0 to 2 on. A starLevel above the child count makes GetChild throw.
        Transform fiveStarsTrans = transform.FindChild("FiveStars");
        int count = fiveStarsTrans.childCount;
        for (int i = 0; i < count; i++)
        {
            string starName = "Star" + i.ToString();
            GameObject starObj = fiveStarsTrans.GetChild(i).gameObject;
            starObj.SetActive(false);
        }

        for (int i = 0; i < starLevel; i++)
        {
            string starName = "Star" + i.ToString();
            GameObject starObj = fiveStarsTrans.GetChild(i).gameObject;
            starObj.SetActive(true);
        }
    }

    private void SetHeroLevel(int heroLevel)
    {
        Transform heroLevelTrans = transform.FindChild("HeroLevel");
        UILabel heroLevelLabel = heroLevelTrans.GetComponent<UILabel>();
        heroLevelLabel.text = heroLevel.ToString();
    }

    private void SetHeroBingLi(int bingLi)
    {
        Transform bingLiTrans = transform.FindChild("BingLiValue");
        UILabel bingLiLabel = bingLiTrans.GetComponent<UILabel>();
        bingLiLabel.text = bingLi.ToString();
    }

    private void SetHeroName(string heroName)
    {
        Transform heroNameTrans = transform.FindChild("HeroName");
        UILabel heroNameLabel = heroNameTrans.GetComponent<UILabel>();
        heroNameLabel.text = heroName;
    }

    private void SetTongWuZhi(int tong, int wu, int zhi)
    {
        Transform commanderTrans = transform.FindChild("Commander");
        Transform forceTrans = transform.FindChild("Force");
        Transform intelligenceTrans = transform.FindChild("Intelligence");

        string commanderValueStr = tong.ToString();
        commanderTrans.GetComponent<UILabel>().text = commanderValueStr;

        string forceValue = wu.ToString();
        forceTrans.GetComponent<UILabel>().text = forceValue;

        string intelligenceValue = zhi.ToString();
        intelligenceTrans.GetComponent<UILabel>().text = intelligenceValue;
    }

    private void SetFightingCap(int FightingCap)
    {
        Transform fightingCapTrans = transform.FindChild("FightingCap");
        UILabel fightingCapLabel = fightingCapTrans.GetComponent<UILabel>();
        fightingCapLabel.text = FightingCap.ToString();
    }


    private void SetActiveSkill(int activeSkillID)
    {
        // The as cast yields null for a config that is not an ActiveSkillCfg, and reading Name
        // would then throw. The label reads name/value, where the value is Cd passed through
        // PublicFun.Cd2Shiqi.
        ActiveSkillCfg skillCfg = (SkillCfgs.Get(activeSkillID)) as ActiveSkillCfg;
        string skillName = skillCfg.Name;
        int skillCDSecond = PublicFun.Cd2Shiqi(skillCfg.Cd);

        GameObject activeSkillObj = transform.FindChild("ActiveSkill").gameObject;
        UILabel activeSkillLabel = activeSkillObj.GetComponent<UILabel>();

        activeSkillLabel.text = skillName + "/" + skillCDSecond.ToString();

    }

    /// <summary>
    /// Skills[1] to Skills[3] fill the three passive slots in order. With 3 skills, slots 1 and 2
    /// show and slot 3 stays hidden; entries beyond Skills[3] are not shown. Each label is the name
    /// with the level appended, on a background named by quality, so quality 4 gives
    /// PingZhiJiNengTiao4.
    /// </summary>
    private void SetPassiveSkills(List<int> skills, int quality)
    {
        GameObject passiveSkill1Obj = transform.FindChild("PassiveSkill1").gameObject;
        GameObject passiveSkill2Obj = transform.FindChild("PassiveSkill2").gameObject;
        GameObject passiveSkill3Obj = transform.FindChild("PassiveSkill3").gameObject;

        passiveSkill1Obj.SetActive(false);
        passiveSkill2Obj.SetActive(false);
        passiveSkill3Obj.SetActive(false);

        int skillCount = skills.Count;
        if (skillCount > 1)
        {
            PassiveSkillCfg skillCfg = (SkillCfgs.Get(skills[1])) as PassiveSkillCfg;
            string skillName = skillCfg.Name + skillCfg.Level;
            UILabel skillLabel = passiveSkill1Obj.GetComponent<UILabel>();
            skillLabel.text = skillName;

            UISprite background = passiveSkill1Obj.transform.FindChild("BK").GetComponent<UISprite>();
            background.spriteName = "PingZhiJiNengTiao" + quality.ToString();

            passiveSkill1Obj.SetActive(true);
        }

        if (skillCount > 2)
        {
            PassiveSkillCfg skillCfg = (SkillCfgs.Get(skills[2])) as PassiveSkillCfg;
            string skillName = skillCfg.Name + skillCfg.Level;
            UILabel skillLabel = passiveSkill2Obj.GetComponent<UILabel>();
            skillLabel.text = skillName;

            UISprite background = passiveSkill2Obj.transform.FindChild("BK").GetComponent<UISprite>();
            background.spriteName = "PingZhiJiNengTiao" + quality.ToString();

            passiveSkill2Obj.SetActive(true);
        }

        if (skillCount > 3)
        {
            PassiveSkillCfg skillCfg = (SkillCfgs.Get(skills[3])) as PassiveSkillCfg;
            string skillName = skillCfg.Name + skillCfg.Level;
            UILabel skillLabel = passiveSkill3Obj.GetComponent<UILabel>();
            skillLabel.text = skillName;

            UISprite background = passiveSkill3Obj.transform.FindChild("BK").GetComponent<UISprite>();
            background.spriteName = "PingZhiJiNengTiao" + quality.ToString();

            passiveSkill3Obj.SetActive(true);
        }
    }

    private void SetBingZhong()
    {
        Transform bingZhongTrans = transform.FindChild("BingZhong");
        UISprite bingZhongSprite = bingZhongTrans.GetComponent<UISprite>();
        // The troop type icon is set to GongBing for every card, whatever the data.
        bingZhongSprite.spriteName = "GongBing";
    }

    private void SetIsGotoBattle(bool isGotoBattle)
    {
        GameObject isGotoBattleObj = transform.FindChild("IsGotoBattle").gameObject;

        if (isGotoBattle)
        {
            isGotoBattleObj.SetActive(true);
        }
        else
        {
            isGotoBattleObj.SetActive(false);
        }
    }

    private void SetQuality(int qualityID)
    {
        // The quality frame is the UISprite on the card root, named PingZhi plus the quality id.
        UISprite qualitySprite = transform.GetComponent<UISprite>();
        qualitySprite.spriteName = "PingZhi" + qualityID.ToString();
    }

    private void SetHeroModel(int heroModelID)
    {
        GameObject heroModelObj = transform.FindChild("Hero").gameObject;
        // The card art path comes from the model config's card field.
        string cardPath = HeroModelCfg.Get(heroModelID).card;
        View.SetImagePath(heroModelObj, cardPath, false);
    }

    private void SetIsValidSelect(bool isValidSelect)
    {
        _mIsSelectedObj = transform.FindChild("IsSelected").gameObject;
        if (_mIsFenJie) //如果是卡牌分解界面设计需要改变表示卡牌被选中框的状态
        {
            // The sprite depends on whether the card can be selected; the frame is shown either
            // way.
            if (isValidSelect)
            {
                _mIsSelectedObj.GetComponent<UISprite>().spriteName = "xuanzhongkapianfenjie";
            }
            else
            {
                _mIsSelectedObj.GetComponent<UISprite>().spriteName = "meixuanzhongkapian";
            }

            _mIsSelectedObj.SetActive(true);
        }
        else //其他情况下不会需要改变卡牌选中状态的，全部隐藏
        {
            _mIsSelectedObj.SetActive(false);
        }
    }

    public CardBattleInfo GCardBattleInfo
    {
        get
        {
            // Data from the last Init; null before the first one.
            return _mCardBattleInfo;
        }
    }
}
