/*
 * Owns and drives one battle's tree of actions. Create methods give each action a new id, register
 * it and attach it to a parent found by id. Tick plays and updates root actions, and a parent
 * action drives its own children. Actions created while Tick is iterating are held in side
 * collections, along with any parent links that could not be resolved yet. The next Tick merges
 * them before iterating, so the dictionary is never changed during enumeration. Finished actions
 * are removed after the loop.
 */
using Assets.Scripts.Battle.BattleLogic;
using Assets.Scripts.BattleView;
using Assets.Scripts.NetMsg.Battle.Msg;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Battle.Action
{
    /// <summary>
    /// 一场战斗一个实例
    /// </summary>
    public class ActionManager
    {
        /// <summary>
        /// Last id handed out. Ids are pre-incremented, so the first action gets 1 and Clear starts
        /// numbering again from 1.
        /// </summary>
        private int _mId;
        /// <summary>
        /// True while Tick walks the dictionary. Create methods check it and defer registration
        /// instead of writing to the dictionary.
        /// </summary>
        private bool _mIterating;
        private Dictionary<int, Action> _mDicAction = new Dictionary<int, Action>();
        /// <summary>
        /// Actions created during iteration. Tick copies them into the dictionary at the start of
        /// the next call.
        /// </summary>
        private HashSet<Action> _mSetAddLater = new HashSet<Action>();
        /// <summary>
        /// Pairs of parent id and child id whose parent was not found at creation time, for example
        /// because the parent itself is still waiting in the deferred set. Tick links them once
        /// everything is registered.
        /// </summary>
        private List<KeyValuePair<int, int>> _mListParentSon = new List<KeyValuePair<int, int>>();
        private readonly string _debugName;

        private bool _mPause;

        public ActionManager(string debugName)
        {
            _debugName = debugName;
            _mId = 0;
            _mIterating = false;
            _mPause = false;
        }

        public void Clear()
        {
            foreach (var item in _mDicAction)
            {
                item.Value.Clear();
            }
            _mDicAction.Clear();
            _mSetAddLater.Clear();
            _mListParentSon.Clear();
            _mId = 0;

            _mPause = false;
        }

        /// <summary>
        /// Builds an action of the given type. A type not listed leaves it null, and null is
        /// returned without using an id.
        /// </summary>
        public Action CreateAction(Action.ActionType actionType, int idParent)
        {
            Action act = null;
            switch (actionType)
            {
                case Action.ActionType.ActionHpChanged:
                    act = new ActionHpChanged();
                    break;
                case Action.ActionType.ActionPerformActiveSkill:
                    act = new ActionPerformActiveSkill();
                    break;
                case Action.ActionType.ActionPerformNormalSkill:
                    act = new ActionPerformNormalSkill();
                    break;
                case Action.ActionType.ActionFightEnd:
                    act = new ActionFightEnd();
                    break;
                case Action.ActionType.ActionSpeedChanged:
                    act = new ActionSpeedChanged();
                    break;
                case Action.ActionType.ActionAddEffectStatus:
                    act = new ActionAddEffectStatus();
                    break;
                case Action.ActionType.ActionContinueEffectStatus:
                    act = new ActionContinueEffectStatus();
                    break;
                case Action.ActionType.ActionRemoveEffectStatus:
                    act = new ActionRemoveEffectStatus();
                    break;
                case Action.ActionType.ActionShiqiChanged:
                    act = new ActionShiqiChanged();
                    break;
                case Action.ActionType.ActionAddBackup:
                    act = new ActionAddBackup();
                    break;
                case Action.ActionType.ActionHittenEffect:
                    act = new ActionHittenEffect();
                    break;
                case Action.ActionType.ActionEffectGlobal:
                    act = new ActionEffectGlobal();
                    break;
                case Action.ActionType.ActionEffectLocal:
                    act = new ActionEffectLocal();
                    break;
                case Action.ActionType.ActionPerformActiveSkillPullAttack:
                    act = new ActionPerformActiveSkillPullAttack();
                    break;
                case Action.ActionType.ActionPerformActiveSkillFlickerAttack:
                    act = new ActionPerformActiveSkillFlickerAttack();
                    break;
            }

            if (act != null)
            {
                act.Id = ++_mId;

                // With -1, the action gets an id but is neither stored nor attached, so Tick never
                // updates or plays it.
                if (idParent == -1)
                {
                    // 如果没有父亲节点，那么直接返回
                    return act;
                }

                Action parent = this.GetAction(idParent);

                // While iterating, the child is still linked at once when its parent is already
                // registered. Otherwise only the ids are recorded.
                if (_mIterating)
                {
                    _mSetAddLater.Add(act);
                    if (parent != null)
                    {
                        parent.Add(act);
                    }
                    else
                    {
                        _mListParentSon.Add(new KeyValuePair<int, int>(idParent, act.Id));
                    }
                }
                else
                {
                    _mDicAction[act.Id] = act;
                    if (parent != null)
                    {
                        parent.Add(act);
                    }
                }
            }

            return act;
        }

        /// <summary>
        /// Unlike CreateAction, there is no special case for -1. Because ids start at 1,
        /// GetAction(-1) finds nothing and the group becomes a registered root action.
        /// </summary>
        public ActionParallel CreateParallelAction(bool bWaitAll, int idParent)
        {

            ActionParallel actionParallel = new ActionParallel();
            actionParallel.Id = ++_mId;
            actionParallel.WaitAll = bWaitAll;

            Action parent = this.GetAction(idParent);

            if (_mIterating)
            {
                _mSetAddLater.Add(actionParallel);
                if (parent != null)
                {
                    parent.Add(actionParallel);
                }
                else
                {
                    _mListParentSon.Add(new KeyValuePair<int, int>(idParent, actionParallel.Id));
                }
            }
            else
            {
                _mDicAction[actionParallel.Id] = actionParallel;
                if (parent != null)
                {
                    parent.Add(actionParallel);
                }
            }

            return actionParallel;
        }

        /// <summary>
        /// Same registration rules as CreateParallelAction, but builds a serial group.
        /// </summary>
        public ActionSerial CreateSerialAction(int idParent)
        {
            ActionSerial actionSerial = new ActionSerial();
            actionSerial.Id = ++_mId;

            Action parent = GetAction(idParent);

            if (_mIterating)
            {
                _mSetAddLater.Add(actionSerial);
                if (parent != null)
                {
                    parent.Add(actionSerial);
                }
                else
                {
                    _mListParentSon.Add(new KeyValuePair<int, int>(idParent, actionSerial.Id));
                }
            }
            else
            {
                _mDicAction[actionSerial.Id] = actionSerial;
                if (parent != null)
                {
                    parent.Add(actionSerial);
                }
            }

            return actionSerial;
        }

        public Action GetAction(int id)
        {
            if (_mDicAction.ContainsKey(id))
            {
                return _mDicAction[id];
            }
            return null;
        }

        public void Pause(bool pause)
        {
            this._mPause = pause;
        }

        /// <summary>
        /// Detaches the action from its parent before clearing it, so the parent no longer counts
        /// or plays it. An unknown id does nothing.
        /// </summary>
        public void RemoveAction(int id)
        {
            if (_mDicAction.ContainsKey(id))
            {
                Action act = _mDicAction[id];
                _mDicAction.Remove(id);
                if (act != null)
                {
                    Action parent = act.Parent;
                    if (parent != null)
                    {
                        parent.RemoveAction(act);
                    }
                    act.Clear();
                }
            }

        }

        /// <summary>
        /// Appends a header with the highest id and the live count, then one entry per registered
        /// action.
        /// </summary>
        public void DumpInfo(ref string strInfo)
        {
            strInfo += _debugName + "----------" + "MaxIdx:" + _mId + ",    " +
                  "count: " + _mDicAction.Count + "-------\n";

            foreach (KeyValuePair<int, Action> pair in _mDicAction)
            {
                Action action = pair.Value;
                action.DumpInfo(ref strInfo);
            }
        }

        /// <summary>
        /// Does nothing while paused, so deferred actions and links wait until the pause is lifted.
        /// </summary>
        public void Tick()
        {
            if (!_mPause)
            {
                _mIterating = false;
                foreach (Action item in _mSetAddLater)
                {
                    _mDicAction[item.Id] = item;
                }

                _mSetAddLater.Clear();

                // Runs after the deferred actions are merged, so a parent created in the same
                // earlier pass as its child can now be found.
                foreach (KeyValuePair<int, int> pair in _mListParentSon)
                {
                    Action parent = GetAction(pair.Key);
                    if (parent != null)
                    {
                        parent.Add(GetAction(pair.Value));
                    }
                }
                _mListParentSon.Clear();


                StatusEffectMgr effctMgr = StatusEffectMgr.Instance;
                HashSet<int> setNeedRemove = new HashSet<int>();
                foreach (KeyValuePair<int, Action> item in _mDicAction)
                {
                    // The flag is set inside the loop, so it stays false when the dictionary is
                    // empty.
                    _mIterating = true;
                    Action action = item.Value;
                    action.Update();
                    if (action.IsFinished())
                    {
                        setNeedRemove.Add(action.Id);
                    }
                    else if (action.Parent == null)
                    {
                        if (!action.IsPlaying())
                        {
                            action.Play();
                        }
                        // Catches actions that complete inside Play, such as one-shot actions.
                        // They are removed in this Tick instead of the next.
                        if (action.IsFinished())
                        {
                            setNeedRemove.Add(action.Id);
                        }
                    }

                }
                _mIterating = false;

                // Removal happens after the loop because the dictionary cannot change during
                // enumeration.
                foreach (int item in setNeedRemove)
                {
                    RemoveAction(item);
                }

            }
        }

        /// <summary>
        /// Destroys the scene object named Root_ActionEffects, if one exists, along with everything
        /// under it.
        /// </summary>
        public void DestroyAllEffectObjs()
        {
            GameObject rootAction = GameObject.Find("Root_ActionEffects");
            if (rootAction != null)
            {
                Object.Destroy(rootAction);
            }
        }
    }
}
