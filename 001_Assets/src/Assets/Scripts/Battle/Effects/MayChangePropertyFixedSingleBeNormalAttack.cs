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
    public sealed class MayChangePropertyFixedSingleBeNormalAttack : MayChangePropertySingleAtAction
    {
        public MayChangePropertyFixedSingleBeNormalAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyFixedSingleBeNormalAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyFixedSingleBeNormalAttack(args);
        }

        public override void Attach(Army releaser,Army target,Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventBeNormalSkillStart += OnEventBeNormalSkillStart;
            TargetArmy.EventBeNormalSkillEnd += OnEventBeNormalSkillEnd;
        }
        public void OnEventBeNormalSkillStart(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertyFixedSingleBeNormalAttack.OnEventBeNormalSkillStart.  " +
                $",releaserId: {args.Releaser.Id} " +
                $",releaserName: {args.Releaser.Cfg.Name} " +
                $",targetId: {args.Target.Id} " +
                $",targetName: {args.Target.Cfg.Name}" +
                $",Time: {Time.time}");
            Process(sender, args);
        }

        public void OnEventBeNormalSkillEnd(object sender, Army.SkillEventArgs args)
        {
            if (_targets != null)
            {
                foreach (var target in _targets)
                {
                    if(target.IsDead())
                        continue;
                    target.ChangeProperty(_arg3, -_arg2);
                }
            }
            SkillLog.LogError(
                $"--->MayChangePropertyFixedSingleBeNormalAttack.OnEventBeNormalSkillEnd.  " +
                $",releaserId: {args.Releaser.Id} " +
                $",releaserName: {args.Releaser.Cfg.Name} " +
                $",targetId: {args.Target.Id} " +
                $",targetName: {args.Target.Cfg.Name}" +
                $",Time: {Time.time}");
        }

        public override void Detach(Army target)
        {
            TargetArmy.EventBeNormalSkillStart -= OnEventBeNormalSkillStart;
            TargetArmy.EventBeNormalSkillEnd -= OnEventBeNormalSkillEnd;
            base.Detach(target);
        }
    }
}
