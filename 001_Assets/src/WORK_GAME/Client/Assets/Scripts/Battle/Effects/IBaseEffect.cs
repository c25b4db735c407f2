/*
 * Abstract IEffect subclass whose Attach and Detach only forward their arguments to IEffect;
 * subclasses add behaviour by overriding them again.
 */
using Assets.Scripts.Battle.BattleLogic;
using cfg;
using GameServer.Proto.Commom;

namespace Assets.Scripts.Battle
{
	/// <summary>
	/// 基础效果：仅重载Attach和Detach，继承后只需实现Attach/Detach。
	/// </summary>
	public abstract class IBaseEffect:IEffect
	{
		protected IBaseEffect()
		{
		}
		public override void Attach(Army releaser, Army target, Skill skill)
		{
			base.Attach(releaser, target, skill);
		}
		
		public override void Detach(Army target)
		{
			base.Detach(target);
		}
	}
}
