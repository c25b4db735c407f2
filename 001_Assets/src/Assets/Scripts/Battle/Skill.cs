using System;
using System.Collections.Generic;
using Assets.Scripts.Battle.Handlers;
using Assets.Scripts.BattleView;
using Assets.Scripts.NetMsg.Battle.Msg;
using cfg;
using GameServer.Proto.Commom;
using UnityEngine;

using Assets.Scripts.Battle.BattleLogic;

using GameServer.Proto.Protocol;

namespace Assets.Scripts.Battle
{
    public class Skill
    {
        protected readonly Army SelfArmy;
        protected readonly int _mCfgId;

        public SkillCfg SkillCfgClone;
        protected readonly SkillData CurrentSkillData;
        public delegate bool AskContinueAttackNotResetCd();
        public AskContinueAttackNotResetCd IsContinueAttackNotResetCd;

        private float _cd;
        private float _cdChange;
        private float _endCoolTime;

        private float _cdRecoverSpeed;

        public class Effects
        {
            private List<IEffect> _mEffects;
            private Army _mCurrentArmy;
            public Effects()
            {
            }
            public void Init(Army currentArmy)
            {
                _mEffects = new List<IEffect>();
                _mCurrentArmy = currentArmy;
            }

            public void AddEffect(IEffect effect)
            {
                _mEffects.Add(effect);
            }

            public void Release()
            {
                foreach (IEffect effect in _mEffects)
                {
                    effect.Detach(_mCurrentArmy);
                }

                _mEffects.Clear();
                _mEffects = null;
            }

            ~Effects()
            {
            }
        }

        public Skill(bool isNormal, int id, Army selfArmy)
        {
            _cdRecoverSpeed = 1.0f;

            IsNormallSkill = isNormal;
            _mCfgId = id;
            SelfArmy = selfArmy;

            if (IsNormallSkill)
            {
                NormalSkillCfg tmp = SkillCfgs.Get(id) as NormalSkillCfg;
                if (tmp == null)
                {
                    GameDebug.LogError("--->Skill.Skill.SkillId: " + id + ",ArmyId: " + SelfArmy.Id + ",ArmyName: " + SelfArmy.Name);
                    return;
                }
                SkillCfgClone = tmp.Clone();
                Cd = SelfArmy.getValue(ArmyPropertyType.AumCd);
            }
            else
            {
                ActiveSkillCfg tmp = SkillCfgs.Get(id) as ActiveSkillCfg;
                if (tmp == null)
                {
                    GameDebug.LogError("--->Skill.Skill.SkillId: " + id + ",ArmyId: " + SelfArmy.Id + ",ArmyName: " + SelfArmy.Name);
                    return;
                }
                SkillCfgClone = tmp.Clone();
                Cd = SelfArmy.getValue(ArmyPropertyType.BdCd);
            }

            CurrentSkillData = new SkillData();
            foreach (var one in SkillCfgClone.SkillBases)
            {
                CurrentSkillData.SkillBaseTargets[one.CfgId] = new BetterList<Army>();
            }
            foreach (var one in SkillCfgClone.SkillBuffs)
            {
                CurrentSkillData.SkillBuffTargets[one.CfgId] = new BetterList<Army>();
            }
        }

        /// <summary>
        /// 是否是普通攻击技能
        /// </summary>
        public bool IsNormallSkill
        {
            get;
            protected set;
        }

        public virtual void Run(Army selectedTarget)
        {
            throw new NotImplementedException("skill run is null.");
        }

        public void Tick(float time)
        {
            if (_endCoolTime < 0)
            {
                return;
            }

            if (time < _endCoolTime)
            {
                return;
            }

            _endCoolTime = -1;
            if (!IsNormallSkill)
            {
                SkillCoolEnd end = new SkillCoolEnd();
                end.ArmyId = SelfArmy.Id;
                Battle.Instance.AddScript(BattleScript.BattleScriptType_SkillCoolEnd, end);
            }
        }

        protected int Perform(bool normalSkill)
        {
            PerformSkill data = new PerformSkill();
            data.ArmyId = SelfArmy.Id;
            data.SkillId = SkillCfgClone.CfgId;
            data.ActionEffect = SkillCfgClone.ActionEffect;
            data.IsNormal = IsNormallSkill;
            data.FirstShowEffectArmyIds.Clear();
            data.FirstShowEffectArmyIds.AddRange(CurrentSkillData.FirstShowEffectArmyIds);
            Battle.Instance.AddScript(BattleScript.BattleScriptType_PreformSkill, data);

            // 处理技能作用范围
            foreach (var skillBaseCfg in SkillCfgClone.SkillBases)
            {
                BetterList<Army> targets = CurrentSkillData.SkillBaseTargets[skillBaseCfg.CfgId];
                PerformSkillBase(normalSkill, targets, skillBaseCfg, data);
            }

            //处理技能BUFF
            foreach (var skillBuffCfg in SkillCfgClone.SkillBuffs)
            {
                BetterList<Army> targets = CurrentSkillData.SkillBuffTargets[skillBuffCfg.CfgId];
                PerformSkillBuff(targets, skillBuffCfg, data);
            }

            PerformSkillEnd end = new PerformSkillEnd();
            end.ReleaserId = SelfArmy.Id;
            Battle.Instance.AddScript(BattleScript.BattleScriptType_PerformSkillEnd, end);

            RunSkillInfo runSkillInfo = new RunSkillInfo();
            runSkillInfo.Releaser = data.ArmyId;
            runSkillInfo.SkillId = data.SkillId;
            runSkillInfo.Time = Battle.DurationTimeOfCombat - Battle.Instance.StartTime;
            runSkillInfo.Targets = new List<long>();
            for (int i = 0, imax = data.SkillBaseTargets.Count; i < imax; ++i)
            {
                runSkillInfo.Targets.Add(data.SkillBaseTargets[i].Id);
            }

            if (data.SkillBaseTargets.Count > 0)
            {
                return data.SkillBaseTargets[0].HpChange;
            }

            return 0;
        }

        private void PerformSkillBuff(BetterList<Army> targets, SkillBuffCfg skillBuffCfg, PerformSkill data)
        {
            foreach (var army in targets)
            {
                // 不能作用在死的对象上
                if (army == null || army.IsDead())
                {
                    GameDebug.LogError("[battle]skill target is dead, skillId=" + SkillCfgClone.CfgId + ", current: " + army);
                    continue;
                }

                int buffId = army.AddStatus(SelfArmy, skillBuffCfg);
                if (buffId != 0)
                {
                    PerformSkillBuffResult result = new PerformSkillBuffResult();
                    result.Id = army.Id;
                    result.BuffId = buffId;
                    data.SkillBuffTargets.Add(result);
                }

                PerformSkillBaseResult targetData = new PerformSkillBaseResult();
                targetData.Id = army.Id;
                targetData.SkillBaseOrBuffBaseCfgId = skillBuffCfg.CfgId;
                data.SkillBaseTargets.Add(targetData);
            }
        }

        // 技能作用的具体表现：比如伤害等
        protected virtual void PerformSkillBase(bool isNormalSkill, BetterList<Army> targets, SkillBaseCfg skillBaseCfg, PerformSkill data)
        {
        }

        public float Cd
        {
            get
            {
                if (!IsNormallSkill)
                {
                    return SelfArmy.getValue(ArmyPropertyType.BdCd);
                }

                return SelfArmy.getValue(ArmyPropertyType.AumCd);
            }
            private set
            {
                _cd = value;
            }
        }

        public void ChangeCurrentCoolCd(int fixedShiQiValue)
        {
            if (_endCoolTime < 0)
            {
                return;
            }

            float changeCdValue = PublicFun.Shiqi2Cd(fixedShiQiValue);
            _endCoolTime -= changeCdValue;
            if (_endCoolTime < 0)
            {
                _endCoolTime = 0;
            }
        }

        public void ChangeCurrentCoolCdFromCd(float changeCdValue)
        {
            if (_endCoolTime < 0)
            {
                return;
            }

            _endCoolTime -= changeCdValue;
            if (_endCoolTime < 0)
            {
                _endCoolTime = 0;
            }
        }

        public void SetCurrentNormalCoolCdEnd()
        {
            _endCoolTime = -1;
            SkillCoolEnd end = new SkillCoolEnd();
            end.ArmyId = SelfArmy.Id;
            Battle.Instance.AddScript(BattleScript.BattleScriptType_SkillCoolEnd, end);
        }

        public void SetCurrentSkillCoolCdEnd()
        {
            _endCoolTime = -1;

            SkillCoolEnd end = new SkillCoolEnd();
            end.ArmyId = SelfArmy.Id;
            Battle.Instance.AddScript(BattleScript.BattleScriptType_SkillCoolEnd, end);
        }

        public void ChangeCdRecoverSpeed(int percent)
        {
            float oldPercent = 1 - GetCdPercent();
            float oldSpeed = _cdRecoverSpeed;

            _cdRecoverSpeed = 1 / (1 + percent / 100.0f);

            if (oldPercent <= 0)
            {
                return;
            }

            float newCoolTime = oldPercent * Cd * _cdRecoverSpeed / oldSpeed;
            _endCoolTime = Battle.DurationTimeOfCombat + newCoolTime;
        }

        public float GetCdPercent()
        {
            if (_endCoolTime <= 0 || _endCoolTime <= Battle.DurationTimeOfCombat)
            {
                return 1.0f;
            }

            float percent = 1 - (_endCoolTime - Battle.DurationTimeOfCombat) / Cd;
            if (percent < 0)
            {
                percent = 0;
                GameDebug.LogWarning("--->Skill.GetCdPercent: percent < 0.0f. _endCoolTime: " + _endCoolTime + ", Battle.DurationTimeOfCombat: " + Battle.DurationTimeOfCombat);
            }
            return percent;
        }

        public void InitCd()
        {
            _endCoolTime = Battle.DurationTimeOfCombat + Cd - SelfArmy.Cfg.InitCd - SelfArmy.InitCdChange - SelfArmy.InitCdChangeOnce;
            if (!IsNormallSkill)
            {
                SelfArmy.ChangeInitCd(-PublicFun.Cd2Shiqi(SelfArmy.Cfg.InitCd));
            }

            if (_endCoolTime < 0)
            {
                _endCoolTime = 0;
            }

            if (!IsNormallSkill && SelfArmy.IsAttacker == Battle.Instance.SelfIsAttacker && !SelfArmy.IsBackup)
            {
                SkillCoolBegin begin = new SkillCoolBegin();
                begin.ArmyId = SelfArmy.Id;
                begin.CoolTime = Cd;
                Battle.Instance.AddScript(BattleScript.BattleScriptType_SkillCoolBegin, begin);
            }
        }

        public void ResetCdRecoverSpeed()
        {
            _cdRecoverSpeed = 1.0f;
        }

        public void ResetCd()
        {
            float oldCd = Cd;

            if (!IsNormallSkill)
            {
                oldCd = Cd * (1 - SelfArmy.RecoverCdPercent / 100.0f);
            }

            _endCoolTime = Battle.DurationTimeOfCombat + Cd;

            if (!IsNormallSkill && SelfArmy.IsAttacker == Battle.Instance.SelfIsAttacker && !SelfArmy.IsBackup)
            {
                SkillCoolBegin begin = new SkillCoolBegin();
                begin.ArmyId = SelfArmy.Id;
                begin.CoolTime = oldCd;
                Battle.Instance.AddScript(BattleScript.BattleScriptType_SkillCoolBegin, begin);
            }
        }

        // 获得技能施放者
        public Army GetReleaser()
        {
            return SelfArmy;
        }

        // 获得目标中的第一个
        public Army GetFirstTarget()
        {
            foreach (var current in CurrentSkillData.SkillBaseTargets.Values)
            {
                foreach (var target in current)
                {
                    return target;
                }
            }

            foreach (var current in CurrentSkillData.SkillBuffTargets.Values)
            {
                foreach (var target in current)
                {
                    return target;
                }
            }

            return null;
        }

        public bool IsReady()
        {
            return _endCoolTime <= 0;
        }

        // 询问IForbidBaoJi的handler，是否不能暴击
        protected bool ForbidBaoJi(Army releaser, Army target)
        {
            bool forbid = false;
            foreach (IForbidBaoJi handler in releaser.getHandlers<IForbidBaoJi>())
            {
                forbid = handler.Forbid(releaser, target, this);
                if (!forbid)
                {
                    break;
                }
            }

            return forbid;
        }

        protected void ClearAllTargets()
        {
            foreach (var pair in CurrentSkillData.SkillBaseTargets)
            {
                pair.Value.Clear();
            }

            foreach (var pair in CurrentSkillData.SkillBuffTargets)
            {
                pair.Value.Clear();
            }
        }

        public void ShowTargetsSelectEffects()
        {
            foreach (var skillBaseCfg in SkillCfgClone.SkillBases)
            {
                BetterList<Army> selectedTargets = new BetterList<Army>();
                Battle.SelectValidTarget(skillBaseCfg.Condition, SelfArmy, ref selectedTargets);
                ShowTargetsSelectEffects(skillBaseCfg.TargetRange, selectedTargets);

                if (skillBaseCfg.TargetRange.RangeType != SkillRangeType.One && !IsNormallSkill)
                {
                    if (selectedTargets.size == 1)
                    {
                        Battle.SelectValidTargetEx(skillBaseCfg.SecondCondition, skillBaseCfg.TargetRange,
                            selectedTargets[0], ref selectedTargets, SelfArmy);
                    }
                }

                foreach (var target in selectedTargets)
                {
                    BattleEvent.OnArmyShowHeadArrow(target.Id, true);
                }
            }

            foreach (var skillBuffCfg in SkillCfgClone.SkillBuffs)
            {
                BetterList<Army> selectedTargets = new BetterList<Army>();
                Battle.SelectValidTarget(skillBuffCfg.Condition, SelfArmy, ref selectedTargets);
                ShowTargetsSelectEffects(skillBuffCfg.TargetRange, selectedTargets);

                if (skillBuffCfg.TargetRange.RangeType != SkillRangeType.One && !IsNormallSkill)
                {
                    if (selectedTargets.size == 1)
                    {
                        Battle.SelectValidTargetEx(skillBuffCfg.SecondCondition, skillBuffCfg.TargetRange,
                            selectedTargets[0], ref selectedTargets, SelfArmy);
                    }
                }

                foreach (var target in selectedTargets)
                {
                    BattleEvent.OnArmyShowHeadArrow(target.Id, true);
                }
            }
        }

        private void ShowTargetsSelectEffects(SkillRangeContext targetRange, BetterList<Army> selectedTargets)
        {
            if (selectedTargets == null || selectedTargets.size == 0)
            {
                return;
            }

            switch ((SkillRangeType)targetRange.RangeType)
            {
                // 列
                case SkillRangeType.LineY:
                    {
                        foreach (var target in selectedTargets)
                        {
                            ArmyView3D armyView = ArmyView3DMgr.Instance.GetArmyView3D(target.Id);
                            if (armyView != null)
                            {
                                float length = targetRange.Arg1 * 0.1f + 2 * Consts.ArmysInterval * 0.1f;
                                armyView.SkillTargetEffectVisible(true, length);
                            }
                        }
                        break;
                    }
            }
        }

        public void SelectValidTargets(Army selectedTarget)
        {
            CurrentSkillData.FirstShowEffectArmyIds.Clear();
            foreach (var skillBaseCfg in SkillCfgClone.SkillBases)
            {
                CurrentSkillData.SkillBaseTargets[skillBaseCfg.CfgId].Clear();
                // 将原有的范围数据备份
                SkillRangeContext oldTargetRange = skillBaseCfg.TargetRange;

                BetterList<Army> selectedTargets = CurrentSkillData.SkillBaseTargets[skillBaseCfg.CfgId];
                Battle.SelectValidTarget(skillBaseCfg.Condition, selectedTarget, ref selectedTargets);

                // 先根据扩展选择算法选择
                if (skillBaseCfg.TargetRange.RangeType != SkillRangeType.One && !IsNormallSkill)
                {
                    if (selectedTargets.size == 1)
                    {
                        Army target = selectedTargets[0];
                        CurrentSkillData.FirstShowEffectArmyIds.Add(target.Id);
                        Battle.SelectValidTargetEx(skillBaseCfg.SecondCondition, oldTargetRange, target,
                            ref selectedTargets, SelfArmy);

                    }
                }
#if UNITY_EDITOR
                Debug.Log("--->Skill.SelectValidTargets.SkillBaseTargets.size: " + selectedTargets.size + ", SkillBaseCfgId: " + skillBaseCfg.CfgId);
#endif
            }

            foreach (var skillBuffCfg in SkillCfgClone.SkillBuffs)
            {
                // 将原有的范围数据备份
                SkillRangeContext oldTargetRange = skillBuffCfg.TargetRange;

                BetterList<Army> selectedTargets = CurrentSkillData.SkillBuffTargets[skillBuffCfg.CfgId];
                Battle.SelectValidTarget(skillBuffCfg.Condition, selectedTarget, ref selectedTargets);

                // 先根据扩展选择算法选择
                if (skillBuffCfg.TargetRange.RangeType != SkillRangeType.One && !IsNormallSkill)
                {
                    if (selectedTargets.size == 1)
                    {
                        Army target = selectedTargets[0];
                        if (CurrentSkillData.FirstShowEffectArmyIds.Count == 0 ||
                            !CurrentSkillData.FirstShowEffectArmyIds.Contains(target.Id))
                        {
                            CurrentSkillData.FirstShowEffectArmyIds.Add(target.Id);
                        }
                        Battle.SelectValidTargetEx(skillBuffCfg.SecondCondition, oldTargetRange, target,
                            ref selectedTargets, SelfArmy);
                    }
                }
#if UNITY_EDITOR
                Debug.Log("--->Skill.SelectValidTargets.SkillBuffTargets.size: " + selectedTargets.size + ", SkillBuffCfgId: " + skillBuffCfg.CfgId);
#endif
            }
        }

        public int CfgId { get { return _mCfgId; } }

        /// <summary>
        /// 给已经存在的主动技能，增加一个skillBuff。
        /// </summary>
        /// <param name="skillBuffCfgId"></param>
        public void AddBuffToActiveSkill(int skillBuffCfgId)
        {
            SkillBuffCfg skillBuffCfg = CfgGenericity<SkillBuffCfg>.Get(skillBuffCfgId);
            if (skillBuffCfg != null)
            {
                SkillCfgClone.SkillBuffs.Add(skillBuffCfg);
                CurrentSkillData.SkillBuffTargets[skillBuffCfgId] = new BetterList<Army>();
            }
        }

        /// <summary>
        /// 给已经存在的主动技能，移除一个自定义Buff。
        /// </summary>
        /// <param name="skillBuffCfgId"></param>
        public void RemoveBuffFromActiveSkill(int skillBuffCfgId)
        {
            for (int i = 0; i < SkillCfgClone.SkillBuffs.Count; i++)
            {
                if (SkillCfgClone.SkillBuffs[i].CfgId == skillBuffCfgId)
                {
                    SkillCfgClone.SkillBuffs.Remove(SkillCfgClone.SkillBuffs[i]);
                    CurrentSkillData.SkillBuffTargets.Remove(skillBuffCfgId);
                    break;
                }
            }
        }

        public void AddSkillBaseToActiveSkill(int skillBaseCfgId)
        {
            SkillBaseCfg skillBaseCfg = CfgGenericity<SkillBaseCfg>.Get(skillBaseCfgId);
            if (skillBaseCfg != null)
            {
                SkillCfgClone.SkillBases.Add(skillBaseCfg);
                CurrentSkillData.SkillBaseTargets[skillBaseCfgId] = new BetterList<Army>();
            }
        }

        public void RemoveSkillBaseFromActiveSkill(int skillBaseCfgId)
        {
            for (int i = 0; i < SkillCfgClone.SkillBases.Count; i++)
            {
                if (SkillCfgClone.SkillBases[i].CfgId == skillBaseCfgId)
                {
                    SkillCfgClone.SkillBases.Remove(SkillCfgClone.SkillBases[i]);
                    CurrentSkillData.SkillBaseTargets.Remove(skillBaseCfgId);
                    break;
                }
            }
        }

        public void AddSkillBaseEffectParams(SkillEffectParams skillEffectParams)
        {
            if (SkillCfgClone.SkillBases.Count > 0)
            {
                SkillCfgClone.SkillBases[0].EffectParams.Add(skillEffectParams);
            }
        }

        public void RemoveSkillBaseEffectParams(SkillEffectParams skillEffectParams)
        {
            if (SkillCfgClone.SkillBases.Count > 0)
            {
                List<SkillEffectParams> skillEffectParamsList = SkillCfgClone.SkillBases[0].EffectParams;
                for (int i = 0; i < skillEffectParamsList.Count; ++i)
                {
                    if (skillEffectParamsList[i].Equals(skillEffectParams))
                    {
                        skillEffectParamsList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        public void AddSkillBuffEffectParams(SkillEffectParams skillEffectParams)
        {
            if (SkillCfgClone.SkillBuffs.Count > 0)
            {
                SkillCfgClone.SkillBuffs[0].EffectParams.Add(skillEffectParams);
            }
        }

        public void RemoveSkillBuffEffectParams(SkillEffectParams skillEffectParams)
        {
            if (SkillCfgClone.SkillBuffs.Count > 0)
            {
                List<SkillEffectParams> skillEffectParamsList = SkillCfgClone.SkillBuffs[0].EffectParams;
                for (int i = 0; i < skillEffectParamsList.Count; ++i)
                {
                    if (skillEffectParamsList[i].Equals(skillEffectParams))
                    {
                        skillEffectParamsList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        #region 给普攻增加skillBuff

        /// <summary>
        /// 给普通攻击，增加一个skillBuff。
        /// </summary>
        /// <param name="skillBuffCfgId"></param>
        public void AddBuffToNormalSkill(int skillBuffCfgId)
        {
            SkillBuffCfg skillBuffCfg = CfgGenericity<SkillBuffCfg>.Get(skillBuffCfgId);
            if (skillBuffCfg != null)
            {
                SkillCfgClone.SkillBuffs.Add(skillBuffCfg);
                CurrentSkillData.SkillBuffTargets[skillBuffCfgId] = new BetterList<Army>();
            }
        }

        /// <summary>
        /// 给普通攻击，移除一个自定义Buff。
        /// </summary>
        /// <param name="skillBuffCfgId"></param>
        public void RemoveBuffFromNormalSkill(int skillBuffCfgId)
        {
            for (int i = 0; i < SkillCfgClone.SkillBuffs.Count; i++)
            {
                if (SkillCfgClone.SkillBuffs[i].CfgId == skillBuffCfgId)
                {
                    SkillCfgClone.SkillBuffs.Remove(SkillCfgClone.SkillBuffs[i]);
                    CurrentSkillData.SkillBuffTargets.Remove(skillBuffCfgId);
                    break;
                }
            }
        }

        public void AddSkillBaseToNormalSkill(int skillBaseCfgId)
        {
            SkillBaseCfg skillBaseCfg = CfgGenericity<SkillBaseCfg>.Get(skillBaseCfgId);
            if (skillBaseCfg != null)
            {
                SkillCfgClone.SkillBases.Add(skillBaseCfg);
                CurrentSkillData.SkillBaseTargets[skillBaseCfgId] = new BetterList<Army>();
            }
        }

        public void RemoveSkillBaseFromNormalSkill(int skillBaseCfgId)
        {
            for (int i = 0; i < SkillCfgClone.SkillBases.Count; i++)
            {
                if (SkillCfgClone.SkillBases[i].CfgId == skillBaseCfgId)
                {
                    SkillCfgClone.SkillBases.Remove(SkillCfgClone.SkillBases[i]);
                    CurrentSkillData.SkillBaseTargets.Remove(skillBaseCfgId);
                    break;
                }
            }
        }

        #endregion
    }
}
