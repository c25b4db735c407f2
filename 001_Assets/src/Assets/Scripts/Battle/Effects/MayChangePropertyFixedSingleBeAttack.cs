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
    public sealed class MayChangePropertyFixedSingleBeAttack : MayChangePropertySingleAtAction
    {
        public MayChangePropertyFixedSingleBeAttack(List<float> args) : base(args)
        {

        }

        public static MayChangePropertyFixedSingleBeAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyFixedSingleBeAttack(args);
        }

        public override void Attach(Army releaser,Army target,Skill skill)
        {
            base.Attach(releaser, target, skill);
            TargetArmy.EventBeActiveSkillStart += OnEventBeActiveSkillStart;
            TargetArmy.EventBeActiveSkillEnd += OnEventBeActiveSkillEnd;
        }
        public void OnEventBeActiveSkillStart(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertyFixedSingleBeNormalAttack.OnEventBeActiveSkillStart.  " +
                $",releaserId: {args.Releaser.Id} " +
                $",releaserName: {args.Releaser.Cfg.Name} " +
                $",targetId: {args.Target.Id} " +
                $",targetName: {args.Target.Cfg.Name}");
            Process(sender, args);
        }

        public void OnEventBeActiveSkillEnd(object sender, Army.SkillEventArgs args)
        {
            SkillLog.LogError(
                $"--->MayChangePropertyFixedSingleBeNormalAttack.OnEventBeActiveSkillEnd.  " +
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
            TargetArmy.EventBeActiveSkillStart -= OnEventBeActiveSkillStart;
            TargetArmy.EventBeActiveSkillEnd -= OnEventBeActiveSkillEnd;
            base.Detach(target);
        }
    }
}
