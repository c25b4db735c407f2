/*
 * Wraps GameDebug logging for skill events behind the DisableSkillLog setting, which every logging
 * method checks on each call before doing anything else. The battle helpers build Chinese messages
 * naming each army by Id and Name, colour them with GetColorLog and send them through LogWarining,
 * which checks the setting again. Ins is created on demand by Instance or Init and cleared by
 * Release; the logging methods are static and do not use it.
 */
using System;
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.Public;
using cfg;
using UnityEngine;


namespace Assets.Scripts.Battle
{

    public sealed class SkillLog
    {
        /// <summary>
        /// Release sets this back to null, so the next Instance read builds a fresh SkillLog.
        /// </summary>
        public static SkillLog Ins;
        public SkillLog() { }

        /// <summary>
        /// Assigns a newly built SkillLog, not the instance it is called on, and does nothing if
        /// Ins is already set.
        /// </summary>
        public void Init()
        {
            if (Ins == null)
            {
                Ins = new SkillLog();
            }
        }

        /// <summary>
        /// Each overload without a context passes null to its context overload, so every level
        /// checks the setting in one place.
        /// </summary>
        public static void Log(object message)
        {
            SkillLog.Log(message, null);
        }

        public static void Log(object message, UnityEngine.Object context)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }
            GameDebug.Log(message, context);
        }


        public static void LogWarining(object message)
        {
            SkillLog.LogWarining(message, null);
        }

        public static void LogWarining(object message, UnityEngine.Object context)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }
            GameDebug.LogWarning(message, context);
        }

        public static void LogError(object message)
        {
            SkillLog.LogError(message, null);
        }

        public static void LogError(object message, UnityEngine.Object context)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }
            GameDebug.LogError(message, context);
        }

        public static void Release()
        {
            Ins = null;
        }

        public static SkillLog Instance
        {
            get
            {
                if (Ins == null)
                {
                    Ins = new SkillLog();
                }
                return Ins;
            }
        }


        /// <summary>
        /// Math.Abs shows the size of the damage whatever its sign, e.g. -120 logs 120;
        /// int.MinValue would make Math.Abs throw OverflowException. Neither army is checked for
        /// null here.
        /// </summary>
        public static void LogBaoJi(Army releaser, Army target, int damage)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }

            string colorLog = string.Format("[Id:{0} 名字:{1}] 对 [Id:{2} 名字:{3}]进行了暴击,伤害： {4}", releaser.Id, releaser.Name, target.Id, target.Name, Math.Abs(damage));
            LogWarining(colorLog.GetColorLog(Color.green));
        }

        /// <summary>
        /// The target is named first as the one that dodged, so the message reverses the parameter
        /// order; the three immune helpers below follow the same order.
        /// </summary>
        public static void LogShanBi(Army releaser, Army target)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }
            string colorLog = string.Format("[Id:{0} 名字:{1}]  闪避了 [Id:{2} 名字:{3}] 的普通攻击", target.Id, target.Name, releaser.Id, releaser.Name);
            LogWarining(colorLog.GetColorLog(Color.green));
        }

        public static void LogImmuneAll(Army releaser, Army target)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }
            string colorLog = string.Format("[Id:{0} 名字:{1}]  免疫了 [Id:{2} 名字:{3}] 的所有攻击", target.Id, target.Name, releaser.Id, releaser.Name);
            LogWarining(colorLog.GetColorLog(Color.green));
        }

        public static void LogImmuneNormalAttack(Army releaser, Army target)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }

            string colorLog = string.Format("[Id:{0} 名字:{1}]  免疫了 [Id:{2} 名字:{3}] 的普通攻击", target.Id, target.Name, releaser.Id, releaser.Name);
            LogWarining(colorLog.GetColorLog(Color.green));
        }

        public static void LogImmuneSkillAttack(Army releaser, Army target)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }
            string colorLog = string.Format("[Id:{0} 名字:{1}] 免疫了 [Id:{2} 名字:{3}] 的技能攻击", target.Id, target.Name, releaser.Id, releaser.Name);
            LogWarining(colorLog.GetColorLog(Color.green));
        }

        /// <summary>
        /// The sign of realHpChange picks the wording: above zero is logged as healing, zero or
        /// below as damage, and the absolute value is shown. Example: -80 logs damage 80, and 30
        /// logs healing 30. Normal attacks are green and skill attacks cyan.
        /// </summary>
        public static void LogDamage(Army releaser, Army target, bool isNormalAttack, int realHpChange)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }

            if (releaser == null || target == null)
            {
                return;
            }

            string attackType = "技能攻击";
            Color color = Color.cyan;

            if (isNormalAttack)
            {
                attackType = "普通攻击";
                color = Color.green;
            }

            string realAttackText = "实际伤害，数值： ";
            if (realHpChange > 0)
            {
                realAttackText = "实际治疗，数值： ";
            }

            string colorLog = string.Format("{0}: [Id:{1} 名字:{2}]  对 [Id:{3} 名字:{4}] {5} {6}", attackType, releaser.Id, releaser.Name, target.Id, target.Name, realAttackText, Math.Abs(realHpChange));
            LogWarining(colorLog.GetColorLog(color));
        }

        /// <summary>
        /// Skips logging when either army is null or either has a non-zero SoliderId. Otherwise it
        /// looks up the buff's config to show its duration, name, prompt and type.
        /// </summary>
        public static void LogBuff(Army releaser, Army target, int buffCfgId)
        {
            if (Singleton<Setting.Settings>.Instance.DisableSkillLog)
            {
                return;
            }

            if (releaser == null || target == null)
            {
                return;
            }

            if (releaser.SoliderId != 0 || target.SoliderId != 0)
            {
                //兵Buff不出日志
                return;
            }

            // && binds tighter than ||, so this is true exactly when both armies have the same
            // IsAttacker value. Same-side buffs are worded as released, cross-side ones as added.
            var bothAtk = releaser.IsAttacker && target.IsAttacker || (!releaser.IsAttacker && !target.IsAttacker);
            var addType = "增加了";
            if (bothAtk)
            {
                addType = "释放了";
            }

            var cfg = CfgGenericity<SkillBuffCfg>.Get(buffCfgId);
            var contentStr = string.Format("时间：{0}s， 名称：{1}, 功能：{2}, 类型: {3}", cfg.Duration, cfg.Name, cfg.Prompt, cfg.buffType);
            var colorLog = string.Format("[Id:{0} 名字:{1}]  给 [Id:{2} 名字:{3}] {4} Buff,  Id：{5}，内容[ {6} ]", releaser.Id, releaser.Name, target.Id, target.Name, addType, buffCfgId, contentStr);
            LogWarining(colorLog.GetColorLog(Color.green));
        }
    }
}
