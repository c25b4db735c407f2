/*
 * Static helpers for the game's NGUI-based UI, hosted on a MonoBehaviour so they can call
 * Instantiate. Most methods are stateless lookups: they take a reward or goods type plus a config
 * id, read the matching table through CfgGenericity or CardsCfg, and return a name, atlas/sprite
 * pair, price, currency type or colour string. A pinZhi number picks a colour from a string table;
 * the colour is returned either as a Unity Color or as a bracketed hex tag that callers close with
 * "[-]". Other methods open popups through ViewManager, MessageBox types and instantiated prefabs.
 * They also sum formation ZhanLi and check the backpack for items that can be composed. The only
 * shared state is the SmallTips prefab cached on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Resource;
using Assets.Scripts.Public;
using Assets.Scripts.Role;
using Assets.Scripts.Equipment;
using cfg;
using GameServer.Proto.Protocol;
using System;
using GameServer.Proto.Commom;
using GameServer.Proto.Public;
using Assets.Scripts.BuZhen;
using Assets.Scripts.Tips;
using MessageBox = Assets.Scripts.MsgAlert.MessageBox;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.UI;
using Assets.Scripts.Card;
using Assets.Scripts.Backpack;

public class Common : MonoBehaviour
{
    /// <summary>
    /// Loaded from Resources on the first ShowSmallTips call and reused after that; every later
    /// call only instantiates it.
    /// </summary>
    private static GameObject _mPrefabSmallTips;
    private static Assets.Scripts.Public.Utils.VoidDelegate _confirmDelegate;
    private static Assets.Scripts.Public.Utils.VoidDelegate _cancelDelegate;

    public static bool IsHeroOrEquipTip = false;

    // Use this for initialization
    void Start()
    {

    }

    #region 字符串处理相关

    /// <summary>
    /// Returns the raw string stored under BROADCAST_SYSTEM_COLOUR, with no conversion.
    /// </summary>
    public static string GetBroadcastSysColorStr()
    {
        return Assets.Scripts.Public.Utils.GetString(StringsConst.BROADCAST_SYSTEM_COLOUR);
    }

    public static string GetBroadcastPlayerNameColorStr()
    {
        // Player names in broadcasts use the pinZhi 1 colour, so they share the tag format of
        // GetColorStringAsPinZhi.
        return GetColorStringAsPinZhi(1);
    }

    /// <summary>
    /// Colour table entries sit at consecutive string ids starting at COLOUR_INT_PIN_ZHI_1, so
    /// pinZhi 1 reads that id and pinZhi 3 reads id + 2. Each entry must hold four '#'-separated
    /// integers (r, g, b, a) in 0–255. Fewer parts or non-numeric text makes the indexing or
    /// float.Parse throw.
    /// </summary>
    public static Color GetColorAsPinZhi(int pinZhi)
    {
        
        int colorTableEntry = StringsConst.COLOUR_INT_PIN_ZHI_1;
        int num = pinZhi - 1;
        colorTableEntry = StringsConst.COLOUR_INT_PIN_ZHI_1 + num;
        string[] strList = Assets.Scripts.Public.Utils.GetString(colorTableEntry).Split('#');
        // Each channel is divided by 255 into Unity's 0–1 range, e.g. "255#128#0#255" becomes (1,
        // 0.502, 0, 1).
        float r = float.Parse(strList[0])/255.0f;
        float g = float.Parse(strList[1])/255.0f;
        float b = float.Parse(strList[2])/255.0f;
        float a = float.Parse(strList[3])/255.0f;
        return new Color(r,g,b,a);
    }

    /// <summary>
    /// Reads the same table entry as GetColorAsPinZhi, but emits a bracketed lowercase hex tag
    /// instead of a Color.
    /// </summary>
    public static string GetColorStringAsPinZhi(int pinZhi)
    {
        int colorTableEntry = StringsConst.COLOUR_INT_PIN_ZHI_1;
        int num = pinZhi - 1;
        colorTableEntry = StringsConst.COLOUR_INT_PIN_ZHI_1 + num;
        string[] strList = Assets.Scripts.Public.Utils.GetString(colorTableEntry).Split('#');
        int r = int.Parse(strList[0]);
        int g = int.Parse(strList[1]);
        int b = int.Parse(strList[2]);
        int a = int.Parse(strList[3]);

        // PadLeft keeps every channel at two digits, so 255,128,0,255 becomes "[ff8000ff]" and a
        // channel of 5 becomes "05" rather than "5".
        string R = Convert.ToString(r, 16).PadLeft(2, '0');
        string G = Convert.ToString(g, 16).PadLeft(2, '0');
        string B = Convert.ToString(b, 16).PadLeft(2, '0');
        string A = Convert.ToString(a, 16).PadLeft(2, '0');
        return "[" + R + G + B + A + "]";
    }

    /// <summary>
    /// Opens the tip view matching the reward's type at depth 400, anchored to the clicked object's
    /// transform; go must be non-null for every shown case.
    /// </summary>
    public static void ShowAwardItemTips(GameObject go, AwardItem awardItem)
    {
        EnumRewardType awardItemType = awardItem.AwardType;
        int awardNum = awardItem.AwardNum;
        int cfgId = awardItem.CfgId;

        switch (awardItemType)
        {
            // These types have no tip view; they are only logged. Types not listed at all, such as
            // kManhuaPic, fall out of the switch without any log.
            case EnumRewardType.kNull:
            case EnumRewardType.kAvatar:
            case EnumRewardType.kExp:
                GameDebug.LogError("--->Common.ShowAwardItemTips.awardItemType: " + awardItemType + ",can not be shown.");
                break;
            case EnumRewardType.kCurrency:
                // For currency the config id is cast directly to RolePropertysType, so reward
                // currency ids must match that enum's values.
                HuoBiInfo huoBiInfo = new HuoBiInfo()
                {
                    Amount = awardNum,
                    Type = (RolePropertysType)cfgId,
                    Caller = go.transform
                };
                ViewManager.Ins.ShowView<HuoBiTips>(400, huoBiInfo);
                break;
            case EnumRewardType.kHero:
                // Builds a fresh HeroInfo from the config id, so the tip shows the base card
                // rather than one the player owns.
                CardTipsInfo cardTipsInfo = new CardTipsInfo()
                {
                    ClickedTrans = go.transform,
                    CardInfo = new HeroInfo(cfgId)
                };
                ViewManager.GetInstance().ShowView<WuJiangTips>(400, cardTipsInfo);
                break;
            case EnumRewardType.kEquip:
                // Same idea as the hero case: a new Equipment built from the config id, not an
                // owned instance.
                EquipTipsInfo equipTipsInfo = new EquipTipsInfo()
                {
                    EuipInfo = new Equipment(cfgId),
                    ClickedTrans = go.transform
                };
                ViewManager.GetInstance().ShowView<EquipTips>(400, equipTipsInfo);
                break;
            case EnumRewardType.kEquipPiece:
                EquipPieceTipsInfo pieceTipsInfo = new EquipPieceTipsInfo()
                {
                    ClickedTrans = go.transform,
                    PieceCfg = CfgGenericity<GoodsCfg>.Get(cfgId)
                };
                ViewManager.GetInstance().ShowView<EquipPieceTips>(400, pieceTipsInfo);
                break;
            case EnumRewardType.kProp:
            case EnumRewardType.kHeroDNA:
                // Props and hero DNA share the goods tip; both are read from GoodsCfg by the same
                // id.
                GoodsTipsInfo goodTipsInfo = new GoodsTipsInfo()
                {
                    ClickedTrans = go.transform,
                    GoodsCfg = (GoodsCfg)CfgGenericity<GoodsCfg>.Get(cfgId)
                };
                ViewManager.GetInstance().ShowView<GoodsTips>(400, goodTipsInfo);
                break;
        }
    }


    /// <summary>
    /// Sets text and tint separately, so the whole label takes the pinZhi colour instead of using
    /// inline tags.
    /// </summary>
    public static void ShowTextAsPinZhi(UILabel label, string content, int pinZhi)
    {
        label.text = content;
        label.color = GetColorAsPinZhi(pinZhi);
    }

    public static  string ShowTextAsQualityHtmlColor(string content, int pinZhi)
    {
        // The initial value is always replaced by the pinZhi tag on the next line.
        string strColor = "000000";

        strColor = GetColorStringAsPinZhi(pinZhi);
        // Produces tag + content + "[-]", e.g. "[ff8000ff]Sword[-]", so the colour applies only to
        // content.
        return string.Format("{0}{1}[-]", strColor, content);
    }

    /// <summary>
    /// Overload that wraps str in the pinZhi tag; the result matches ShowTextAsQualityHtmlColor
    /// with the arguments swapped.
    /// </summary>
    public static string GetColorStringAsPinZhi(int pinZhi, string str)
    {
        string pinZhiColor = GetColorStringAsPinZhi(pinZhi);
        return pinZhiColor + str + "[-]";
    }
    #endregion


    #region  卡牌和装备相关

    /// <summary>
    /// Maps a property type to its fixed display label. Any type without a case, e.g.
    /// kTotalAbility, returns the initial "攻击" label.
    /// </summary>
    public static string GetArmyPropertyTypeName(ArmyPropertyType propertyType)
    {
        string result = "攻击";
        switch (propertyType)
        {
            case ArmyPropertyType.kATT:
                result = "攻击";
                break;
            case ArmyPropertyType.kDEF:
                result = "防御";
                break;
            case ArmyPropertyType.kHP:
                result = "血量";
                break;
            case ArmyPropertyType.kAttackRange:
                result = "攻击距离";
                break;
            case ArmyPropertyType.kAttackSpeed:
                result = "攻击速度";
                break;
            case ArmyPropertyType.kMoveSpeed:
                result = "移动速度";
                break;
            case ArmyPropertyType.kAvoidduck:
                result = "闪避";
                break;
            case ArmyPropertyType.kCrit:
                result = "暴击";
                break;
            case ArmyPropertyType.kAttack:
                result = "命中";
                break;
            case ArmyPropertyType.kCritDemage:
                result = "暴击伤害";
                break;
            case ArmyPropertyType.kDemageAbsord:
                result = "伤害加深";
                break;
            case ArmyPropertyType.kCure:
                result = "治疗增加";
                break;
            case ArmyPropertyType.kCurecut:
                result = "治疗减少";
                break;
            case ArmyPropertyType.kMorale:
                result = "士气值";
                break;
            case ArmyPropertyType.kAbsorbBlood:
                result = "吸血";
                break;
            // kDamageAandD returns the same label as kDemageAbsord.
            case ArmyPropertyType.kDamageAandD:
                result = "伤害加深";
                break;
        }

        return result;
    }

    /// <summary>
    /// Shows the one-line confirm box whose confirm button calls Main.Ins.OnApplicationQuit.
    /// </summary>
    public static void ShowQuitGameBox()
    {
        ShowMessageBox(StringsConst.IF_QUIT_GAME);
    }

    /// <summary>
    /// Builds a title-less, item-less message box context with one text line wrapped in the default
    /// colour tag. It then shows it through ExitMessageBox with the quit callback on confirm and no
    /// cancel callback.
    /// </summary>
    private static void ShowMessageBox(int stringId)
    {
        Assets.Scripts.MsgAlert.MessageBoxContext mBContext = new Assets.Scripts.MsgAlert.MessageBoxContext();
        mBContext.IsHaveBiaoTi = false;

        mBContext.IsShowWuPin = false;
        mBContext.MessageBoxContentList = new List<Assets.Scripts.MsgAlert.MessageBoxContext.MessageBoxContent>();

        Assets.Scripts.MsgAlert.MessageBoxContext.MessageBoxContent mBContent = new Assets.Scripts.MsgAlert.MessageBoxContext.MessageBoxContent();

        // The colour and the message text are both resolved by passing the Utils.GetString result
        // back into Utils.GetString.
        string strDefaultColor = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));

        mBContent.TextStr = strDefaultColor + Assets.Scripts.Public.Utils.GetString(Utils.GetString(stringId)) + "[-]";
        mBContext.MessageBoxContentList.Add(mBContent);

        Assets.Scripts.MsgAlert.ExitMessageBox.Show(mBContext, OnQuitApplicationConfirm, null);
        // The view is fetched after Show so the depth of 1800 and the z of -1800 are applied to
        // the box just displayed, placing it above lower-depth panels.
        ViewManager.Ins.GetView<Assets.Scripts.MsgAlert.ExitMessageBox>().
            GetComponent<UIPanel>().depth = 1800;
        Transform trans = ViewManager.Ins.GetView<Assets.Scripts.MsgAlert.ExitMessageBox>().transform;
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y,
            -1800f);
    }
    /// <summary>
    /// Instance variant of ShowMessageBox that uses ExitMessageBox.ShowConfirm. Its confirm action
    /// also quits the application, whatever text StrId supplies.
    /// </summary>
    public void ShowMessageBoxConfirm(int StrId)
    {
        Assets.Scripts.MsgAlert.MessageBoxContext mBContext = new Assets.Scripts.MsgAlert.MessageBoxContext();
        mBContext.IsHaveBiaoTi = false;

        mBContext.IsShowWuPin = false;
        mBContext.MessageBoxContentList = new List<Assets.Scripts.MsgAlert.MessageBoxContext.MessageBoxContent>();

        Assets.Scripts.MsgAlert.MessageBoxContext.MessageBoxContent mBContent = new Assets.Scripts.MsgAlert.MessageBoxContext.MessageBoxContent();

        string strDefaultColor = Utils.GetString(Utils.GetString(StringsConst.COLOUR_DEFALT));

        mBContent.TextStr = strDefaultColor + Assets.Scripts.Public.Utils.GetString(Utils.GetString(StrId)) + "[-]";
        mBContext.MessageBoxContentList.Add(mBContent);
        Assets.Scripts.MsgAlert.ExitMessageBox.ShowConfirm(mBContext, OnQuitApplicationConfirm);
        ViewManager.Ins.GetView<Assets.Scripts.MsgAlert.ExitMessageBox>().
            GetComponent<UIPanel>().depth = 1800;
        Transform trans = ViewManager.Ins.GetView<Assets.Scripts.MsgAlert.ExitMessageBox>().transform;
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y,
            -1800f);
    }

    /// <summary>
    /// Shared confirm callback for both exit boxes.
    /// </summary>
    private static void OnQuitApplicationConfirm()
    {
        Main.Ins.OnApplicationQuit();
    }
    /// <summary>
    /// Recomputes total ZhanLi from the current formation and pushes it to RoleEvent.ZhanLiChanged
    /// listeners; nothing is stored here.
    /// </summary>
    public static void UpdateTroopZhanLi()
    {
        List<Troop> troops = FormationMgr.Instance.GetFormation().Troops;
        int zhanLi = 0;
        foreach (Troop st in troops)
        {
            // A troop whose hero is missing from HeroMgr is logged and adds nothing, so the event
            // still fires with a partial total.
            HeroInfo preHero = HeroMgr.Instance.GetHero(st.HeroId);
            if (preHero == null)
            {
                GameDebug.LogError("Error:HeroMgr.Instance.GetHero is null, heroId: " + st.HeroId);
            }
            else
            {
                // Each hero's total ability is truncated to int before it is added, e.g. 1234.7
                // and 1000.9 sum to 2234, not 2235.
                zhanLi += (int) preHero.getValue(ArmyPropertyType.kTotalAbility);
            }
        }

        // The event is raised only when a handler is attached; with no listeners the computed
        // total is discarded.
        if(RoleEvent.ZhanLiChanged != null)
            RoleEvent.ZhanLiChanged(zhanLi);
    }

    #endregion

  
    /// <summary>
    /// Shows the ZhanLi title sprite, level sprite and progress bar. The value is the local role's
    /// unless isOther is set, in which case otherZhanLi is used. Each target object is optional and
    /// skipped when null. Both atlas arguments are not read here.
    /// </summary>
    public static void ShowZhanLiLevel(GameObject titleObj, string titleAtlas, GameObject levelObj, string levelAtlas, bool isOther = false, int otherZhanLi = 0, GameObject progressBar = null)
    {
        int tempZhanLi = isOther ? otherZhanLi : RoleMgr.Instance.GetZhanli();
        int level = 0;
        int leve = 0;
        float pro = 0.0f;
        // GetLevelFromZhanLi fills three outputs by ref: leve drives the level sprite, level
        // drives the title sprite and pro drives the progress bar.
        RoleMgr.Instance.GetLevelFromZhanLi(tempZhanLi, ref leve, ref level, ref pro);

        if (titleObj != null)
        {
            string spr = RoleMgr.Instance.GetTileSprText(level);
            UISprite sp = titleObj.GetComponent<UISprite>();
            sp.spriteName = spr;
            // Invalidate(true) follows the sprite name change so the widget rebuilds with the new
            // sprite.
            sp.Invalidate(true);
        }
        if (levelObj != null)
        {
            string lev = RoleMgr.Instance.GetTileLevelSprText(leve);
            UISprite sp = levelObj.GetComponent<UISprite>();
            sp.spriteName = lev;
            sp.Invalidate(true);
        }
        if (progressBar != null)
        {
            View.SetProgressBar(progressBar, pro);
        }

    }

    /// <summary>
    /// Each call creates a separate SmallTips instance; earlier ones are left to their own
    /// SmallTips component.
    /// </summary>
    public static void ShowSmallTips(string text)
    {
        if (_mPrefabSmallTips == null)
        {
            _mPrefabSmallTips = Resources.Load("UI/SmallTips") as GameObject;
        }

        GameObject SmallTipsPanel = Instantiate(_mPrefabSmallTips) as GameObject;
        if (SmallTipsPanel != null)
        {
            // Requires an active object at "UI Root/Camera"; GameObject.Find returns only active
            // objects, and the next .transform needs a non-null result.
            Transform tran = GameObject.Find("UI Root/Camera").transform;
            // Assigning parent keeps the world transform, so local position, rotation and scale
            // are reset right after to sit the panel at the camera origin at unit scale.
            SmallTipsPanel.transform.parent = tran;
            SmallTipsPanel.transform.localPosition = Vector3.zero;
            SmallTipsPanel.transform.localEulerAngles = Vector3.zero;
            SmallTipsPanel.transform.localScale = Vector3.one;
            // Depth 550 places the tip under the 1800-depth exit box but over the 400-depth item
            // tips.
            SmallTipsPanel.GetComponent<UIPanel>().depth = 550;

            SmallTipsPanel.GetComponent<SmallTips>().Show(text);
        }
    }

    /// <summary>
    /// Instantiates one ContinuousTips per string, then shows them staggered by half a second.
    /// Unlike ShowSmallTips, the prefab is loaded on every call and the instances are not parented
    /// here.
    /// </summary>
    public static void ShowMany(IEnumerable<string> tipsList)
    {
        var prefab = Resources.Load("UI/ContinuousTips") as GameObject;

        List<ContinuousTips> tipsObjs = new List<ContinuousTips>();
        // An empty sequence creates nothing. A failed Instantiate skips that string, so later tips
        // move up one slot in the delay order.
        foreach (string tips in tipsList)
        {
            GameObject smallCem = Instantiate(prefab) as GameObject;
            if (smallCem == null)
            {
                continue;
            }
            ContinuousTips cont = smallCem.GetComponent<ContinuousTips>();
            cont.SetLabel(tips);
            tipsObjs.Add(cont);
        }

        // All instances are created and labelled before any Show runs; the delay is 0.5 × index,
        // e.g. three tips start at 0, 0.5 and 1.0 seconds.
        for (int i = 0; i < tipsObjs.Count; i++)
        {
            tipsObjs[i].Show(0.5f*i);
        }
    }

    #region 好友系统相关

    /// <summary>
    /// Flags are checked in priority order: IsAgreeAll, then IsRefused, then IsAdded, then the
    /// default request message. Only the first true flag picks the text. In every case except
    /// IsAgreeAll the friend name is tinted [ff0000] and the surrounding text [ffffff].
    /// </summary>
    public static string GetFriendAddInfoStr(FriendAddInfo addInfo)
    {
        if (addInfo.IsAgreeAll)
        {
            // The agree-all case returns the config text as it is, with no colour tags and no
            // name.
            string str = CfgGenericity<Strings>.Get(11700).content;
            return str;
        }
        else
        {
            if (addInfo.IsRefused)
            {
                string str = "[ff0000]" + addInfo.FriendName + "[-][ffffff]"
                             + CfgGenericity<Strings>.Get(11701).content + "[-]";

                return str;
            }
            else if (addInfo.IsAdded)
            {

                string str = "[ff0000]" + addInfo.FriendName + "[-][ffffff]"
                             + CfgGenericity<Strings>.Get(11702).content + "[-]";
                return str;
            }
            else
            {
                // Default case: the name sits between two white text fragments, strings 11703 and
                // 11704.
                string str = "[ffffff]" + CfgGenericity<Strings>.Get(11703).content + "[-]" +
                             "[ff0000]" + addInfo.FriendName + "[-][ffffff]"
                             + CfgGenericity<Strings>.Get(11704).content + "[-]";
                return str;
            }
        }
    }

    #endregion


    #region 预设加载

    /// <summary>
    /// prefabName is used as the full Resources path, e.g. "UI/SmallTips". A missing asset, or one
    /// that is not a GameObject, logs and returns null.
    /// </summary>
    public static GameObject GetPrefab(string prefabName)
    {
        string path = prefabName;
        GameObject resObj = Resources.Load(path) as GameObject;
        if (resObj == null)
        {
            Debug.LogError("错误:从Resources/UI文件夹中找不到预设" + prefabName);
            return null;
        }
        return resObj;
    }

    /// <summary>
    /// Returns an unparented clone of the prefab, or null with a log entry if loading or cloning
    /// fails; callers must parent and position it themselves.
    /// </summary>
    public static GameObject GetObjFromPrefab(string prefabName)
    {
        GameObject prefab = GetPrefab(prefabName);
        GameObject obj = null;

        if (prefab == null)
        {
            GameDebug.LogError("错误:从Resources子文件夹资源中找不到预设" + prefabName);
            return null;
        }

        obj = Instantiate(prefab) as GameObject;
        if (obj == null)
        {
            GameDebug.LogError("错误:从Resources子文件夹资源中克隆预设" + prefabName + "失败");
            return null;
        }
        return obj;
    }
    #endregion

    #region 新手引导

    /// <summary>
    /// Shows string 11908 tinted [ff3a00] through ShowSmallTips, so it gets a new tip instance each
    /// call.
    /// </summary>
    public static void ShowGuideBkTips()
    {
        string strGuideBkTips = "[ff3a00]" + Assets.Scripts.Public.Utils.GetString(11908) + "[-]";
        Common.ShowSmallTips(strGuideBkTips);
    }

    #endregion



    #region 物品图像获取

    /// <summary>
    /// 获取物品的图集和图标（废弃，不要使用,以下相同）
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <param name="atlasName"></param>
    /// <param name="spriteName"></param>
public static void GetAwardItemFrameAtlasAndSprite(AwardItem itemInfo,ref string atlasName,ref string spriteName)
    {
        // Every branch that writes uses "KuangAtlas" and builds the sprite as "ZhuangBei" +
        // quality, e.g. quality 3 gives "ZhuangBei3". kNull leaves both ref values untouched.
        // Currency, avatar and other types fall to the default "ZhuangBei1".
        switch (itemInfo.AwardType)
        {
            case EnumRewardType.kNull:
                break;
            case EnumRewardType.kHero:
                atlasName = "KuangAtlas";
                // No null check here: the hero, equipment and goods branches need the config id to
                // exist in its table.
                int heroQuality = CardsCfg.Get(itemInfo.CfgId).Quality;
                spriteName = "ZhuangBei"+heroQuality;
                break;
            case EnumRewardType.kEquip:
                atlasName = "KuangAtlas";
                EquipmentCfg equipmentCfg = CfgGenericity<EquipmentCfg>.Get(itemInfo.CfgId);
                int avatar = equipmentCfg.Quality;
                spriteName = "ZhuangBei" + avatar;
                break;
            case EnumRewardType.kEquipPiece:
            case EnumRewardType.kProp:
            case EnumRewardType.kHeroDNA:
                GoodsCfg goodsCfg = CfgGenericity<GoodsCfg>.Get(itemInfo.CfgId);
                atlasName = "KuangAtlas";
                int propQuality = goodsCfg.Quality;
                spriteName = "ZhuangBei" + propQuality;
                break;
            default:
                atlasName = "KuangAtlas";
                spriteName = "ZhuangBei1";
                break;
        }
    }

    /// <summary>
    ///  获取物品的大头像图集和图标（废弃，不要使用,以下相同）
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <param name="atlasName"></param>
    /// <param name="spriteName"></param>
    public static void GetAwardItemAtlasAndSprite(AwardItem itemInfo,ref string atlasName,ref string spriteName)
    {
        // Each case writes the ref outputs only when its config row is found. On a miss the
        // caller's original values are kept, and only a log line marks the failure.
        switch (itemInfo.AwardType)
        {
            case EnumRewardType.kEquip:
                EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(itemInfo.CfgId);
                if (equipCfg != null)
                {
                    atlasName = equipCfg.Icon;
                    spriteName = equipCfg.IconName;
                    // The empty-name check only logs; the empty strings are still returned to the
                    // caller.
                    if (atlasName.Equals(string.Empty) || spriteName.Equals(string.Empty))
                    {
                        Debug.LogError("错误:该种装备的图集名或图标名为空");
                    }
                }
                else
                {
                    Debug.LogError("错误:没有该种装备的图标 ,ItemType: " + itemInfo.AwardType + ",ItemCfgId: " + itemInfo.CfgId);
                }

                break;
            case EnumRewardType.kCurrency:
                MoneyIconCfg moneyCfg = CfgGenericity<MoneyIconCfg>.Get(itemInfo.CfgId);
                if (moneyCfg != null)
                {
                    // The currency row is fetched again for each field, so both values come from
                    // the same id as moneyCfg.
                    atlasName = CfgGenericity<MoneyIconCfg>.Get(itemInfo.CfgId).MoneyAtlasName;
                    spriteName = CfgGenericity<MoneyIconCfg>.Get(itemInfo.CfgId).MoneySpriteName;
                    if (atlasName.Equals(string.Empty) || spriteName.Equals(string.Empty))
                    {
                        Debug.LogError("错误:该种货币的图集名或图标名为空");
                    }
                }
                else
                {
                    Debug.LogError("错误:没有该种货币类型的图标 ,ItemType: " + itemInfo.AwardType + ",ItemCfgId: " + itemInfo.CfgId);
                }


                break;
            case EnumRewardType.kHero:
                CardCfg heroCfg = CardsCfg.Get(itemInfo.CfgId);
                if (heroCfg != null)
                {
                    // Heroes reach their icon through two tables: the card row gives ModelId, and
                    // HeroModelCfg gives the head atlas and sprite.
                    HeroModelCfg heroModelCfg = CfgGenericity<HeroModelCfg>.Get(heroCfg.ModelId);
                    if (heroModelCfg != null)
                    {
                        atlasName = heroModelCfg.headAtlas;
                        spriteName = heroModelCfg.headSprite;
                        if (atlasName.Equals(string.Empty) || spriteName.Equals(string.Empty))
                        {
                            Debug.LogError("错误:该种卡牌的图集名或图标名为空");
                        }
                    }
                    else
                    {
                        Debug.LogError("错误:找不到该卡牌模型的配置内容! ,ItemType: " + itemInfo.AwardType + ",ItemCfgId: " + itemInfo.CfgId);
                    }
                }
                else
                {
                    Debug.LogError("错误:没有这种卡牌!");
                }


                break;
            case EnumRewardType.kAvatar:
                AvatarCfg avatarCfg = CfgGenericity<AvatarCfg>.Get(itemInfo.CfgId);
                if (avatarCfg != null)
                {
                    atlasName = avatarCfg.AtlasUrl;
                    spriteName = avatarCfg.IconUrl;
                    if (atlasName.Equals(string.Empty) || spriteName.Equals(string.Empty))
                    {
                        Debug.LogError("错误:该种人物头像的图集名或图标名为空");
                    }
                }
                else
                {
                    Debug.LogError("错误:没有该种人物头像! ,ItemType: " + itemInfo.AwardType + ",ItemCfgId: " + itemInfo.CfgId);
                }


                break;
            case EnumRewardType.kEquipPiece:
                // Equipment pieces, props and hero DNA all read atlas and Image from GoodsCfg;
                // unlike the other cases they have no empty-name check.
                GoodsCfg equipPieceGoodscfg = CfgGenericity<GoodsCfg>.Get(itemInfo.CfgId);
                if (equipPieceGoodscfg != null)
                {
                    atlasName = equipPieceGoodscfg.atlas;
                    spriteName = equipPieceGoodscfg.Image;
                }
                else
                {
                    Debug.LogError("错误:EquipPieceCfg中没有配置Id为" + itemInfo.CfgId.ToString() + "的装备碎片");
                }
                break;
            case EnumRewardType.kProp:
                GoodsCfg goodsCfg = CfgGenericity<GoodsCfg>.Get(itemInfo.CfgId);
                if (goodsCfg != null)
                {
                    atlasName = goodsCfg.atlas;
                    spriteName = goodsCfg.Image;
                }
                else
                {
                    Debug.LogError("错误:GoodsCfg中没有配置Id为" + itemInfo.CfgId.ToString() + "的物品");
                }
                break;
            case EnumRewardType.kHeroDNA:
                GoodsCfg heroDnaCfg = CfgGenericity<GoodsCfg>.Get(itemInfo.CfgId);
                if (heroDnaCfg != null)
                {
                    atlasName = heroDnaCfg.atlas;
                    spriteName = heroDnaCfg.Image;
                }
                else
                {
                    Debug.LogError("错误:GoodsCfg中没有配置Id为" + itemInfo.CfgId.ToString() + "的物品");
                }
                break;
            case EnumRewardType.kManhuaPic:
                // Looks up MoneyIconCfg entry 9 instead of the item's CfgId, so every kManhuaPic
                // reward gets the same icon.
                MoneyIconCfg manhuaCfg = CfgGenericity<MoneyIconCfg>.Get(9);
                if (manhuaCfg != null)
                {
                    atlasName = manhuaCfg.MoneyAtlasName;
                    spriteName = manhuaCfg.MoneySpriteName;
                    if (atlasName.Equals(string.Empty) || spriteName.Equals(string.Empty))
                    {
                        Debug.LogError("错误:该种货币的图集名或图标名为空");
                    }
                }
                else
                {
                    Debug.LogError("错误:没有该种货币类型的图标 ,ItemType: " + itemInfo.AwardType + ",ItemCfgId: " + itemInfo.CfgId);
                }
                break;
            default:
                Debug.LogError("错误:没有该种类型的物品! ,ItemType: " + itemInfo.AwardType + ",ItemCfgId: " + itemInfo.CfgId);
                break;
        }
    }

    /// <summary>
    /// Returns the display name for a reward. Equipment and hero rows are read without a null
    /// check, so their ids must exist. Currency and goods misses log and return an empty string.
    /// </summary>
    public static string GetAwardItemName(AwardItem itemInfo)
    {
        switch (itemInfo.AwardType)
        {
            case EnumRewardType.kEquip:
                return CfgGenericity<EquipmentCfg>.Get(itemInfo.CfgId).Name;
            case EnumRewardType.kHero:
                return CardsCfg.Get(itemInfo.CfgId).Name;
            case EnumRewardType.kCurrency:
                MoneyIconCfg moneyCfg = CfgGenericity<MoneyIconCfg>.Get(itemInfo.CfgId);
                if (moneyCfg != null)
                {
                    return moneyCfg.Name;
                }
                else
                {
                    Debug.LogError("错误:MoneyIconCfg中没有配置Id为" + itemInfo.CfgId.ToString() + "的货币");
                    return string.Empty;
                }
            case EnumRewardType.kAvatar:
                // Every avatar reward gets the same fixed string, whatever its CfgId.
                return Assets.Scripts.Public.Utils.GetString(11915);
            case EnumRewardType.kProp:
            case EnumRewardType.kHeroDNA:
            case EnumRewardType.kEquipPiece:
                GoodsCfg equipPieceGoodsCfg = CfgGenericity<GoodsCfg>.Get(itemInfo.CfgId);
                if (equipPieceGoodsCfg != null)
                {
                    return equipPieceGoodsCfg.Name;
                }
                else
                {
                    Debug.LogError("错误:EquipPieceCfg中没有配置Id为" + itemInfo.CfgId.ToString() + "的装备碎片");
                    return string.Empty;
                }
            // kManhuaPic, kExp and kNull reach this branch and return an empty name.
            default:
                Debug.LogError("错误:没有该种类型的物品!");
                return string.Empty;
        }
    }

    /// <summary>
    /// 获取物品左上角的标志文本
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <returns></returns>
    public static string GetAwardItemFlagText(AwardItem itemInfo)
    {
        // Starts empty, so any type not listed, including kManhuaPic, returns "" after the error
        // log.
        string resultStr = string.Empty;
        switch (itemInfo.AwardType)
        {
            case EnumRewardType.kCurrency:
                resultStr = "货币";
                break;
            case EnumRewardType.kHero:
                resultStr = "卡牌";
                break;
            case EnumRewardType.kEquip:
                resultStr = "装备";
                break;
            case EnumRewardType.kEquipPiece:
                resultStr = "碎";
                break;
            case EnumRewardType.kAvatar:
                resultStr = "头像";
                break;
            case EnumRewardType.kHeroDNA:
                resultStr = "DNA";
                break;
            case EnumRewardType.kProp:
                resultStr = "物品";
                break;
            default:
                GameDebug.LogError("--->Common.GetAwardItemFlagText ERROR! AwardItem Type: " + itemInfo.AwardType);
                break;
        }
        return resultStr;
    }

    /// <summary>
    /// 获取领取物品右下角的标志图表文本(同上，不要再使用！)
    /// </summary>
    /// <param name="itemInfo"></param>
    /// <returns></returns>
    public static string GetAwardItemSignText(AwardItem itemInfo)
    {
        // Only equipment pieces and hero DNA produce a label; the other listed types return ""
        // without logging. Only types with no case at all log.
        string resultStr = string.Empty;
        switch (itemInfo.AwardType)
        {
            case EnumRewardType.kCurrency:
                break;
            case EnumRewardType.kHero:
                break;
            case EnumRewardType.kEquip:
                break;
            case EnumRewardType.kEquipPiece:
                resultStr = "碎";
                break;
            case EnumRewardType.kAvatar:
                break;
            case EnumRewardType.kHeroDNA:
                resultStr = "DNA";
                break;
            case EnumRewardType.kProp:
                break;
            case EnumRewardType.kManhuaPic:
                break;
            default:
                GameDebug.LogError("--->Common.GetAwardItemFlagText ERROR! AwardItem Type: " + itemInfo.AwardType);
                break;
        }
        return resultStr;

    }

    /// <summary>
    /// 领取物品左上方标识
    /// </summary>
    public static void GetAwardItemFlagAtlasSprite(AwardItem itemInfo,ref string atlasStr,ref string spriteStr)
    {
        // Only kEquip writes, clearing both values to empty; for every other type the caller's
        // strings pass through unchanged.
        switch (itemInfo.AwardType)
        {
            case EnumRewardType.kEquip:
                atlasStr = string.Empty;
                spriteStr = string.Empty;
                break;
        }
    }

    /// <summary>
    /// 获取邮件Tips中得物品名字和数目
    /// </summary>
    /// <returns></returns>
    public static string GetMailAwardTipsStr(AwardItem itemInfo)
    {
        // The result joins four parts: a white prefix (string 11916), a space, the name and a
        // green count. For example, 5 of an item gives prefix + " " + name + green " x 5".
        string tempStr = "[ffffff]" + Utils.GetString(11916) + "[-]";
        string space = " ";
        string itemNumNameTips = string.Empty;
        //设置颜色 白色物品不设置颜色,其他颜色还未定
        if (itemInfo.AwardType == EnumRewardType.kHero)
        {
            CardCfg heroCfg = CardsCfg.Get(itemInfo.CfgId);
            // Heroes and equipment have their names wrapped in the tag for their config quality.
            // Other types use the plain name from GetAwardItemName, which can be "" on a config
            // miss.
            itemNumNameTips = GetColorStringAsPinZhi(heroCfg.Quality, heroCfg.Name);
        }
        else if (itemInfo.AwardType == EnumRewardType.kEquip)
        {
            EquipmentCfg equipCfg = CfgGenericity<EquipmentCfg>.Get(itemInfo.CfgId);
            itemNumNameTips = GetColorStringAsPinZhi(equipCfg.Quality, equipCfg.Name);
        }
        else
        {
            itemNumNameTips = GetAwardItemName(itemInfo);
        }

        //数目+name
        string AwardNumTip = Utils.GetString(StringsConst.COLOUR_GREEN) + " x " + string.Format("{0}", itemInfo.AwardNum) + "[-]";
        return tempStr + space + itemNumNameTips + AwardNumTip;
    }

    #endregion

    #region 物品与商店相关




    /// <summary>
    /// 军队
    /// </summary>
    /// <returns></returns>
    public static string GetBingZhongName()
    {
        // Returns config string 11012 as it is, with no colour tags.
        return CfgGenericity<Strings>.Get(11012).content;
    }
    /// <summary>
    /// 获取物品的图集和图标
    /// </summary>
    /// <param name="goodsType"></param>
    /// <param name="goodsId"></param>
    /// <param name="strAtlas"></param>
    /// <param name="strSprite"></param>
    public static void GetGoodsIcon( EnumRewardType goodsType, int goodsId,out string strAtlas ,out string strSprite)
    {
        // Both outputs are set to empty first so every early return leaves them defined. Any type
        // or id that fails a check yields two empty strings.
        strAtlas = strSprite =string.Empty;
        //物品
        if (goodsType == EnumRewardType.kProp || goodsType == EnumRewardType.kEquipPiece || goodsType == EnumRewardType.kHeroDNA  )
        {
            GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong goods id");
                return;
            }
            strAtlas = cfg.atlas;
            strSprite = cfg.Image;
        }
        //装备
        else if (goodsType == EnumRewardType.kEquip)
        {
            EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong equip id");
                return;
            }
            strAtlas = cfg.Icon;
            strSprite = cfg.IconName;
        }
        //卡牌
        else if (goodsType == EnumRewardType.kHero)
        {
            // Heroes are read here from HeroCfg through its HeroModelCfg, not from CardsCfg as in
            // the award-item methods.
            HeroCfg cfg = CfgGenericity<HeroCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong hero id");
                return;
            }
            strAtlas = cfg.HeroModelCfg.headAtlas;
            strSprite = cfg.HeroModelCfg.headSprite;

        }
        else
        {
            Debug.LogError("no such type");
            return;
        }
    }

    /// <summary>
    /// 获取物品的品质
    /// </summary>
    /// <param name="goodsType"></param>
    /// <param name="goodsId"></param>
    /// <returns></returns>
    public static string GetGoodsQuality( EnumRewardType goodsType, int goodsId)
    {
        // Returns a frame sprite name, or "" on a miss. Props always get "", equipment pieces and
        // equipment use "ZhuangBei{quality}", and hero DNA and heroes use "WuJiang{quality}". For
        // example, a hero of quality 4 gives "WuJiang4".
        string strSprite = string.Empty;
        //物品
        if (goodsType == EnumRewardType.kProp || goodsType == EnumRewardType.kEquipPiece || goodsType == EnumRewardType.kHeroDNA )
        {
            GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong goods id");
                return strSprite;
            }

            if (goodsType == EnumRewardType.kProp)
            {
                strSprite ="";
            }
            else if (goodsType == EnumRewardType.kEquipPiece)
            {
                strSprite = string.Format("ZhuangBei{0}", cfg.Quality);
            }
            else if (goodsType == EnumRewardType.kHeroDNA)
            {
                strSprite = string.Format("WuJiang{0}", cfg.Quality);
            }
        }
        //装备
        else if (goodsType == EnumRewardType.kEquip)
        {
            EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong equip id");
                return strSprite;
            }
            strSprite = string.Format("ZhuangBei{0}", cfg.Quality);
        }
        //卡牌
        else if (goodsType == EnumRewardType.kHero)
        {
            HeroCfg cfg = CfgGenericity<HeroCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong hero id");
                return strSprite;
            }
            strSprite = string.Format("WuJiang{0}", cfg.Quality);
        }
        else
        {
            Debug.LogError("no such type");
            return strSprite;
        }
        return strSprite;
    }

    /// <summary>
    /// Award variant of GetGoodsQuality. Every type uses the "ZhuangBei" frame, and props get the
    /// fixed "ZhuangBei1" instead of "". For example, hero DNA of quality 2 gives "ZhuangBei2" here
    /// but "WuJiang2" in GetGoodsQuality.
    /// </summary>
    public static string GetGoodsQualityForAward(EnumRewardType goodsType, int goodsId)
    {
        string strSprite = string.Empty;
        //物品
        if (goodsType == EnumRewardType.kProp  || goodsType == EnumRewardType.kEquipPiece || goodsType == EnumRewardType.kHeroDNA )
        {
            GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong goods id");
                return strSprite;
            }

            if (goodsType == EnumRewardType.kProp)
            {
                strSprite = "ZhuangBei1";
            }
            else if (goodsType == EnumRewardType.kEquipPiece)
            {
                strSprite = string.Format("ZhuangBei{0}", cfg.Quality);
            }
            else if (goodsType == EnumRewardType.kHeroDNA)
            {
                strSprite = string.Format("ZhuangBei{0}", cfg.Quality);
            }
        }
        //装备
        else if (goodsType == EnumRewardType.kEquip)
        {
            EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong equip id");
                return strSprite;
            }
            strSprite = string.Format("ZhuangBei{0}", cfg.Quality);
        }
        //卡牌
        else if (goodsType == EnumRewardType.kHero)
        {
            HeroCfg cfg = CfgGenericity<HeroCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong hero id");
                return strSprite;
            }
            strSprite = string.Format("ZhuangBei{0}", cfg.Quality);
        }
        else
        {
            Debug.LogError("no such type");
            return strSprite;
        }
        return strSprite;
    }

    /// <summary>
    /// 物品图标上的标题
    /// </summary>
    /// <param name="rewardType"></param>
    /// <returns></returns>
    public static string GetGoodsTitleOnIcon(EnumRewardType rewardType)
    {
        //DNA 碎 显示
        if (rewardType == EnumRewardType.kHeroDNA)
        {
            return "DNA";
        }
        else if (rewardType == EnumRewardType.kEquipPiece)
        {
            return "碎";
        }
        else
        {
            return string.Empty;
        }

    }

    /// <summary>
    /// Same type dispatch as GetGoodsIcon, reading the Name field of the matching table; any miss
    /// or unknown type returns "".
    /// </summary>
    public static string GetGoodsName(EnumRewardType goodsType, int goodsId)
    {
        string name = string.Empty;
        //物品
        if (goodsType == EnumRewardType.kProp || goodsType == EnumRewardType.kEquipPiece  || goodsType == EnumRewardType.kHeroDNA)
        {
            GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong goods id");
                return name;
            }
            name = cfg.Name;
        }
        //装备
        else if (goodsType == EnumRewardType.kEquip)
        {
            EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong equip id");
                return name;
            }
            name = cfg.Name;
        }
        //卡牌
        else if (goodsType == EnumRewardType.kHero)
        {
            HeroCfg cfg = CfgGenericity<HeroCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong hero id");
                return name;
            }
            name = cfg.Name;
        }
        else
        {
            Debug.LogError("no such type");
            return name;
        }
        return name;
    }

    /// <summary>
    /// 物品图标上的标题背景 是否显示
    /// </summary>
    /// <param name="rewardType"></param>
    /// <returns></returns>
    public static bool GetGoodsBkOnIcon(EnumRewardType rewardType)
    {
        //DNA 碎 显示
        if (rewardType == EnumRewardType.kHeroDNA)
        {
            return true;
        }
        else if (rewardType == EnumRewardType.kEquipPiece)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Reads the local role's balance for a currency type from RoleMgr through a fixed mapping. A
    /// type without a case logs and returns 0, so a new currency needs a case here.
    /// </summary>
    public static long GetCurCurrencyNumByType( RolePropertysType currencyType)
    {
        switch (currencyType)
        {
            case RolePropertysType.kBook:
                return RoleMgr.Instance.Yuanbao;
            case RolePropertysType.kJiangHun:
                return RoleMgr.Instance.YinBi;
            case RolePropertysType.kJinBi:
                return RoleMgr.Instance.JinBi;
            case RolePropertysType.kLingShi:
                return RoleMgr.Instance.ZuanShi;
            case RolePropertysType.kRenown:
                return RoleMgr.Instance.MingWang;
            case RolePropertysType.kLiangShi:
                return RoleMgr.Instance.LiangShi;
            case RolePropertysType.kPower:
                return RoleMgr.Instance.JunLing;
            case RolePropertysType.kMonenyNum:
                return RoleMgr.Instance.HuiZhang;
            default:
                Debug.LogError("wrong currecny type");
                return 0;
        }
    }

    /// <summary>
    /// Black market and martial arts goods share ShopCommonCfg; military exploit goods use
    /// ShopMunitionsGoodCfg. Every failure path returns kLiangShi, so callers cannot tell a failed
    /// lookup from goods that really cost kLiangShi.
    /// </summary>
    public static RolePropertysType GetShopGoodsCurrencyType(EnumShopType shopType, int goodsId)
    {
        if (shopType == EnumShopType.kBlackMarket || shopType == EnumShopType.kMartialArts)
        {
            ShopCommonCfg cfg = CfgGenericity<ShopCommonCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong currency type!");
                return RolePropertysType.kLiangShi;
            }
            return (RolePropertysType)cfg.CurrencyType;
        }

        //军需商店
        else if (shopType == EnumShopType.kMiltaryExploit)
        {
            ShopMunitionsGoodCfg cfg = CfgGenericity<ShopMunitionsGoodCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong currency type!");
                return RolePropertysType.kLiangShi;
            }
            return (RolePropertysType)cfg.CurrencyType;
        }

        else
        {
            Debug.LogError("wrong shop type");
            return RolePropertysType.kLiangShi;
        }
    }

    /// <summary>
    /// Picks the currency from the reward's own config rather than a shop table. Heroes use
    /// BasePriceType and the other types use CurrencyType. Misses fall back to kLiangShi, as in
    /// GetShopGoodsCurrencyType.
    /// </summary>
    public static RolePropertysType GetBuyShopGoodsCurrencyType(EnumRewardType rewardType, int rewardId)
    {
        int currencyType = 0;
        //物品
        if (rewardType == EnumRewardType.kProp || rewardType == EnumRewardType.kEquipPiece || rewardType == EnumRewardType.kHeroDNA)
        {
            GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(rewardId);
            if (cfg == null)
            {
                Debug.LogError("wrong goods id");
                return RolePropertysType.kLiangShi;
            }
            currencyType = cfg.CurrencyType;
        }
        //装备
        else if (rewardType == EnumRewardType.kEquip)
        {
            EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(rewardId);
            if (cfg == null)
            {
                Debug.LogError("wrong equip id");
                return RolePropertysType.kLiangShi;
            }
            currencyType = cfg.CurrencyType;
        }
        //卡牌
        else if (rewardType == EnumRewardType.kHero)
        {
            HeroCfg cfg = CfgGenericity<HeroCfg>.Get(rewardId);
            if (cfg == null)
            {
                Debug.LogError("wrong heroCfg id");
                return RolePropertysType.kLiangShi;
            }
            currencyType = cfg.BasePriceType;
        }
        else
        {
            Debug.LogError("no such type");
            return RolePropertysType.kLiangShi;
        }
        return (RolePropertysType)currencyType;
    }

    /// <summary>
    /// Reads BuyPrice from the same table GetShopGoodsCurrencyType uses for the same shop type, so
    /// price and currency stay paired. Any failure returns 0.
    /// </summary>
    public static int GetShopGoodsPrice(EnumShopType shopType, int goodsId)
    {
        int price = 0;

        if (shopType == EnumShopType.kBlackMarket || shopType == EnumShopType.kMartialArts)
        {
            ShopCommonCfg cfg = CfgGenericity<ShopCommonCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong price!");
                return price;
            }
            return cfg.BuyPrice;
        }

        //军需商店
        else if (shopType == EnumShopType.kMiltaryExploit)
        {
            ShopMunitionsGoodCfg cfg = CfgGenericity<ShopMunitionsGoodCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong price!");
                return price;
            }
            return cfg.BuyPrice;
        }

        else
        {
            Debug.LogError("wrong price");
            return price;
        }
    }

    /// <summary>
    /// Reward-config counterpart of GetShopGoodsPrice: heroes use BasePrice, the other types use
    /// BuyPrice, and any miss returns 0.
    /// </summary>
    public static int GetBuyShopGoodsPrice(EnumRewardType rewardType, int goodsId)
    {
        int price = 0;
        //物品
        if (rewardType == EnumRewardType.kProp || rewardType == EnumRewardType.kEquipPiece  || rewardType == EnumRewardType.kHeroDNA)
        {
            GoodsCfg cfg = CfgGenericity<GoodsCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong goods id");
                return 0;
            }
            price = cfg.BuyPrice;
        }
        //装备
        else if (rewardType == EnumRewardType.kEquip)
        {
            EquipmentCfg cfg = CfgGenericity<EquipmentCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong equip id");
                return 0;
            }
            price = cfg.BuyPrice;
        }
        //卡牌
        else if (rewardType == EnumRewardType.kHero)
        {
            HeroCfg cfg = CfgGenericity<HeroCfg>.Get(goodsId);
            if (cfg == null)
            {
                Debug.LogError("wrong heroCfg id");
                return 0;
            }
            price = cfg.BasePrice;
        }
        else
        {
            Debug.LogError("no such type");
            return 0;
        }
        return price;
    }

    /// <summary>
    /// 是否是同一天时间
    /// </summary>
    /// <param name="dtLast"></param>
    /// <para name="dtCurrent"></para>
    /// <returns></returns>
    public static bool IsTimeSameDay(DateTime dtLast, DateTime dtCurrent)
    {
        // ToFileTimeUtc turns both times into UTC ticks counted from 1601, and the code subtracts
        // 5 hours (5 × 3600 × 10,000,000 ticks). Passing those ticks to new DateTime counts them
        // from year 1. The result lands exactly 1600 years earlier on the same month and day,
        // which leaves the day comparison unaffected. The day therefore rolls over at 05:00 UTC:
        // 04:59 and 05:01 UTC on the same calendar date count as different days.
        DateTime dtConver1 = new DateTime(dtLast.ToFileTimeUtc() - 5L*60*60*10000000);
        DateTime dtConver2 = new DateTime(dtCurrent.ToFileTimeUtc()-5L*60*60*10000000);
        // Day, month and year must all match, so the same day number in different months or years
        // is not treated as the same day.
        return dtConver1.Day == dtConver2.Day && dtConver1.Month == dtConver2.Month && dtConver1.Year == dtConver2.Year;
    }
    #endregion
    
    public static HeroCfg GetAdvanceCfg(int herocfgId, int targetQuality)
    {
        HeroCfg heroCfg = CfgGenericity<HeroCfg>.Get(herocfgId);
        // Assumes a hero's quality variants have consecutive config ids ordered by quality. For
        // example, id 10102 at quality 2 with target 4 looks up 10104. heroCfg must exist; a
        // missing target row logs and returns null.
        HeroCfg advanceCfg = CfgGenericity<HeroCfg>.Get(heroCfg.CfgId + (targetQuality - heroCfg.Quality));
        if (advanceCfg == null)
        {
            Debug.LogError("Can't Find the HeroCfg in Target Quality!");
        }
        return advanceCfg;
    }


    /// <summary>
    /// Switches a button between its enabled look and its disabled look, and toggles its collider
    /// so a disabled button stops receiving clicks. All four arguments must be non-null.
    /// </summary>
    public static void EnableButton(bool bEnable, UISprite spriteButton, UILabel labelButton, Collider collider)
    {
        if (bEnable)
        {
            //文字字体改为亮白
            labelButton.color = new Color32(255, 255, 255, 255);

            //图片变成可用按钮的图片
            spriteButton.spriteName = "btn_Summon";

            collider.enabled = true;
        }
        else
        {
            //文字字体改为现灰
            labelButton.color = new Color32(183, 183, 183, 255);

            //图片变成不可用按钮的图片
            spriteButton.spriteName = "btn_SummonAn";

            collider.enabled = false;
        }
    }


    /// <summary>
    /// Same as EnableButton except the enabled sprite is "btn_DetialInfo"; the disabled state is
    /// identical.
    /// </summary>
    public static void EnableButton2(bool bEnable, UISprite spriteButton, UILabel labelButton, Collider collider)
    {
        if (bEnable)
        {
            //文字字体改为亮白
            labelButton.color = new Color32(255, 255, 255, 255);

            //图片变成可用按钮的图片
            spriteButton.spriteName = "btn_DetialInfo";

            collider.enabled = true;
        }
        else
        {
            //文字字体改为现灰
            labelButton.color = new Color32(183, 183, 183, 255);

            //图片变成不可用按钮的图片
            spriteButton.spriteName = "btn_SummonAn";

            collider.enabled = false;
        }
    }


    //for hero name
    public static bool IsHeroNameValid(string name)
    {
        // Expects a non-null name. Checks run in order and only the first failure shows an
        // AlertBox before false is returned.
        if (name == string.Empty)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("名字不能为空");
            return false;
        }

        // Length counts UTF-16 code units, so 7 ordinary CJK or Latin characters pass and an 8th
        // fails.
        if (name.Length > 7)
        {
            Assets.Scripts.MsgAlert.AlertBox.Show("请输入1~7个字的名字");
            return false;
        }

        foreach (var c in name)
        {
            // char.IsLetterOrDigit accepts CJK characters as letters but rejects spaces and
            // punctuation, so "ab c" fails here.
            if (!char.IsLetterOrDigit(c))
            {
                Assets.Scripts.MsgAlert.AlertBox.Show("名字含非法字符，请重新输入");
                return false;
            }
        }

        return true;
    }


    //for hero RedDot
    public static bool IsHeroCanCompose()
    {
        // Returns true on the first backpack entry that could make a new hero. It scans only goods
        // with MainType 3, reading the target hero id from lstSynthetic[1]. Every backpack id must
        // have a GoodsCfg row, and that list needs at least two elements.
        foreach (var itemPair in BackpackMgr.Instance.Items)
        {
            int tempID = itemPair.Key;
            int tempNum = BackpackMgr.Instance.Items[tempID].Count;
            GoodsCfg item = CfgGenericity<GoodsCfg>.Get(tempID);
            if (item.MainType != 3)
                continue;
            int heroID = item.lstSynthetic[1];
            HeroCfg tempHeroCfg = CfgGenericity<HeroCfg>.Get(heroID);
            if (tempHeroCfg == null)
                continue;

            // Ownership is matched by GroupId, so owning any quality of that hero blocks the red
            // dot for its DNA.
            HeroInfo heroInfo = HeroMgr.Instance.GetAllList().Find(s => s.Cfg.GroupId == tempHeroCfg.GroupId);

            //合成DNA已经达到所需数量,且未拥有该英雄
            if (heroInfo == null && tempNum >= tempHeroCfg.DNANum)
            {
                return true;
            }
        }
        return false;
    }

    //for equip RedDot
    public static bool IsEquipmentCanCompose()
    {
        // Equipment counterpart of IsHeroCanCompose. It scans goods with MainType 4 and matches
        // owned equipment by GroupID. It compares the count with AdvanceGoodCount.
        foreach (var itemPair in BackpackMgr.Instance.Items)
        {
            int tempID = itemPair.Key;
            int tempNum = BackpackMgr.Instance.Items[tempID].Count;
            GoodsCfg item = CfgGenericity<GoodsCfg>.Get(tempID);
            if (item.MainType != 4)
                continue;
            int equipID = item.lstSynthetic[1];
            EquipmentCfg tempEquipCfg = CfgGenericity<EquipmentCfg>.Get(equipID);
            if (tempEquipCfg == null)
                continue;

            Equipment tempEquipInfo = Singleton<EquipmentMgr>.Instance.Equipments.Find(s => s.EquipmentCfg.GroupID == tempEquipCfg.GroupID);

            //合成卷轴已经达到所需数量,且未拥有该装备
            if (tempEquipInfo == null && tempNum >= tempEquipCfg.AdvanceGoodCount)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Asks the player only when IsHeroCanCompose is true; confirming opens HerosPanel.
    /// </summary>
    public static void JumpIfHeroAdvanceAvailable()
    {
        if (IsHeroCanCompose())
        {
            Assets.Scripts.MsgAlert.MessageBoxShort.Show("有新英雄可合成，是否前往合成？",
                () =>
                {
                    // Depth is read when the player confirms, not when the box opens, so the panel
                    // goes one above whatever view is on top at that moment.
                    int panelDepth = ViewManager.GetInstance().GetTopViewDepth() + 1;
                    //合成英雄
                    HerosPanel.InParam tempInfo = new HerosPanel.InParam();
                    tempInfo.fromWhich = FromWhichPanel.None;
                    ViewManager.Ins.ShowView<HerosPanel>(panelDepth, tempInfo);
                });
        }
    }

    //for equip advance RedDot
    public static void JumpIfEquipmentAdvanceAvailable()
    {
        // Same flow as JumpIfHeroAdvanceAvailable, but it opens BackpackMainPanel on the material
        // tab.
        if (IsEquipmentCanCompose())
        {
            Assets.Scripts.MsgAlert.MessageBoxShort.Show("有新装备可合成，是否前往合成？",
                () =>
                {
                    int panelDepth = ViewManager.GetInstance().GetTopViewDepth() + 1;
                    //装备合成
                    BackpackMainPanel.InParam tempInfo = new BackpackMainPanel.InParam();
                    tempInfo.currentBPcatalog = EnBackPackPanel.BackpackMaterial;
                    tempInfo.fromWhich = FromWhichPanel.None;
                    ViewManager.GetInstance().ShowView<BackpackMainPanel>(panelDepth, tempInfo);
                });
        }
    }


    /// <summary>
    /// Multiplies local scales component-wise up the parent chain without taking rotation into
    /// account. For example, local 2, parent 0.5 and grandparent 3 give 3 on that axis.
    /// </summary>
    public static Vector3 GetWorldScale(Transform t)
    {
        Vector3 lossyScale = t.localScale;
        for (Transform parent = t.parent; parent != null; parent = parent.parent)
        {
            lossyScale = new Vector3(lossyScale.x * parent.localScale.x,
                                     lossyScale.y * parent.localScale.y,
                                     lossyScale.z * parent.localScale.z);
        }
        return lossyScale;
    }
    //剩余材料
    public static int GetNextAdvaceEquipmentNum(EquipmentCfg cfg)
    {

        //合卷
        Equipment equipment = Singleton<EquipmentMgr>.Instance.Equipments.Find(s => s.EquipmentCfg.GroupID == cfg.GroupID);
        if (equipment != null)
        {
            int num = equipment.AdvacMaterialNeed;
            if (num != -1)
                return num;
            else
                return 0;
        }
        return cfg.AdvanceGoodCount;
    }

    /// <summary>
    /// 英雄剩余DNA数量
    /// </summary>
    /// <param name="cfg"></param>
    /// <returns></returns>
    public static int GetNextAdvaceHeroNum(HeroCfg cfg)
    {
        // Hero counterpart of GetNextAdvaceEquipmentNum. An owned hero of the same GroupId returns
        // NextDNANum, with -1 shown as 0. A hero not yet owned needs the config's full DNANum.
        HeroInfo heroInfo = HeroMgr.Instance.GetAllList().Find( p=>p.Cfg.GroupId == cfg.GroupId);
        if (heroInfo != null)
        {
            int num = heroInfo.NextDNANum;
            if (num != -1)
                return num;
            else
                return 0;
        }

        return cfg.DNANum;
    }
}
