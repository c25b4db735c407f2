/*
 * Shows a hero's detail sheet: sex and race icons plus one colored label listing combat stats. The
 * param must be a boxed long hero id. ShowData reads that hero from HeroMgr and writes every stat
 * line into txt_content. Clicking the mask child closes the view.
 */
using System;
using Assets.Scripts.UI;
using GameServer.Proto.Commom;
using UnityEngine;
using GameServer.Proto.Public;

public class UITipHeroProp : View
{
    #region define
    #endregion

    #region member
    long mHeroId;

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
        // Clicking the child named UIMask destroys the tip.
        UIEventListener.Get(transform.Find("UIMask").gameObject).onClick = (go) =>
        {
            
            ViewManager.Ins.Destroy<UITipHeroProp>();
        };
    }

    // add member delegate
    void AddDelegate()
    {


    }

    void RemoveDelegate()
    {


    }


    static UIEventListener.VoidDelegate bay;
    protected override void onDestroy()
    {
        RemoveDelegate();
    }

    void FindObjs()
    {

    }




    protected override void onShow(object param = null, Type childView = null)
    {
        // Unboxing requires a boxed long; a boxed int throws InvalidCastException.
        mHeroId = (long) param;
        ShowData();
    }

    void ShowData()
    {
        HeroInfo heroinfo = Singleton<HeroMgr>.Instance.GetHero(mHeroId);
        // An unknown id returns early and leaves the sprites and text as they were.
        if (heroinfo==null)
        {
            return;
        }
        // Gender 1 picks the male sprite, and any other value picks female. Race sprites are named
        // raceIcon_ plus ZhongZu, so ZhongZu 3 gives raceIcon_3.
        SetUISpriteName(transform.Find("ScrollView_All/XiangXiJieSao/Sex").gameObject, "CommonUIAtlas", heroinfo.Cfg.Gender == 1 ? "male" : "female");
        SetUISpriteName(transform.Find("ScrollView_All/XiangXiJieSao/Race").gameObject,"CommonUIAtlas", string.Format("raceIcon_{0}", heroinfo.Cfg.ZhongZu));

        string strContent = string.Empty;
        float tempf1 = heroinfo.GetHeroProp(ArmyPropertyType.Attack);
        // Each line uses NGUI color tags, where [rrggbb] starts a color and [-] ends it, so the
        // stat name and its value get different colors. Attack, defense and HP are rounded with
        // Mathf.Round, so 123.6 shows as 124.
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}[-]\n","攻击",Mathf.Round(heroinfo.GetHeroProp(ArmyPropertyType.Attack)));
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}[-]\n", "防御", Mathf.Round(heroinfo.GetHeroProp(ArmyPropertyType.DEF)));
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}[-]\n", "血量", Mathf.Round(heroinfo.GetHeroProp(ArmyPropertyType.HP)));
        // Speeds and range are not rounded. Move speed and range are scaled by 10, so a SPEED of
        // 0.5 shows as 5/S.
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}/S[-]\n", "攻击速度", heroinfo.GetHeroProp(ArmyPropertyType.NORMALATTACKSPEED));
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}/S[-]\n", "移动速度", heroinfo.GetHeroProp(ArmyPropertyType.SPEED)*10);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}[-]\n", "射程", heroinfo.GetHeroProp(ArmyPropertyType.ATTACKDIST) * 10);
        // Ratio stats are scaled by 100 and shown with %, so a DODGE of 0.25 shows as 25%.
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "吸血",heroinfo.GetHeroProp(ArmyPropertyType.STOLENLIFEVAL)*100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "命中",heroinfo.GetHeroProp(ArmyPropertyType.ACCURACY)*100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "闪避", heroinfo.GetHeroProp(ArmyPropertyType.DODGE) * 100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "暴击概率", heroinfo.GetHeroProp(ArmyPropertyType.CIRTICALRATE) * 100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "暴击伤害", heroinfo.GetHeroProp(ArmyPropertyType.CRITICALSTRENGTH) * 100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "伤害减免", heroinfo.GetHeroProp(ArmyPropertyType.INJURYPCT) * 100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "伤害加深", heroinfo.GetHeroProp(ArmyPropertyType.INJURYADD) * 100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "治疗增加", heroinfo.GetHeroProp(ArmyPropertyType.HEALADD) * 100);
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}%[-]\n", "治疗减少", heroinfo.GetHeroProp(ArmyPropertyType.HEALSUBTRACT) * 100);
        // Starting morale goes through Cd2Shiqi before it is displayed.
        strContent += string.Format("[367cd3]{0}:[-][c4dadf]{1}[-]\n", "初始士气", cfg.PublicFun.Cd2Shiqi(heroinfo.GetHeroProp(ArmyPropertyType.STARTMORALE)));
        transform.Find("ScrollView_All/XiangXiJieSao/txt_content").GetComponent<UILabel>().text = strContent;
    }
    #endregion

}
