/*
 * Turns battle effect config entries into effect objects: it maps each config id to a factory
 * delegate, then calls that factory on demand. Init first builds a temporary table from each
 * effect class's simple type name to its static CreateObject method. It then walks every
 * BattleEffectCfg entry and resolves the entry's ClassName against that table. The resolved
 * factory is stored under the entry's CfgId in the shared effects dictionary. CreateEffect later
 * reads that dictionary, so Init must run before any effect is created. Init also creates a
 * SkillLog, and Releaser tears the log down through SkillLog's static Release.
 */
using System; 
using System.Collections.Generic;
using static GameDebug;
using cfg;


namespace Assets.Scripts.Battle
{
    /// <summary>
    /// 技能效果管理器
    /// </summary>
    public sealed class EffectManager : Singleton<EffectManager>
    {
        /// <summary>
        /// Maps a config id to the factory for its effect class, and Init fills it. Several ids can
        /// point at the same delegate when their config entries name the same ClassName. For
        /// example, ids 1001 and 1002 that both name ChangeProperty share
        /// ChangeProperty.CreateObject. The field is public and Init never clears it, so entries
        /// added elsewhere stay side by side with the config-driven ones.
        /// </summary>
        public Dictionary<int, EffectMaker> effects = new Dictionary<int, EffectMaker>();
        /// <summary>
        /// Init creates and initialises this log after all effects are registered. Releaser calls
        /// the static SkillLog.Release rather than a method on this instance.
        /// </summary>
        private SkillLog _mSkillLog;

        /// <summary>
        /// Looks up the factory for a config id and invokes it with the given argument list,
        /// returning whatever IEffect it builds. The list goes to the factory unchanged, and each
        /// effect class's CreateObject decides how many values it reads and what they mean. Each
        /// call invokes the factory again.
        /// </summary>
        public IEffect CreateEffect(int id, List<float> args)
        {
            // The dictionary indexer throws KeyNotFoundException when the id is absent. That
            // happens if Init has not run yet, or if no BattleEffectCfg entry carries this CfgId.
            EffectMaker eMaker = effects[id];
            return eMaker(args);
        }

        /// <summary>
        /// Builds the id-to-factory map from the loaded effect config, then starts the skill log.
        /// BattleEffectCfg data must be available before this runs. The effects dictionary is never
        /// cleared, so a second call re-adds the same CfgIds and throws ArgumentException on the
        /// first duplicate.
        /// </summary>
        public void Init()
        {
            // The name-to-factory table lives only for the length of Init. Once each config entry
            // has been resolved, only the int-keyed effects dictionary remains.
            Dictionary<string, EffectMaker> effectMakers
                = new Dictionary<string, EffectMaker>();
            RegisEffects(effectMakers);

            // The loop reads only the Values and keys the result by item.CfgId, not by this
            // dictionary's own key. The stored id is therefore whatever each config object
            // reports.
            Dictionary<int, BattleEffectCfg> effectCfgs
                = BattleEffectCfg.GetAll();
            foreach (var item in effectCfgs.Values)
            {
                EffectMaker maker = null;
                // The lookup uses the default string comparer, which is ordinal and
                // case-sensitive. A config ClassName of "Dizzy" resolves to
                // Effects.Dizzy.CreateObject, while "dizzy" or a namespaced "Effects.Dizzy" does
                // not. An unmatched name aborts Init with an exception. Entries handled before it
                // stay in effects, and the SkillLog below is never created.
                if (!effectMakers.TryGetValue(item.ClassName, out maker))
                {
                    throw new Exception("[effect]unknown effect name " + item.ClassName);
                }
                // Add, unlike indexer assignment, throws ArgumentException when a CfgId is already
                // present. Two config entries with the same CfgId therefore stop Init instead of
                // one silently replacing the other.
                effects.Add(item.CfgId, maker);
            }

            // The log is set up only after every config entry has resolved. Any failure in the
            // loop above therefore leaves _mSkillLog null.
            _mSkillLog = new SkillLog();
            _mSkillLog.Init();
        }

        /// <summary>
        /// Only releases the static SkillLog state. The effects map and _mSkillLog are left as they
        /// are, so calling Init again afterwards would collide with the ids already stored.
        /// </summary>
        public void Releaser()
        {
            SkillLog.Release();
        }

        /// <summary>
        /// Registers every known effect class under its simple type name. typeof(T).Name has no
        /// namespace, so config ClassName values must be the bare class name, e.g. "NormalAttack".
        /// Each right-hand side is a method group converted to EffectMaker, so every CreateObject
        /// must be static, take a List&lt;float&gt; and return something assignable to IEffect. The
        /// indexer assignment overwrites rather than throws, so a repeated name would keep the last
        /// delegate. To add an effect, register its class here and name it in the config.
        /// </summary>
        private void RegisEffects(Dictionary<string, EffectMaker> effectMakers)
        {
            // Using typeof(...).Name instead of a string literal keeps the key in step with the
            // class name when the class is renamed. The config data must be renamed to match, or
            // Init will throw for that entry.
            effectMakers[typeof(Effects.NormalAttack).Name] = Effects.NormalAttack.CreateObject;
            effectMakers[typeof(Effects.SkillBaseDamageScale).Name] = Effects.SkillBaseDamageScale.CreateObject;
            effectMakers[typeof(Effects.SkillBaseDamageScaleInRectangle).Name] = Effects.SkillBaseDamageScaleInRectangle.CreateObject;
            effectMakers[typeof(Effects.MoreThanOnceSkillPerformAtTargetDie).Name] = Effects.MoreThanOnceSkillPerformAtTargetDie.CreateObject;
            effectMakers[typeof(Effects.SkillFinalDamageScale).Name] = Effects.SkillFinalDamageScale.CreateObject;
            effectMakers[typeof(Effects.RealDamageScaleByPropertyWithSelect).Name] = Effects.RealDamageScaleByPropertyWithSelect.CreateObject;
            effectMakers[typeof(Effects.RealDamageScaleByPropertyForSkillHasNoBaseWithSelect).Name] = Effects.RealDamageScaleByPropertyForSkillHasNoBaseWithSelect.CreateObject;
            effectMakers[typeof(Effects.RealDamageByActiveSkillEffect).Name] = Effects.RealDamageByActiveSkillEffect.CreateObject;
            effectMakers[typeof(Effects.RealDamageScaleByProperty).Name] = Effects.RealDamageScaleByProperty.CreateObject;
            effectMakers[typeof(Effects.RealDamageScaleByPropertyForSkillHasNoBase).Name] = Effects.RealDamageScaleByPropertyForSkillHasNoBase.CreateObject;
            effectMakers[typeof(Effects.SkillBaseDamageScaleInVariousShape).Name] = Effects.SkillBaseDamageScaleInVariousShape.CreateObject;
            effectMakers[typeof(Effects.SkillBaseDamageScaleInVariousShapeAtNormalAttack).Name] = Effects.SkillBaseDamageScaleInVariousShapeAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.NormalSkillDamageInVariousShape).Name] = Effects.NormalSkillDamageInVariousShape.CreateObject;
            effectMakers[typeof(Effects.ChangeProperty).Name] = Effects.ChangeProperty.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyHpMax).Name] = Effects.ChangePropertyHpMax.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyFixed).Name] = Effects.ChangePropertyFixed.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyWithSelect).Name] = Effects.ChangePropertyWithSelect.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyFixedWithSelect).Name] = Effects.ChangePropertyFixedWithSelect.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyLastToDie).Name] = Effects.ChangePropertyLastToDie.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyFixedLastToDie).Name] = Effects.ChangePropertyFixedLastToDie.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyWithAddition).Name] = Effects.ChangePropertyWithAddition.CreateObject;
            effectMakers[typeof(Effects.ChangePropertyFixedWithAddition).Name] = Effects.ChangePropertyFixedWithAddition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyAtTargetDie).Name] = Effects.ChangeSelfPropertyAtTargetDie.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyAtTargetHpCondition).Name] = Effects.ChangeSelfPropertyAtTargetHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyAtSelfHpCondition).Name] = Effects.ChangeSelfPropertyAtSelfHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertySingleAtSelfHpCondition).Name] = Effects.ChangeSelfPropertySingleAtSelfHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyFixedSingleAtSelfHpCondition).Name] = Effects.ChangeSelfPropertyFixedSingleAtSelfHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyFixedAtSelfHpCondition).Name] = Effects.ChangeSelfPropertyFixedAtSelfHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeTargetPropertyAtSelfHpCondition).Name] = Effects.ChangeTargetPropertyAtSelfHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeTargetPropertyAtTargetHpCondition).Name] = Effects.ChangeTargetPropertyAtTargetHpCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyAtTargetPropertyCondition).Name] = Effects.ChangeSelfPropertyAtTargetPropertyCondition.CreateObject;  
            effectMakers[typeof(Effects.ChangeSelfPropertyFixedAtTargetPropertyCondition).Name] = Effects.ChangeSelfPropertyFixedAtTargetPropertyCondition.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyAtTargetStatus).Name] = Effects.ChangeSelfPropertyAtTargetStatus.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfPropertyFixedAtTargetStatus).Name] = Effects.ChangeSelfPropertyFixedAtTargetStatus.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyAtAttack).Name] = Effects.MayChangePropertyAtAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeAttack).Name] = Effects.MayChangePropertyBeAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedBeAttack).Name] = Effects.MayChangePropertyFixedBeAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeSexAttack).Name] = Effects.MayChangePropertyBeSexAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeDamage).Name] = Effects.MayChangePropertyBeDamage.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeCrit).Name] = Effects.MayChangePropertyBeCrit.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeDodge).Name] = Effects.MayChangePropertyBeDodge.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyAtDodge).Name] = Effects.MayChangePropertyAtDodge.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyAtNormalAttack).Name] = Effects.MayChangePropertyAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedAtNormalAttack).Name] = Effects.MayChangePropertyFixedAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyAtNormalCrit).Name] = Effects.MayChangePropertyAtNormalCrit.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeNormalAttack).Name] = Effects.MayChangePropertyBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedBeNormalAttack).Name] = Effects.MayChangePropertyFixedBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeNormalSexAttack).Name] = Effects.MayChangePropertyBeNormalSexAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeNormalDamage).Name] = Effects.MayChangePropertyBeNormalDamage.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeNormalCrit).Name] = Effects.MayChangePropertyBeNormalCrit.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyBeNormalDodge).Name] = Effects.MayChangePropertyBeNormalDodge.CreateObject;
            // The factories from here to the end of the list are registered like the ones above.
            // Each one is keyed by its own class name and resolved the same way in Init.
            effectMakers[typeof(Effects.MayChangePropertyAtDie).Name] = Effects.MayChangePropertyAtDie.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedAtDie).Name] = Effects.MayChangePropertyFixedAtDie.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyAtActiveSkillAttackHasNoBase).Name] = Effects.MayChangePropertyAtActiveSkillAttackHasNoBase.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedAtActiveSkillAttackHasNoBase).Name] = Effects.MayChangePropertyFixedAtActiveSkillAttackHasNoBase.CreateObject;
            effectMakers[typeof(Effects.AddBuffToTargetAtActiveSkillAttackHasNoBase).Name] = Effects.AddBuffToTargetAtActiveSkillAttackHasNoBase.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertySingleBeNormalAttack).Name] = Effects.MayChangePropertySingleBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertySingleAtNormalAttack).Name] = Effects.MayChangePropertySingleAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertySingleAtAttack).Name] = Effects.MayChangePropertySingleAtAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedSingleBeNormalAttack).Name] = Effects.MayChangePropertyFixedSingleBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedSingleBeAttack).Name] = Effects.MayChangePropertyFixedSingleBeAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyOnceAtNormalAttack).Name] = Effects.MayChangePropertyOnceAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedOnceAtNormalAttack).Name] = Effects.MayChangePropertyFixedOnceAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedOnceBeNormalAttack).Name] = Effects.MayChangePropertyFixedOnceBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyByHpChanged).Name] = Effects.MayChangePropertyByHpChanged.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedByHpChanged).Name] = Effects.MayChangePropertyFixedByHpChanged.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertyFixedAtAttack).Name] = Effects.MayChangePropertyFixedAtAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertySingleAtNormalAttackByTargetStatus).Name] = Effects.MayChangePropertySingleAtNormalAttackByTargetStatus.CreateObject;
            effectMakers[typeof(Effects.MayChangePropertySingleAtAttackByTargetStatus).Name] = Effects.MayChangePropertySingleAtAttackByTargetStatus.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtNormalAttack).Name] = Effects.MayChangeHpAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpBeNormalAttack).Name] = Effects.MayChangeHpBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtActiveSkillAttack).Name] = Effects.MayChangeHpAtActiveSkillAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtActiveSkillAttackHasNoBase).Name] = Effects.MayChangeHpAtActiveSkillAttackHasNoBase.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtDie).Name] = Effects.MayChangeHpAtDie.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtDieWithReleaserAlive).Name] = Effects.MayChangeHpAtDieWithReleaserAlive.CreateObject;
            effectMakers[typeof(Effects.ChangeHpPeriod).Name] = Effects.ChangeHpPeriod.CreateObject;
            effectMakers[typeof(Effects.ChangeSelfHpPeriod).Name] = Effects.ChangeSelfHpPeriod.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpBeCrit).Name] = Effects.MayChangeHpBeCrit.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtCrit).Name] = Effects.MayChangeHpAtCrit.CreateObject;
            effectMakers[typeof(Effects.ChangeHpByPropertyScaleForSpecifiedHero).Name] = Effects.ChangeHpByPropertyScaleForSpecifiedHero.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpByHp).Name] = Effects.MayChangeHpByHp.CreateObject;
            effectMakers[typeof(Effects.ChangeHpPeriodByPropertyAddtion).Name] = Effects.ChangeHpPeriodByPropertyAddtion.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtSkillAttack).Name] = Effects.MayChangeHpAtSkillAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpPeriodBeNormalAttack).Name] = Effects.MayChangeHpPeriodBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpPeriodAtNormalAttack).Name] = Effects.MayChangeHpPeriodAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.ChangeHpByNormalDamage).Name] = Effects.ChangeHpByNormalDamage.CreateObject;
            effectMakers[typeof(Effects.MayChangeHpAtTargetDieDuringSkillBuff).Name] = Effects.MayChangeHpAtTargetDieDuringSkillBuff.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillBaseParameter).Name] = Effects.ChangeSkillBaseParameter.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillBuffParameter).Name] = Effects.ChangeSkillBuffParameter.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillEffectParameter).Name] = Effects.ChangeSkillEffectParameter.CreateObject;
            effectMakers[typeof(Effects.AddBuffToSkill).Name] = Effects.AddBuffToSkill.CreateObject;
            effectMakers[typeof(Effects.AddSkillBaseToSkill).Name] = Effects.AddSkillBaseToSkill.CreateObject;
            effectMakers[typeof(Effects.AddSkillEffectParamsToSkillBase).Name] = Effects.AddSkillEffectParamsToSkillBase.CreateObject;
            effectMakers[typeof(Effects.AddSkillEffectParamsToSkillBuff).Name] = Effects.AddSkillEffectParamsToSkillBuff.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillSplitAttackContext).Name] = Effects.ChangeSkillSplitAttackContext.CreateObject;
            effectMakers[typeof(Effects.AddBuffToTargetAtActiveSkillAttack).Name] = Effects.AddBuffToTargetAtActiveSkillAttack.CreateObject;
            effectMakers[typeof(Effects.MayAddBuffToTargetAtNormalAttack).Name] = Effects.MayAddBuffToTargetAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayAddBuffToTargetBeNormalAttack).Name] = Effects.MayAddBuffToTargetBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.AddBuffToNormalSkill).Name] = Effects.AddBuffToNormalSkill.CreateObject;
            effectMakers[typeof(Effects.AddSkillBaseToNormalSkill).Name] = Effects.AddSkillBaseToNormalSkill.CreateObject;
            effectMakers[typeof(Effects.MayStealPropertyAtAttack).Name] = Effects.MayStealPropertyAtAttack.CreateObject;
            effectMakers[typeof(Effects.MayStealPropertyAtNormalAttack).Name] = Effects.MayStealPropertyAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayStealPropertyFixedAtNormalAttack).Name] = Effects.MayStealPropertyFixedAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MoreThanOnceDamage).Name] = Effects.MoreThanOnceDamage.CreateObject;
            effectMakers[typeof(Effects.MoreThanOnceDamageNormalSkill).Name] = Effects.MoreThanOnceDamageNormalSkill.CreateObject;
            effectMakers[typeof(Effects.RecoverHpIncreaseAtTargetHpUnder).Name] = Effects.RecoverHpIncreaseAtTargetHpUnder.CreateObject;
            effectMakers[typeof(Effects.DamagePartaker).Name] = Effects.DamagePartaker.CreateObject;
            effectMakers[typeof(Effects.Damage2BloodsuckingAtNormalAttack).Name] = Effects.Damage2BloodsuckingAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.DamageRebound).Name] = Effects.DamageRebound.CreateObject;
            effectMakers[typeof(Effects.ChangeDamageToTreatment).Name] = Effects.ChangeDamageToTreatment.CreateObject;
            effectMakers[typeof(Effects.RecoverHpByPropertyScale).Name] = Effects.RecoverHpByPropertyScale.CreateObject;
            effectMakers[typeof(Effects.Sneer).Name] = Effects.Sneer.CreateObject;
            effectMakers[typeof(Effects.SneerWithSelect).Name] = Effects.SneerWithSelect.CreateObject;
            effectMakers[typeof(Effects.AddImmune).Name] = Effects.AddImmune.CreateObject;
            effectMakers[typeof(Effects.MayImmuneAtNormalAttack).Name] = Effects.MayImmuneAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayImmuneAtSkillAttack).Name] = Effects.MayImmuneAtSkillAttack.CreateObject;
            effectMakers[typeof(Effects.MayAddImmuneToTargetBeNormalAttack).Name] = Effects.MayAddImmuneToTargetBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayAddImmuneToTargetAtNormalAttack).Name] = Effects.MayAddImmuneToTargetAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MaySetSkillCoolCdEndAtDie).Name] = Effects.MaySetSkillCoolCdEndAtDie.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillCoolCd).Name] = Effects.ChangeSkillCoolCd.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillCoolCdInRectangle).Name] = Effects.ChangeSkillCoolCdInRectangle.CreateObject;
            effectMakers[typeof(Effects.MayChangeSkillCoolCdAtNormalAttack).Name] = Effects.MayChangeSkillCoolCdAtNormalAttack.CreateObject;
            effectMakers[typeof(Effects.MayChangeSkillCoolCdBeNormalAttack).Name] = Effects.MayChangeSkillCoolCdBeNormalAttack.CreateObject;
            effectMakers[typeof(Effects.ChangeSkillCoolCdAtTargetDieWhenSkillAttack).Name] = Effects.ChangeSkillCoolCdAtTargetDieWhenSkillAttack.CreateObject;
            effectMakers[typeof(Effects.MoveTargetNearSelf).Name] = Effects.MoveTargetNearSelf.CreateObject;
            effectMakers[typeof(Effects.Dizzy).Name] = Effects.Dizzy.CreateObject;
            effectMakers[typeof(Effects.Silent).Name] = Effects.Silent.CreateObject;
            effectMakers[typeof(Effects.Stone).Name] = Effects.Stone.CreateObject;
            // The key is the type's name exactly as declared. Config entries must use that same
            // spelling for the lookup in Init to match.
            effectMakers[typeof(Effects.Poision).Name] = Effects.Poision.CreateObject;
            effectMakers[typeof(Effects.ConcentratedFire).Name] = Effects.ConcentratedFire.CreateObject;
            effectMakers[typeof(Effects.MayDizzyAtNormalAttack).Name] = Effects.MayDizzyAtNormalAttack.CreateObject;
            // Registration order does not matter for the lookup; only the set of names present
            // when Init walks the config does.
            effectMakers[typeof(Effects.MayDizzyBeNormalAttack).Name] = Effects.MayDizzyBeNormalAttack.CreateObject;
        }

        /// <summary>
        /// The factory signature every registered CreateObject must fit. It takes the float
        /// parameter list passed to CreateEffect and produces an IEffect instance.
        /// </summary>
        public delegate IEffect EffectMaker(List<float> args);
    }
}
