/*
 * Applies the MayChangePropertyAtAction property change each time the releaser starts an active
 * skill. Unlike the other effects here, it listens on the releaser passed to Attach rather than on
 * TargetArmy. It keeps that army so Detach can remove the handler from it before base.Detach rolls
 * the changes back.
 */
using Assets.Scripts.Public;

namespace Assets.Scripts.Battle.Effects
{
    using System.Collections.Generic;
    using Assets.Scripts.Battle.BattleLogic;
    using cfg;
    using GameServer.Proto.Commom;
    using UnityEngine;

    // 属性值改变效果
    public sealed class MayChangePropertyAtAttack : MayChangePropertyAtAction
    {
        private Army attachedReleaser;

        public MayChangePropertyAtAttack(List<float> args):
            base(args)
        {
        }

        public static MayChangePropertyAtAttack CreateObject(List<float> args)
        {
            return new MayChangePropertyAtAttack(args);
        }

        public override void Attach(Army releaser, Army target, Skill skill)
        {
            base.Attach(releaser, target, skill);
            // Logs the _1110_def values of both armies at attach time, before this effect changes
            // anything.
            SkillLog.LogError("--->MayChangePropertyAtAttack.attach. ,releaserId: "+releaser.Id +
                " ,name: "+releaser.Cfg.Name+
                " ,releaseDef: "+releaser.getValue(ArmyPropertyType._1110_def)+
                " ,targetId: "+target.Id+
                " ,name: "+target.Cfg.Name+
                " ,targetDef: "+target.getValue(ArmyPropertyType._1110_def)
                );
       

                releaser.EventActiveSkillStart += OnEventPerformSkillStart; 
                attachedReleaser = releaser;
          
            
        }

        public void OnEventPerformSkillStart(object sender, Assets.Scripts.Battle.BattleLogic.Army.SkillEventArgs args)
        {
            Process(sender, args);
        }
        // Detach unsubscribes from the releaser's skill start event
        public override void Detach(Army target) 
        {
            if (attachedReleaser != null)
            {
                attachedReleaser.EventActiveSkillStart -= OnEventPerformSkillStart;
                // Clearing the reference makes a second Detach skip the unsubscribe.
                attachedReleaser = null;
            }
            base.Detach(target);
        }
    }
}
