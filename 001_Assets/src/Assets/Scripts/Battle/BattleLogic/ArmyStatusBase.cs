/*
 * Base of the army status machine. Each status keeps its host Army and a status id: Play starts
 * the status and Tick advances it. A subclass runs its own logic only when this Tick returns
 * false. This Tick first gives crowd-control effects priority, then waits on running actions, then
 * starts a queued active skill. BaseWorkFlow and UpdateAttingTarget are shared helpers for
 * choosing the next status and recording the attack target.
 */
using UnityEngine;

namespace Assets.Scripts.Battle.BattleLogic
{
	public class ArmyStatusBase
	{
	    /// <summary>
	    /// Status ids passed to SwitchStatus; StatusNum is their count, one past the highest id.
	    /// </summary>
	    public const int Idle = 0;
	    public const int Run = 1;
	    public const int NormalAttack = 2;
	    public const int ActiveAttack = 3;
	    public const int Die = 4;
	    public const int Rush = 5;
	    public const int BeSneer = 6;
	    public const int BePoision = 7;
	    public const int BeDizzy = 8;
        public const int BeSilent = 9;
        public const int BeStone = 10;
        public const int StatusNum = 11;


	    public ArmyStatusBase(Army hostArmy, int statusId)
		{
			StatusId = statusId;
            HostArmy = hostArmy;
		}

        public Army TargetArmy { get; protected set; }
	    public int StatusId { get; protected set; }

	    /// <summary>
	    /// Maps StatusId to its name; an unknown id falls back to "Idle".
	    /// </summary>
	    public string GetStatus()
	    {
            string key = "Idle";

            switch (StatusId)
            {
                case Idle:
                    key = "Idle";
                    break;
                case Run:
                    key = "Run";
                    break;
                case NormalAttack:
                    key = "NormalAttack";
                    break;
                case ActiveAttack:
                    key = "ActiveAttack";
                    break;
                case Die:
                    key = "Die";
                    break;
                case Rush:
                    key = "Rush";
                    break;
                case BeSneer:
                    key = "BeSneer";
                    break;
                case BePoision:
                    key = "BePoision";
                    break;
                case BeDizzy:
                    key = "BeDizzy";
                    break;
                case BeSilent:
                    key = "BeSilent";
                    break;
                case BeStone:
                    key = "BeStone";
                    break;
                default:
	                break;
            }

            return key;
        }

	    /// <summary>
	    /// Returns true when it has handled the tick (by switching status or waiting on an action),
	    /// and false when the subclass should run its own logic. Checks run in a fixed order:
	    /// sneer, poison, dizzy, stone, silence, running actions, queued active skill.
	    /// </summary>
	    public virtual bool Tick(float deltaTime)
	    {
            if (HostArmy.SneerAttackedArmy != null)
	        {
                // A dead sneer source clears the sneer and drops the army to Idle.
                if (HostArmy.SneerAttackedArmy.IsDead())
                {
                    HostArmy.Sneer(null);
                    HostArmy.SwitchStatus(Idle, null);
                    return true;
                }
		        // When the army is already in BeSneer, the checks below still run, so poison or
		        // another effect can take over.
		        if (StatusId != BeSneer)
		        {
                    HostArmy.SwitchStatus(BeSneer, HostArmy.SneerAttackedArmy);
                    return true;
                }
	        }

            if (HostArmy.PoisionAttackedArmy != null)
            {
                if (StatusId != BePoision)
                {
                    HostArmy.SwitchStatus(BePoision, HostArmy.PoisionAttackedArmy);
                    return true;
                }
            }

            if (HostArmy.DizzyAttackedArmy != null)
            {
                if (StatusId != BeDizzy)
                {
                    HostArmy.SwitchStatus(BeDizzy, HostArmy.DizzyAttackedArmy);
                }
                // Unlike the other effects, dizzy returns true even when the army is already in
                // BeDizzy, so nothing below runs while the dizzy source is set.
                return true;
            }

            if (HostArmy.StoneAttackedArmy != null)
            {
                if (StatusId != BeStone)
                {
                    HostArmy.SwitchStatus(BeStone, HostArmy.StoneAttackedArmy);
                    return true;
                }
	        }

            if (HostArmy.SilentAttackedArmy != null)
            {
                if (StatusId != BeSilent)
                {
                    HostArmy.SwitchStatus(BeSilent, HostArmy.SilentAttackedArmy);
                    return true;
                }
            }

            // While a normal or active skill action is running, the status only waits; Stop clears
            // both flags.
            if (HostArmy.DoingAction)
            {
                return true;
            }

	        if (HostArmy.DoingActionActiveSkill)
	        {
                return true;
            }

            // A queued active skill starts only when no action is running, and the flag is reset
            // so it fires once.
            if (HostArmy.StatusSwitchContext.ReadyToSwitch)
            {
                if (!HostArmy.DoingAction)
                {
                    HostArmy.SwitchStatus(ActiveAttack, null);
                    HostArmy.StatusSwitchContext.ReadyToSwitch = false;
                }
                return true;
            }

            return false;
        }

        public virtual void Play(Army targetArmy)
        {
            GameDebug.LogError("需要实现 ArmyStatusBase.Play. " + StatusId);
        }

        /// <summary>
        /// Idle and Die do not override this, so calling it on them logs this error.
        /// </summary>
        public virtual void ProcessStuck()
        {
            GameDebug.LogError("需要实现 ArmyStatusBase.ProcessStuck. " + StatusId);
        }

        /// <summary>
        /// Keeps attacking the host's NormalTarget while it is alive. Otherwise it switches to
        /// NormalAttack on a target in range, to Run toward a visible one, or to Idle with an error
        /// log; it returns false only in the Idle case.
        /// </summary>
        protected bool BaseWorkFlow()
	    {
            Army target = HostArmy.NormalTarget;
            if (target == null || target.IsDead())
            {
                target = HostArmy.GetNormalAttackTarget();
                if (null != target)
                {
                    HostArmy.SwitchStatus(NormalAttack, target);
                    return true;
                }

                Army visibleTarget = HostArmy.GetVisibleTarget();
                if (null != visibleTarget)
                {
                    HostArmy.SwitchStatus(Run, visibleTarget);
                    return true;
                }

                HostArmy.SwitchStatus(Idle, null);
                GameDebug.LogError("army logic error. can't find visible target.  (base)");
                return false;
            }

            HostArmy.SwitchStatus(NormalAttack, target);
	        return true;
	    }

	    /// <summary>
	    /// Records the target here and on the host and flags it as being attacked; a null target
	    /// only clears it.
	    /// </summary>
	    protected void UpdateAttingTarget(Army target)
	    {
	        TargetArmy = target;
            HostArmy.SetNormalAttackingTarget(TargetArmy);
            if (null != TargetArmy)
            {
                TargetArmy.BeAttacking = true;
            }
        }

        /// <summary>
        /// Clears both action flags, so the next Tick is no longer held by them.
        /// </summary>
        public virtual void Stop()
        {
            HostArmy.DoingAction = false;
            HostArmy.DoingActionActiveSkill = false;
        }

        protected Army HostArmy;
	}
}
