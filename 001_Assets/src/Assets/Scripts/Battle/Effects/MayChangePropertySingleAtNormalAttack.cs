using GameServer.Proto.Commom;
using System.Collections.Generic;
using Assets.Scripts.Public;
using Assets.Scripts.Battle.BattleLogic;
using Battle.Effects;
using cfg;
using GameServer.Proto.Public;
using static GameDebug;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertySingleAtNormalAttack : MayChangePropertySingleAtAction
    {
        public MayChangePropertySingleAtNormalAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertySingleAtNormalAttack CreateObject(List<float> args)
        {
            return new MayChangePropertySingleAtNormalAttack(args);
        }

        public override void Attach(Army releaser,Army target,Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventPerformNormalSkillBefore += OnEventPerformSkillBefore;
            TargetArmy.EventPerformNormalSkillAfter += OnEventPerformSkillAfter;
        }
        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertySingleAtNormalAttack.OnEventPerformSkillBefore.  " +
                $",releaserId: {args.Releaser.Id} " +
                $",releaserName: {args.Releaser.Cfg.Name} " +
                $",targetId: {args.Target.Id} " +
                $",targetName: {args.Target.Cfg.Name}");
            Process(sender, args);
        }

        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertySingleAtNormalAttack.OnEventPerformSkillAfter.  " +
                $",releaserId: {args.Releaser.Id} " +
                $",releaserName: {args.Releaser.Cfg.Name} " +
                $",targetId: {args.Target.Id} " +
                $",targetName: {args.Target.Cfg.Name}");
            if (_targets != null)
            {
                foreach (var target in _targets)
                {
                    if(target.IsDead())
                        continue;
                    target.ChangeProperty(_arg3, -_arg2);
                }
            }
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventPerformNormalSkillBefore -= OnEventPerformSkillBefore;
            TargetArmy.EventPerformNormalSkillAfter -= OnEventPerformSkillAfter;
            base.Detach(target);
        }
    }
}
