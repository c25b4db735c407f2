using GameServer.Proto.Commom;
using System.Collections.Generic;
using Assets.Scripts.Public;
using Assets.Scripts.Battle.BattleLogic;
using Battle.Effects;
using cfg;
using GameServer.Proto.Public;
using static GameDebug;
using UnityEngine;

namespace Assets.Scripts.Battle.Effects
{
    public sealed class MayChangePropertySingleAtAttack : MayChangePropertySingleAtAction
    {
        public MayChangePropertySingleAtAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertySingleAtAttack CreateObject(List<float> args)
        {
            return new MayChangePropertySingleAtAttack(args);
        }

        public override void Attach(Army releaser,Army target,Skill skill)
        {
            base.Attach(releaser, target, skill);
            ReleaserArmy.EventPerformSkillBefore += OnEventPerformSkillBefore;
            ReleaserArmy.EventPerformSkillAfter += OnEventPerformSkillAfter;
        }
        public void OnEventPerformSkillBefore(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertySingleAtAttack.OnEventPerformSkillBefore.  " +
                $",releaserId: {args.Releaser.Id} " +
                $",releaserName: {args.Releaser.Cfg.Name} " +
                $",targetId: {args.Target.Id} " +
                $",targetName: {args.Target.Cfg.Name}");
            Process(sender, args);
        }

        public void OnEventPerformSkillAfter(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertySingleAtAttack.OnEventPerformSkillAfter.  " +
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
            ReleaserArmy.EventPerformSkillBefore -= OnEventPerformSkillBefore;
            ReleaserArmy.EventPerformSkillAfter -= OnEventPerformSkillAfter;
            base.Detach(target);
        }
    }
}
