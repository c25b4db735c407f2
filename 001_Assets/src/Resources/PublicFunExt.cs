/*
 * Static helpers for the battle and UI code, extending cfg.PublicFun. Skill target conditions can
 * be mirrored between the enemy and friend sides. Three-argument comparers order candidate armies,
 * with root used only for distance. Filter methods append matching armies to a caller's list. Grid
 * helpers convert between a 1-based cell index and world x/z using ArmyUtils.MaxCol: cells count
 * left to right, then row by row, so index = (row-1)*MaxCol + column. The remaining helpers find
 * child transforms, instantiate resources, apply a bsdiff patch through a native call and log
 * stack frames. All shared state comes from the BattleMgr, Battle and ArmyUtils singletons.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;
using Assets.Scripts.Audio;
using Assets.Scripts.UI;
using GameServer.Proto.Public;
using UnityEngine;
using Object = UnityEngine.Object;
using GameServer.Proto.Commom;
using CFGSkillSelectCondition = cfg.SkillSelectCondition;
using CFGSkillTargetType = cfg.SkillTargetType;
using Battle = Assets.Scripts.Battle.Battle;
using Assets.Scripts.Resource;

/// <summary>
/// Every member is static, so no instance state is kept.
/// </summary>
public class PublicFunExt:cfg.PublicFun
{
    //补丁跨平台编译使用
    [DllImport("bsdiff",EntryPoint="applypatch")]
    static extern int applypatch(int a,String[] b);
    
    /// <summary>
    /// Changes condition in place rather than returning a copy. Any target type not listed in the
    /// switch is left unchanged.
    /// </summary>
    public static void AdjustSelectCondition(CFGSkillSelectCondition condition)
    {
        switch ((CFGSkillTargetType)condition.TargetType)
        {
            // Enemy and friend variants swap in pairs, so calling this twice restores All, Random,
            // MinHp and LowestBasicAttribute targets.
            case CFGSkillTargetType.AllEnemies:
                condition.TargetType=CFGSkillTargetType.AllFriends;
                break;
            case CFGSkillTargetType.AllFriends:
                condition.TargetType=CFGSkillTargetType.AllEnemies;
                break;
            // Self does not depend on side, so it is kept as is.
            case CFGSkillTargetType.Self:
                break;
            case CFGSkillTargetType.RandomEnemy:
                condition.TargetType=CFGSkillTargetType.RandomFriend;
                break;
            case CFGSkillTargetType.MinHpFriends:
                condition.TargetType=CFGSkillTargetType.MinHpEnemies;
                break;
            case CFGSkillTargetType.LowestBasicAttributeFriends:
                condition.TargetType=CFGSkillTargetType.LowestBasicAttributeEnemies;
                break;
            case CFGSkillTargetType.RandomFriend:
                condition.TargetType=CFGSkillTargetType.RandomEnemy;
                break;
            case CFGSkillTargetType.MinHpEnemies:
                condition.TargetType=CFGSkillTargetType.MinHpFriends;
                break;
            case CFGSkillTargetType.LowestBasicAttributeEnemies:
                condition.TargetType=CFGSkillTargetType.LowestBasicAttributeFriends;
                break;
            // These two have no mirrored counterpart here. The value is kept and an error is
            // logged naming the case of a ranged condition whose second condition uses it.
            case CFGSkillTargetType.AllFriendsExceptSelf:
                cfg.LogModel.Error("Condition.TargetRange > 0 and SecondCondition.TargetType == SkillTargetType.AllFriendsExceptSelf");
                break;
            case CFGSkillTargetType.NormalTarget:
                cfg.LogModel.Error("Condition.TargetRange > 0 and SecondCondition.TargetType == SkillTargetType.NormalTarget");
                break;
            // This mapping is one way: a second call turns AllFriendsExceptSelf into an error log,
            // not back into SelfNormalTarget.
            case CFGSkillTargetType.SelfNormalTarget:
                condition.TargetType=CFGSkillTargetType.AllFriendsExceptSelf;
                break;
        }
    }

    // 以下方法是兵种选择的排序规则.
    #region

    /// <summary>
    /// 有BUFF的排在没有BUFF前.
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int HaveBuffCmp(Army army1, Army army2, Army root)
    {
        // Follows the Comparison convention, where a negative result puts army1 first. With A
        // buffed and B not, (A,B) gives -1 and (B,A) gives 1. Two buffed or two unbuffed armies
        // tie at 0, and root is ignored.
        bool have1 = army1.HaveBuff();
        bool have2 = army2.HaveBuff();
        if (have1)
        {
            return have2 ? 0 : -1;
        }
        return have2 ? 1 : 0;
    }

    /// <summary>
    /// 有DeBUFF的排在没有BUFF前.
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int HaveDeBuffCmp(Army army1, Army army2, Army root)
    {
        // Same -1/0/1 pattern as HaveBuffCmp, keyed on HaveDebuff instead.
        bool have1 = army1.HaveDebuff();
        bool have2 = army2.HaveDebuff();
        if (have1)
        {
            return have2 ? 0 : -1;
        }
        return have2 ? 1 : 0;
    }

    /// <summary>
    /// 距离主将降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int DistanceDownCmp(Army army1, Army army2, Army root)
    {
        // Squared distances from root are subtracted and the result is truncated to int. Distances
        // 9.0 for army1 and 4.0 for army2 give 4-9=-5, so the farther army1 comes first. Gaps
        // under 1 truncate to 0 and tie.
        return (int)(Singleton<BattleMgr>.Instance.GetSqrDistance(root.Id, army2.Id) -
               Singleton<BattleMgr>.Instance.GetSqrDistance(root.Id, army1.Id));
    }

    /// <summary>
    /// 距离主将升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int DistanceUpCmp(Army army1, Army army2, Army root)
    {
        // Operands are reversed from DistanceDownCmp, so the nearer army comes first.
        return (int)(Singleton<BattleMgr>.Instance.GetSqrDistance(root.Id, army1.Id) -
               Singleton<BattleMgr>.Instance.GetSqrDistance(root.Id, army2.Id));
    }

    /// <summary>
    /// 攻击力降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int BaseAttackDownCmp(Army army1, Army army2, Army root)
    {
        // Each attack value is truncated to int before subtracting, so 10.9 and 10.2 tie. Attack
        // 30 for army1 and 50 for army2 gives 20, putting the stronger army2 first.
        return (int)army2.getValue(ArmyPropertyType.ARMY_PROP_TYPE_ATTACK) - (int)army1.getValue(ArmyPropertyType.ARMY_PROP_TYPE_ATTACK);
    }

    /// <summary>
    /// 攻击力升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int BaseAttackUpCmp(Army army1, Army army2, Army root)
    {
        // Reversed operands: lower attack comes first.
        return (int)army1.getValue(ArmyPropertyType.ARMY_PROP_TYPE_ATTACK) - (int)army2.getValue(ArmyPropertyType.ARMY_PROP_TYPE_ATTACK);
    }

    /// <summary>
    /// 防御力降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int BaseDefenseDownCmp(Army army1, Army army2, Army root)
    {
        // Same truncation as the attack comparers, applied to defence, with the higher value
        // first.
        return (int)army2.getValue(ArmyPropertyType.ARMY_PROP_TYPE_DEFENCE) - (int)army1.getValue(ArmyPropertyType.ARMY_PROP_TYPE_DEFENCE);
    }

    /// <summary>
    /// 防御力升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int BaseDefenseUpCmp(Army army1, Army army2, Army root)
    {
        // Reversed operands: lower defence comes first.
        return (int)army1.getValue(ArmyPropertyType.ARMY_PROP_TYPE_DEFENCE) - (int)army2.getValue(ArmyPropertyType.ARMY_PROP_TYPE_DEFENCE);
    }

    /// <summary>
    /// 生命值降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int HpDownCmp(Army army1, Army army2, Army root)
    {
        // Plain integer difference of current Hp, with the higher value first.
        return army2.Hp - army1.Hp;
    }

    /// <summary>
    /// 生命值升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int HpUpCmp(Army army1, Army army2, Army root)
    {
        return army1.Hp - army2.Hp;
    }

    /// <summary>
    /// 生命百分比降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int HpPercentDownCmp(Army army1, Army army2, Army root)
    {
        // Ratios are compared rather than subtracted, so a gap such as 0.51 against 0.50 still
        // orders the two. The result is +1 when army2 has the larger share, putting it first. With
        // HpMax 0 the ratio is infinity or NaN, and NaN fails both tests and ties at 0.
        float hpPercent1 = (float)army1.Hp/army1.HpMax;
        float hpPercent2 = (float)army2.Hp/army2.HpMax;
        if (hpPercent2 > hpPercent1)
        {
            return 1;
        }
        if (hpPercent2 < hpPercent1)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 生命百分比升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int HpPercentUpCmp(Army army1, Army army2, Army root)
    {
        // Mirror of HpPercentDownCmp: the lower share comes first.
        float hpPercent1 = (float)army1.Hp / army1.HpMax;
        float hpPercent2 = (float)army2.Hp / army2.HpMax;
        if (hpPercent1 > hpPercent2)
        {
            return 1;
        }
        if (hpPercent1 < hpPercent2)
        {
            return -1;
        }
        return 0;
    }

    /// <summary>
    /// 武力降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int WuliDownCmp(Army army1, Army army2, Army root)
    {
        return 0;
    }

    /// <summary>
    /// 武力升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int WuliUpCmp(Army army1, Army army2, Army root)
    {
        return 0;
    }

    /// <summary>
    /// 智力降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int ZhiliDownCmp(Army army1, Army army2, Army root)
    {
        return 0;
    }

    /// <summary>
    /// 智力升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int ZhiliUpCmp(Army army1, Army army2, Army root)
    {
        return 0;
    }

    /// <summary>
    /// 士气降序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int ShiqiDownCmp(Army army1, Army army2, Army root)
    {
        // The InitCd difference, army2 minus army1, goes through the inherited Cd2Shiqi, and that
        // result is truncated to int. Its sign sets the order.
        return (int)Cd2Shiqi((float)(army2.Cfg.InitCd - army1.Cfg.InitCd));
    }

    /// <summary>
    /// 士气升序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int ShiqiUpCmp(Army army1, Army army2, Army root)
    {
        // Operands are swapped relative to ShiqiDownCmp.
        return (int)Cd2Shiqi((float)(army1.Cfg.InitCd - army2.Cfg.InitCd));
    }


    /// <summary>
    /// 兵种排序
    /// </summary>
    /// <param name="army1"></param>
    /// <param name="army2"></param>
    /// <param name="root"></param>
    /// <returns></returns>
    public static int BingzhongCmp(Army army1, Army army2, Army root)
    {
        // Armies for which IsMatchTargetBingzhong is true sort first, with the same -1/0/1 pattern
        // as HaveBuffCmp.
        bool have1 = IsMatchTargetBingzhong(army1);
        bool have2 = IsMatchTargetBingzhong(army2);
        if (have1)
        {
            return have2 ? 0 : -1;
        }
        return have2 ? 1 : 0;
    }

    /// <summary>
    /// Judge if match the onTargetBingzhong
    /// </summary>
    /// <param name="army"></param>
    /// <returns>match? true:false</returns>
    public static bool IsMatchTargetBingzhong(Army army)
    {
        return true;
    }

    #endregion

    // 以下方法是目标选择的过滤条件.
    #region 

    /// <summary>
    /// 选中该目标的所有友军.
    /// </summary>
    /// <param name="selectedTarget">选择目标</param>
    /// <param name="armys">要过滤的兵种</param>
    public static void FilterAllOur(Army selectedTarget, ref BetterList<Army> armys)
    {
        // Filters append to the caller's list without clearing it. Several filters can therefore
        // build up one list, and an army may appear more than once.
        foreach (var army in Singleton<Battle>.Instance.GetAllFriend(selectedTarget))
        {
            armys.Add(army);
        }
    }

    /// <summary>
    /// 选中该目标的所有敌军.
    /// </summary>
    /// <param name="target">选择目标</param>
    /// <param name="armys">要过滤的兵种</param>
    public static void FilterAllEnemies(Army target, ref BetterList<Army> armys)
    {
        foreach (var army in Singleton<Battle>.Instance.GetAllEnemy(target))
        {
            armys.Add(army);
        }
    }

    /// <summary>
    /// 该目标的所有友军（除了自己）
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    public static void FilterAllFriendsExceptSelf(Army target, ref BetterList<Army> armys)
    {
        foreach (var army in Singleton<Battle>.Instance.GetAllFriend(target))
        {
            // Entries are compared by Id rather than by reference, and null entries are skipped.
            if(army != null && !army.Id.Equals(target.Id))
            {
                armys.Add(army);
            }
        }
    }
    
    /// <summary>
    /// 只有自己
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    public static void FilterSelf(Army target, ref BetterList<Army> armys)
    {
        // Adds only the given army itself.
        armys.Add(target);
    }
    
    /// <summary>
    /// 自身的普通攻击目标  如果没有，再找最近的敌人
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    public static void FilterSelfNormalTarget(Army target, ref BetterList<Army> armys)
    {
        // The army's current normal-attack target is preferred. Only when it is null is the
        // nearest enemy from Battle used, and the result is added as returned.
        Army suggestTarget = target.GetNormalAttackingTarget();
        if(suggestTarget==null)
        {
            suggestTarget = Singleton<Battle>.Instance.GetNearestEnemy(target);
        }
        armys.Add(suggestTarget);
    }

    /// <summary>
    /// 选择达目标人族敌人.
    /// </summary>
    /// <param name="target">选择目标</param>
    /// <param name="armys">要过滤的兵种</param>
    public static void FilterRenZuEnemies(Army target, ref BetterList<Army> armys)
    {
        // RenZu maps to EnumZhongZuType.Human.
        FilterRaceEnemies(target, armys, EnumZhongZuType.Human);
    }

    /// <summary>
    /// Shared by the three enemy race filters. It keeps the enemies whose config ZhongZu equals
    /// race, in GetAllEnemy order.
    /// </summary>
    private static void FilterRaceEnemies(Army target, BetterList<Army> armys,EnumZhongZuType race)
    {
        List<Army> allEnemy = Singleton<Battle>.Instance.GetAllEnemy(target);
        foreach (var army in allEnemy)
        {
            if(army.Cfg.ZhongZu==race)
            {
                armys.Add(army);
            }
        }
    }

    public static void FilterShenZuEnemies(Army target, ref BetterList<Army> armys)
    {
        // ShenZu maps to EnumZhongZuType.Body.
        FilterRaceEnemies(target, armys, EnumZhongZuType.Body);
    }

    public static void FilterChongZuEnemies(Army target, ref BetterList<Army> armys) 
    {
        // ChongZu maps to EnumZhongZuType.Worm.
        FilterRaceEnemies(target, armys, EnumZhongZuType.Worm);
    }

    /// <summary>
    /// 过滤己方人族
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    public static void FilterRenZuOur(Army target, ref BetterList<Army> armys)
    {
        FilterRaceOur(target, armys, EnumZhongZuType.Human);
    }

    /// <summary>
    /// 过滤己方神族
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    public static void FilterShenZuOur(Army target, ref BetterList<Army> armys)
    {
        FilterRaceOur(target, armys, EnumZhongZuType.Body);
    }

    /// <summary>
    /// 按种族过滤己方
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    private static void FilterRaceOur(Army target, BetterList<Army> armys, EnumZhongZuType race)
    {
        // Same as FilterRaceEnemies but over GetAllFriend; the local named allEnemy holds friends.
        List<Army> allEnemy = Singleton<Battle>.Instance.GetAllFriend(target);
        foreach (var army in allEnemy)
        {
            if (army.Cfg.ZhongZu == race)
            {
                armys.Add(army);
            }
        }
    }

    /// <summary>
    /// 过滤己方虫族
    /// </summary>
    /// <param name="target"></param>
    /// <param name="armys"></param>
    public static void FilterChongZuOur(Army target, ref BetterList<Army> armys)
    {
        FilterRaceOur(target, armys, EnumZhongZuType.Worm);
    }

    #endregion
    
    #region animation.

    //添加动画结束回调
    public static void AttachButtonAnimation(GameObject go, List<EventDelegate> events)
    {
        // The list becomes onFinished, replacing any callbacks already set rather than adding to
        // them.
        UIPlayAnimation animation = go.GetComponent<UIPlayAnimation>();
        animation.onFinished = events;
    }
    
    #endregion

    #region (row,col) and 世界坐标的换算
    /// <summary>
    /// 得到兵种世界坐标和下标的转换.
    /// </summary>
    /// <param name="posIdx">兵种下标.</param>
    /// <param name="leftBottomPos">左下角兵种的下标</param>
    /// <param name="intervalX">x间隔.</param>
    /// <param name="intervalZ">z间隔.</param>
    /// <returns>兵种所在的格子(row,col).</returns>
    public static SVector2 GetIdxFromWorldCoordinates(int posIdx, SVector2 leftBottomPos, float intervalX, float intervalZ)
    {
        // 最大的列数.
        int maxCol = Singleton<ArmyUtils>.Instance.MaxCol;
        // 最大的个数,左下角为1x1.
        var maxSize = Singleton<ArmyUtils>.Instance.MaxSize;

        // 超出范围.
        if (posIdx > maxSize || posIdx < 1)
        {
            // For an out-of-range index, a warning is logged and a copy of leftBottomPos is
            // returned, placing the army on the bottom-left cell.
            GameDebug.LogWarning("PublicFun.GetIdxFromWorldCoordinates posIdx is error. posIdx=" + posIdx + " (max,min) = (" + maxCol + ", 0), left bottom pos:" + leftBottomPos);
            return new SVector2 { x = leftBottomPos.x, y = leftBottomPos.y };
        }

        // Row.
        float rowIndex = GetColPositionFromCol(posIdx, leftBottomPos, intervalX);

        // Col
        float colIndex = GetRowPositionFromRow(posIdx, leftBottomPos, intervalZ);

        // x holds the column's world x and y the row's world z. With MaxCol 3, leftBottomPos (0,0)
        // and intervals of 2, index 5 is column (5-1)%3=1, giving x=2, and row floor(4/3)=1,
        // giving y=2.
        return new SVector2 { x = rowIndex, y = colIndex };
    }

    /// <summary>
	/// 由兵种下标得到世界坐标.
	/// </summary>
    /// <param name="index">Army index.</param>
    /// <param name="isAttacker">true:攻击者, false:防御者。</param>
    /// <param name="intervalX">x间隔.</param>
    /// <param name="intervalZ">z间隔.</param>
    /// <param name="leftBottomPos">左下角兵种的下标</param>
    /// <returns></returns>
    public static Vector3 GetWorldPositionFromIdx(int index, bool isAttacker, float intervalX, float intervalZ, SVector2 leftBottomPos)
    {
        // 防御着是负数.
        int isAttackerInt = 1;
        if (!isAttacker)
        {
            isAttackerInt = -1;
        }

        var idx = GetIdxFromWorldCoordinates(index, leftBottomPos, intervalX, intervalZ);
        // Both axes are negated for a defender, mirroring through the origin. Index 5 from the
        // example above gives (2,0,2) for an attacker and (-2,0,-2) for a defender, and height is
        // always 0.
        Vector3 position = new Vector3(idx.x * isAttackerInt, 0f, idx.y * isAttackerInt);
        return position;
    }

    /// <summary>
	/// 得到兵的方向.
    /// </summary>
    /// <param name="isAttacker">true:攻击者, false:防御者.</param>
    /// <returns>兵的方向</returns>
    public static Quaternion GetDirectionFromAttackInfo(bool isAttacker)
    {
        // The attacker faces +z and the defender -z, matching the mirrored positions.
        Quaternion quaternion = Quaternion.LookRotation(Vector3.forward);
        if (!isAttacker)
        {
            quaternion = Quaternion.LookRotation(Vector3.back);
        }
        return quaternion;
    }

    /// <summary>
    /// 得到鼠标位置兵的下标.
    /// </summary>
    /// <param name="intervalX"></param>
    /// <param name="intervalZ"></param>
    /// <param name="leftBottomPos">左下角的位置.</param>
    /// <returns></returns>
    public static int GetIndexFromMousePosition(Camera currentCamera, float intervalX, float intervalZ, SVector2 leftBottomPos)
    {
        int mouseHitIndex = -1;
        RaycastHit hit;
        Ray ray = currentCamera.ScreenPointToRay(Input.mousePosition);
        // Any collider the ray hits counts. The hit point is flattened to y=0 and converted using
        // ArmyUtils.MaxRow as the row limit, so -1 means no hit or a point off the grid.
        if (Physics.Raycast(ray, out hit))
        {
            /**
             * 这样处理鼠标点击情况进行了松耦合,未来可以检测UITexture,UISprite等.
             * 目前为取出z=0的平面情况,已经可以适用当前需求了.
             */
            Vector3 hitPointPosition = new Vector3(hit.point.x, 0, hit.point.z);
            mouseHitIndex = GetIdxFromWorldCoordinates(hitPointPosition, leftBottomPos, intervalX, intervalZ, Singleton<ArmyUtils>.Instance.MaxRow);
        }
        return mouseHitIndex;
    }

    /// <summary>
    /// 得到兵种世界坐标和下标的转换.
    /// </summary>
    /// <param name="v3">世界坐标.</param>
    /// <param name="leftBottomPos">左下角兵种的下标</param>
    /// <param name="intervalX">x间隔.</param>
    /// <param name="intervalZ">z间隔.</param>
    /// <param name="currentMaxRow">当前最大下标.</param>
    /// <returns>兵种下标.</returns> 
    public static int GetIdxFromWorldCoordinates(Vector3 v3, SVector2 leftBottomPos, float intervalX, float intervalZ, int currentMaxRow)
    {
        int idx = -1;
        // 最大列数目.
        var maxCol = Singleton<ArmyUtils>.Instance.MaxCol;

        // 计算右下角的row, col.
        int rowIndex = GetColFromPosition(v3, leftBottomPos, intervalX);
        int colIndex = GetRowFromPosition(v3, leftBottomPos, intervalZ);

        // 转换成下标index.
        idx = (colIndex - 1) * maxCol + rowIndex;

        // 监测数据是否是正确得.
        int rowNum = currentMaxRow * maxCol;
        // This rejects points off the grid: a column outside 1..maxCol, which would otherwise wrap
        // into the next row, a row below 1, or an index beyond currentMaxRow*maxCol. With MaxCol 3
        // and maxRow 2, point (2,0,2) from (0,0) at spacing 2 gives column 2, row 2 and index 5,
        // which is kept. At x=6 the column is 4, so the result is -1.
        if(idx > rowNum || idx < 1 || colIndex < 1 || rowIndex < 1 || rowIndex > maxCol)
        {
            idx = -1;
        }

        return idx;
    }

    /// <summary>
	/// 将兵种世界坐标转换成idx数据存入indexRowCol中.
    /// </summary>
    /// <param name="leftBottomPos">兵种左下角的位置.</param>
    /// <param name="indexRowCol">数据数组.</param>
    /// <param name="intervalX">兵种间x的距离.</param>
    /// <param name="intervalZ">兵种间z的距离.</param>
    public static void GetArmysPosIdx(SVector2 leftBottomPos, List<int> indexRowCol, float intervalX, float intervalZ)
    {
        // Appends one index per attacker army, in GetAttackerArmies order, using the same
        // (row-1)*maxCol+column formula. There is no range check, so an army off the grid yields
        // an out-of-range value, and the list is not cleared first.
        List<Army> armys = Singleton<Battle>.Instance.GetAttackerArmies();
        int maxCol = Singleton<ArmyUtils>.Instance.MaxCol;
        for (int i = 0; i < armys.Count; ++i)
        {
            var row = GetColFromPosition(armys[i].GetPosition(), leftBottomPos, intervalX);
            var col = GetRowFromPosition(armys[i].GetPosition(), leftBottomPos, intervalZ);
            int index = (col - 1) * maxCol + row;
            indexRowCol.Add(index);
        }
    }

    /// <summary>
    /// 得到兵种世界坐标中Row
    /// </summary>
    /// <param name="position">兵种世界坐标</param>
    /// <param name="leftBottomPos">左下角兵种世界坐标的位置</param>
    /// <param name="armysInterval">兵种之间的间隔</param>
    /// <returns>兵种世界坐标中Row</returns>
    public static int GetRowFromPosition(Vector3 position, SVector2 leftBottomPos, float armysInterval)
    {
        // The offset in cells from leftBottomPos, plus 0.5 and rounded up, gives a 1-based row.
        // Offsets in (-0.5, 0.5] map to 1 and (0.5, 1.5] to 2, so an exact half-cell boundary
        // falls to the lower row: a z offset of 1.0 at spacing 2 gives ceil(1.0)=1.
        double minRow = (position.z - leftBottomPos.y) / armysInterval;
        int rowSub = (int)Math.Ceiling(minRow + 0.5);
        return rowSub;
    }

    /// <summary>
    /// 得到兵种世界坐标中Col
    /// </summary>
    /// <param name="position">兵种世界坐标</param>
    /// <param name="leftBottomPos">左下角兵种世界坐标的位置</param>
    /// <param name="armysInterval">兵种之间的间隔</param>
    /// <returns>兵种世界坐标中Col</returns>
    public static int GetColFromPosition(Vector3 position, SVector2 leftBottomPos, float armysInterval)
    {
        // The same rounding as GetRowFromPosition, applied to x to give a 1-based column.
        double minRow = (position.x - leftBottomPos.x) / armysInterval;
        int rowAdd = (int)Math.Ceiling(minRow + 0.5);
        return rowAdd;
    }

    /// <summary>
    /// 得到Row所在的世界坐标
    /// </summary>
    /// <param name="idx">兵种下标</param>
    /// <param name="leftBottomPos">左下角兵种世界坐标的位置</param>
    /// <param name="armysInterval">兵种之间的间隔</param>
    /// <returns>Row的世界坐标</returns>
    public static float GetRowPositionFromRow(int idx, SVector2 leftBottomPos, float armysInterval)
    {
        float maxCol = Singleton<ArmyUtils>.Instance.MaxCol;
        // maxCol is a float, so the division is floating point and Floor yields the 0-based row:
        // idx 4 with MaxCol 3 gives floor(1.0)=1, the second row.
        double row = (idx - 1) / maxCol;
        int rowAdd = (int)Math.Floor(row);
        float rowPosition = rowAdd * armysInterval + leftBottomPos.y;
        return rowPosition;
    }

    /// <summary>
    /// 得到Col所在的世界坐标
    /// </summary>
    /// <param name="idx">兵种下标</param>
    /// <param name="leftBottomPos">左下角兵种世界坐标的位置</param>
    /// <param name="armysInterval">兵种之间的间隔</param>
    /// <returns>Col的世界坐标</returns>
    public static float GetColPositionFromCol(int idx, SVector2 leftBottomPos, float armysInterval)
    {
        int maxCol = Singleton<ArmyUtils>.Instance.MaxCol;
        // The integer remainder gives a 0-based column of 0..maxCol-1 for idx of 1 or more. idx 3
        // with MaxCol 3 gives 2, and idx 4 wraps to 0.
        float colPosition = (idx - 1) % maxCol * armysInterval + leftBottomPos.x;
        return colPosition;
    }

    /// <summary>
    /// 得到最大的MaxRow的下标
    /// </summary>
    /// <param name="leftBottomPos">左下角兵种世界坐标的位置</param>
    /// <param name="intervalZ">兵种之间的间隔</param>
    /// <returns>兵种世界坐标中的最大的间距</returns>
    public static int GetArmysMaxRow(SVector2 leftBottomPos, float intervalZ)
    {
        List<Army> armys = Singleton<Battle>.Instance.GetAttackerArmies();
        // Starts at z = -1000, so any attacker above that replaces it; with no attackers the row
        // is computed from -1000 itself. Only the largest z matters, and on equal z the first army
        // is kept.
        Vector3 position = new Vector3(0.0f, 0.0f, -1000f);
        for (int i = 0; i < armys.Count; ++i)
        {
            Vector3 pos = armys[i].GetPosition();
            if (position.z < pos.z)
            {
                position = pos;
            }
        }
        int rowMax = GetRowFromPosition(position, leftBottomPos, intervalZ);
        return rowMax;
    }
    #endregion

    #region CustomFunction
    /// <summary>
    /// 得到品质颜色
    /// </summary>
    /// <param name="pinZhi">兵品质</param>
    /// <returns>品质颜色</returns>
    public static string GetPinZhiColorStr(int pinZhi)
    {
        // Qualities 1 to 7 each map to a fixed colour tag string. Any other value logs an error
        // and returns the default tag.
        string colorStr = "[000000ff]";
        switch (pinZhi)
        {
            case 1:
                colorStr = "[37d64aff]";
                break;
            case 2:
                colorStr = "[37c5daff]";
                break;
            case 3:
                colorStr = "[9664f4ff]";
                break;
            case 4:
                colorStr = "[ff690fff]";
                break;
            case 5:
                colorStr = "[fe4037ff]";
                break;
            case 6:
                colorStr = "[fde20eff]";
                break;
            case 7:
                colorStr = "[ff3ef4ff]";
                break;
            default:
                GameDebug.LogError("Quality ERROR! Quality: " + pinZhi);
                break;
        }

        return colorStr;
    }

    /// <summary>
    /// 得到品质颜色
    /// </summary>
    /// <param name="pinZhi">兵品质</param>
    /// <returns>品质颜色ID</returns>
    public static int GetPinZhiColorStrId(int pinZhi)
    {
        // Same mapping as GetPinZhiColorStr, but returns StringsConst ids, with COLOUR_DEFALT for
        // an unknown quality.
        int colorStr = StringsConst.COLOUR_DEFALT;
        switch (pinZhi)
        {
            case 1:
                colorStr = StringsConst.COLOUR_PIN_ZHI_1;
                break;
            case 2:
                colorStr = StringsConst.COLOUR_PIN_ZHI_2;
                break;
            case 3:
                colorStr = StringsConst.COLOUR_PIN_ZHI_3;
                break;
            case 4:
                colorStr = StringsConst.COLOUR_PIN_ZHI_4;
                break;
            case 5:
                colorStr = StringsConst.COLOUR_PIN_ZHI_5;
                break;
            case 6:
                colorStr = StringsConst.COLOUR_PIN_ZHI_6;
                break;
            case 7:
                colorStr = StringsConst.COLOUR_PIN_ZHI_7;
                break;
            default:
                GameDebug.LogError("Quality ERROR! Quality: " + pinZhi);
                break;
        }

        return colorStr;
    }

    /// <summary>
    /// 主要是人形名字提示框 弹出属性信息
    /// </summary>
    /// <typeparam name="T">展现View的name</typeparam>
    /// <param name="button">添加属性</param>
    public static void ShowDetialTips<T>(GameObject button) where T : View
    {
        // Replaces any existing onClick handler on the button. Each click plays the click sound
        // and then opens view T as a modal through ViewManager.
        UIEventListener.Get(button.gameObject).onClick = delegate(GameObject btn)
        {
            //播放控件音效.
            Singleton<AudioMgr>.Instance.PlayClickButton();
            ViewManager.GetInstance().ShowModalView<T>(350, null);
        };
    }

    /// <summary>
    /// 遍历调用也，这个是需要的功能
    /// </summary>
    /// <param name="transfrom"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static Transform FindChild(Transform transfrom, string name)
    {
        if (transfrom == null)
        {
            return null;
        }

        // Direct children are checked first through Transform.FindChild, then each child's subtree
        // in turn, depth first. The first match wins, and null is returned when nothing matches or
        // transfrom is null.
        Transform ret = transfrom.FindChild(name);
        if (ret != null)
        {
            return ret;
        }
        else
        {
            for (int i = 0; i < transfrom.childCount; i++)
            {
                ret = FindChild(transfrom.GetChild(i), name);
                if (ret != null)
                {
                    return ret;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 遍历查找子物体
    /// </summary>
    /// <param name="transfrom"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject FindChildGameObject(Transform transfrom, string name)
    {
        Transform ret = FindChild(transfrom, name);
        if (ret == null)
        {
            return null;
        }
        return ret.gameObject;
    }

    /// <summary>
    /// 遍历查找子物体
    /// </summary>
    /// <param name="gameobject"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject FindChildGameObject(GameObject gameobject, string name)
    {
        // Same search as the Transform overload, starting from the GameObject's transform.
        Transform ret = FindChild(gameobject.transform, name);
        if (ret == null)
        {
            return null;
        }
        return ret.gameObject;
    }

    /// <summary>
    /// 实例化资源
    /// </summary>
    /// <param name="path">资源路径</param>
    /// <param name="outGameObject">实例化的物体</param>
    /// <param name="parentTrans">资源的父元素</param>
    public static void InstantiateGameObject(string path, out GameObject outGameObject, Transform parentTrans = null)
    {
        // Loads the asset from a Resources path and clones it. outGameObject is null if the clone
        // is not a GameObject, and then the transform is not reset.
        outGameObject = Object.Instantiate(Resources.Load(path)) as GameObject;
        if (outGameObject != null)
        {
            // The parent is set before the local values, so the reset puts the object at the
            // parent's origin with no rotation and unit scale. With parentTrans null these become
            // world values.
            outGameObject.transform.parent = parentTrans;
            outGameObject.transform.localPosition = Vector3.zero;
            outGameObject.transform.localEulerAngles = Vector3.zero;
            outGameObject.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 检测是否包含汉字
    /// </summary>
    /// <param name="checkString"></param>
    /// <returns></returns>
    public static bool IsContainChinese(string checkString)
    {
        // Matches any single character from 一 through 龥, so one such character anywhere is enough.
        // Regex.IsMatch throws on a null string.
        return System.Text.RegularExpressions.Regex.IsMatch(checkString, @"[一-龥]");
    }

    /// <summary>
    /// 热更新中所使用的打补丁
    /// PC端与扩展与Android都有相应bsdiff.dll与libbsdiff.so
    /// </summary>
    /// <returns></returns>
    public static int ApplyPatch(String oldApkName , String newApkName , String patchName)
    {
        //对在线补丁文件使用bsdiff技术重构增量包
        String[] strApk={"bspatch",oldApkName,newApkName,patchName};
        // Arguments are passed argv-style with the tool name first, and 4 equals the array length.
        // The native return value is passed back unchanged.
        int maxMemory=applypatch(4, strApk);
        return maxMemory;
        
    }

    /// <summary>
    /// 转现在的警告
    /// </summary>
    public static void PrintStackTrace()
    {
        StackTrace st = new StackTrace(true);
        StackFrame[] stFrames = st.GetFrames();

        // Frame 0 is PrintStackTrace itself, so frame 1 is its caller, and only that caller's
        // file, method and line are logged. File and line come from the debug info requested by
        // StackTrace(true) and may be empty or 0 without it.
        var fun= stFrames[1];

        string stack = string.Empty;
        stack += " " + fun.GetFileName();
        stack += "----  " + fun.GetMethod().Name;
        stack += "---- " + fun.GetFileLineNumber();
        GameDebug.LogError(stack);
    }
    /// <summary>
    /// error.
    /// </summary>
    public static void PrintStackTraces()
    {
        // Logs every frame, starting with PrintStackTraces itself, each as a separate error entry.
        StackTrace st = new StackTrace(true);
        StackFrame[] stFrames = st.GetFrames();
        if (stFrames!=null)
        {
            foreach (StackFrame fun in stFrames)
            {
                string stack = string.Empty;
                stack += " " + fun.GetFileName();
                stack += "----  " + fun.GetMethod().Name;
                stack += "---- " + fun.GetFileLineNumber();
                GameDebug.LogError(stack);
            }
        }

    }
    /// <summary>
    /// error
    /// </summary>
    /// <param name="str"></param>
	public static void Log(string str)
	{
		// Plain messages are written at error level through GameDebug.
		GameDebug.LogError(str);
	}
    #endregion
    
    
}
