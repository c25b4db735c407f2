/*
 * Defines the battle script records that battle logic hands to presentation inside the process,
 * plus the numeric ids for script and command kinds. Every record derives from BattleRecord, whose
 * marshal and unmarshal hand the buffer back untouched, so no record is ever turned into bytes.
 * FightStart lists both sides and their backups as Hero entries. PerformSkill bundles one cast
 * with its per-target damage and buff results.
 */
using System.Collections.Generic;
using Assets.Scripts.NetMsg.Share;
using cfg;

namespace Assets.Scripts.NetMsg.Battle.Msg
{
    //战斗逻辑 -> 表现 的脚本号 (BattleMgr.OnBattleScript)
    public enum BattleScriptId
    {
        /// <summary>
        /// The numbers are fixed ids, not positions: gaps are allowed, and changing a value changes
        /// which kind it names.
        /// </summary>
        FightStart = 1,
        PerformSkill = 3,
        FightEnd = 6,
        StartTiming = 16,
        PerformSkillEnd = 21,
        AddBackup = 22,
    }

    public enum Command
    {
        SpeedChanged = 7,
        AddEffectStatus = 17,
        RemoveEffectStatus = 18,
        ContinueEffectStatus = 19,
    }

    public static class BattleScript
    {
        /// <summary>
        /// These are plain int copies of ids 3 and 21 from BattleScriptId; 24 and 25 appear only
        /// here.
        /// </summary>
        public const int BattleScriptType_PreformSkill = 3;
        public const int BattleScriptType_PerformSkillEnd = 21;
        public const int BattleScriptType_SkillCoolBegin = 24;
        public const int BattleScriptType_SkillCoolEnd = 25;
    }

    /// <summary>
    /// 进程内的战斗脚本记录, 不上网络
    /// </summary>
    public abstract class BattleRecord : Marshal
    {
        /// <summary>
        /// Both methods return the given Octets as is, neither reading nor writing anything.
        /// </summary>
        public Octets marshal(Octets oc) { return oc; }
        public Octets unmarshal(Octets oc) { return oc; }
    }

    public class Hero : BattleRecord
    {
        public long Id;
        public int TypeId;
        public string Name;
        public bool IsHero;
        public int HpMax;
        public float Speed;
        public int NormalAtkId;
        public float NormalAtkRange;
        public int ActiveSkillId;
        public int Quality;
        public int ZhanFa;
    }

    public class FightStart : BattleRecord
    {
        public int SceneId;
        public long AttackerId;
        /// <summary>
        /// The lists start empty, so readers can iterate them without a null check.
        /// </summary>
        public List<Hero> Attackers = new List<Hero>();
        public List<Hero> Defenders = new List<Hero>();
        public List<Hero> AttackerBackups = new List<Hero>();
        public List<Hero> DefenderBackups = new List<Hero>();
    }

    public class FightEnd : BattleRecord
    {
        public bool AttackerWin;
    }

    public class AddBackup : BattleRecord
    {
        public bool IsAttacker;
        public Hero Info = new Hero();
    }

    public class AddEffectStatus : BattleRecord
    {
        public long TargetArmyId;
        public int StatusId;
        public int BuffId;
    }

    /// <summary>
    /// This type has no fields of its own; being a separate type lets a handler tell a continued
    /// status apart from a newly added one.
    /// </summary>
    public class ContinueEffectStatus : AddEffectStatus
    {
    }

    public class RemoveEffectStatus : BattleRecord
    {
        public long ArmyId;
        public int StatusId;
    }

    public class PerformSkill : BattleRecord
    {
        public long ArmyId;
        public int SkillId;
        public SkillActionEffect ActionEffect;
        public bool IsNormal;
        public bool IsBaoJi;
        public List<long> FirstShowEffectArmyIds = new List<long>();
        public List<PerformSkillBaseResult> SkillBaseTargets = new List<PerformSkillBaseResult>();
        public List<PerformSkillBuffResult> SkillBuffTargets = new List<PerformSkillBuffResult>();
    }

    public class PerformSkillEnd : BattleRecord
    {
        public long ReleaserId;
    }

    public class PerformSkillBaseResult : BattleRecord
    {
        public enum DamageType
        {
            /// <summary>
            /// These members take the implicit values 0 and 1.
            /// </summary>
            DamageTypeHit,
            DamageTypeBaoJiTarget,
        }

        public long Id;
        public DamageType Result;
        public int SkillBaseOrBuffBaseCfgId;
        public int HpChange;
        /// <summary>
        /// Unlike the other lists here, this one has no initializer and stays null until assigned.
        /// </summary>
        public List<int> HpchangeList;
    }

    public class PerformSkillBuffResult : BattleRecord
    {
        public long Id;
        public int BuffId;
    }
}
