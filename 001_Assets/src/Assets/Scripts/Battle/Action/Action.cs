/*
 * Base node for battle playback actions. Each action carries an integer id, an optional parent, a
 * three-state lifecycle and start and finish callbacks. Subclasses override Play, Update, Stop and
 * the container hooks. The base Play only moves the state to playing, so a subclass marks itself
 * finished when its work completes. Callers poll IsFinished or IsPlaying to see where an action
 * stands.
 */
using System;

namespace Assets.Scripts.Battle.Action
{
    public class Action
    {
        /// <summary>
        /// Type codes passed to CreateAction to choose which action to build. The values are
        /// explicit and not contiguous, so stored or compared codes must use these numbers and not
        /// declaration order. Leading zeros do not make octal literals in C#, so 010 is decimal
        /// ten.
        /// </summary>
        public enum ActionType
        {
            ActionHpChanged = 000,
            ActionPerformActiveSkill = 001,
            ActionFightEnd = 002,
            ActionDie = 003,
            ActionSpeedChanged = 004,
            Regist = 1002, //后备
            ActionAddEffectStatus = 006,
            ActionRemoveEffectStatus = 007,
            ActionShiqiChanged = 8,
            Login = 1004, //后备
            CreateRote = 1005, //后备
            ActionAddBackup = 010,
            ActionHittenEffect = 11,
            ActionPerformSkillUi = 12,
            ActionPerformNormalSkill = 13,
            ActionEffectGlobal = 14,
            ActionEffectLocal = 15,
            World = 1008, //后备
            ActionPerformActiveSkillFlickerAttack = 16,
            ActionPerformActiveSkillPullAttack = 17,
            ActionContinueEffectStatus = 18,
            CLoginExtern = 10016
        }

        /// <summary>
        /// Lifecycle of one action: it is idle after Init, playing once Play runs, and finished
        /// when the subclass says so.
        /// </summary>
        public enum ActionState
        {
            IdleAction,
            PlayingAction,
            FinishedAction
        }

        private ActionState _currentActionState;


        public Action()
        {
        }

        public int Id { get; set; }
        /// <summary>
        /// ActionEffect.Play does nothing while this flag is false, so creators set it after Init
        /// and before Play.
        /// </summary>
        public bool IsFinishFillData { get; set; }

        public ActionState CurrentActionState
        {
            get { return _currentActionState; }
            set
            {
                _currentActionState = value;
            }
        }

        public Action Parent { get; set; }

        public OnStartDelegate OnStart;
        public OnFinishDelegate OnFinish;

        public delegate void OnStartDelegate();

        public delegate void OnFinishDelegate();

        public bool IsFinished()
        {
            return CurrentActionState == ActionState.FinishedAction;
        }

        public bool IsPlaying()
        {
            return CurrentActionState == ActionState.PlayingAction;
        }

        public virtual void DumpInfo(ref string strInfo)
        {
            // Appends one line to strInfo. With no parent, the id prints as 0 and the Parent part
            // prints as empty text, because concatenating null yields an empty string.
            int parentId = Parent == null ? 0 : Parent.Id;
            strInfo += "----------->Parent: " + Parent + ", Parent.ID: " + parentId + ", ID: " + Id + ", type:" +
                       GetType() + ", CurrentActionState:" + CurrentActionState + "\n";
        }

        /// <summary>
        /// Add, Clear, RemoveAction and Stop are empty here and are left for subclasses to
        /// override.
        /// </summary>
        public virtual void Add(Action action)
        {
        }

        public virtual void Clear()
        {
        }

        public virtual void Stop()
        {
        }

        /// <summary>
        /// Only marks the action as playing and never finishes it. An override must set
        /// FinishedAction itself, or the action stays in PlayingAction.
        /// </summary>
        public virtual void Play()
        {
            CurrentActionState = ActionState.PlayingAction;
        }

        public virtual void RemoveAction(Action action)
        {
        }

        /// <summary>
        /// Per-frame hook that is empty here; ActionFightEnd uses it to time its delay.
        /// </summary>
        public virtual void Update()
        {
        }
    }
}
