/*
 * Static delegate fields act as a global hub for battle view notifications. Any code can assign or
 * combine handlers, and a raiser invokes the field directly. Because the fields are static,
 * handlers stay attached across battles until they are removed. Invoking a field that has no
 * handler throws NullReferenceException, so every raise needs a null check first. The field types
 * come from Utils, and their names suggest the argument lists, for example Int2Delegate for two
 * ints.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.NetMsg.Battle.Msg;
using Assets.Scripts.Public;
using System.Collections.Generic;

namespace Assets.Scripts.BattleView
{
    public class BattleEvent
    {
        public static Utils.LongBooleanDelegate OnArmyShowHeadArrow;
        public static Utils.Int2Delegate OnAddEffectStatus;
        public static Utils.IntDelegate OnArmyAttackRangeChanged;
        public static Utils.LongDelegate OnArmyDieEnd;
        public static Utils.LongIntInt OnArmyHpChanged;
        public static Utils.IntDelegate OnArmyRetreat;
        public static Utils.IntDelegate OnArmyShiqiChanged;
        public static Utils.IntDelegate OnArmyTargetDisplay;
        public static Utils.VoidDelegate OnBattleFieldCameraPositionChanged;
        public static Utils.VoidDelegate OnBattleFieldLoaded;
        public static Utils.LongDelegate OnCreateBackupArmy;
        public static Utils.LongDelegate OnCreateBackupArmyEnd;
        public static Utils.VoidDelegate OnFightEnd;
        public static Utils.LongInt OnPerformSkillPropertyResult;
        public static PerformResultDelegate OnPerformSkillResult;
        public static Utils.Int2Delegate OnPerformSkillUi;
        public static Utils.VoidDelegate OnPerformSkillStartPlay;
        public static Utils.VoidDelegate OnPerformSkillUiEnd;
        public static Utils.VoidDelegate OnReceiveBattleResult;
        public static Utils.IntDelegate OnSelectArmy;
        public static Utils.VoidDelegate OnStartTiming;
        public static Utils.VoidDelegate OnStrategyUiEnd;
        public static Utils.VoidDelegate OnUnselectArmy;
        public static Utils.IntDelegate OnZhanFaObjClick;
        public static Utils.LongDelegate OnBuZhenObjClick;

        /// <summary>
        /// 主摄像机巡游结束
        /// </summary>
        public static Utils.VoidDelegate OnMainCamCruiseOver;

        /// <summary>
        /// 开战动画结束
        /// </summary>
        public static Utils.VoidDelegate OnKaiZhanAniOver;
        public static Utils.VoidDelegate OnSkillAniOver;

        /// <summary>
        /// Signature used only by OnPerformSkillResult: a long, the damage type taken from
        /// PerformSkillBaseResult, an int, a list of hp changes and a bool flag.
        /// </summary>
        public delegate void PerformResultDelegate(long i, PerformSkillBaseResult.DamageType j, int k, List<int> hpChangeList, bool b);
    }
}
