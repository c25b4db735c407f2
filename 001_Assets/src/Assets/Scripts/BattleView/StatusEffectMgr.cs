/*
 * Tracks, for each army id, the status ids it carries and the effect objects and ActionEffects
 * loaded for them. Add with an ActionEffect subscribes to its onEffectLoaded event and records the
 * action as pending. When the effect arrives, OnEffectLoaded files the object under the buff
 * config's Resource name and the action under the status id, drops the pending entry and calls
 * update. update prunes effects whose Resource no longer matches any listed status and actions
 * whose status id is gone, returning pruned effects to EffectPool. Remove and Release either feed
 * that pruning or clear everything.
 */
using System.Collections.Generic;
using Assets.Scripts.Battle;
using Assets.Scripts.Battle.Action;
using cfg;
using Assets.Scripts.Public;
using UnityEngine;

namespace Assets.Scripts.BattleView
{
    public class StatusEffectMgr : Singleton<StatusEffectMgr>
    {
        /// <summary>
        /// Holds actions whose effect is still loading, each mapped to its army id and status id;
        /// an entry leaves when its effect loads or when Release runs.
        /// </summary>
        readonly Dictionary<ActionEffect, KeyValuePair<long, int>> mDicActionInfo = new Dictionary<ActionEffect, KeyValuePair<long, int>>();

        /// <summary>
        /// Maps an army id to its loaded effects by Resource name; two statuses that share a
        /// Resource share a single effect object.
        /// </summary>
        readonly Dictionary<long, Dictionary<string, GameObject>> mDicStatusEffectDic = new Dictionary<long, Dictionary<string, GameObject>>();

        /// <summary>
        /// Keeps status ids per army in the order they were added; duplicates are allowed, and
        /// Remove(id, statusId) takes out only the first match, so a status added twice keeps its
        /// effect after one removal.
        /// </summary>
        readonly Dictionary<long, LinkedList<int>> mDicStatusList = new Dictionary<long, LinkedList<int>>();
        /// <summary>
        /// largeId ,SkillBuffId,action
        /// </summary>
        readonly Dictionary<long, Dictionary<int, ActionEffect>> _mDicActionEffects = new Dictionary<long, Dictionary<int, ActionEffect>>();
        
        /// <summary>
        /// Scans every army entry for id and returns null when the army or status has no loaded
        /// action, which includes the time while its effect is still pending.
        /// </summary>
        public ActionEffect GetActionEffect(long id, int statusId)
        {
            ActionEffect action = null;
            foreach (var o in _mDicActionEffects)
            {
                if (o.Key==id)
                {
                    if (o.Value.ContainsKey(statusId))
                    {
                        o.Value.TryGetValue(statusId, out action);
                        break;
                    }
                }
            }

            return action;
        }

        public bool IsExistActionEffect(long id, int statusId)
        {
            foreach (var o in _mDicActionEffects)
            {
                if (o.Key == id)
                {
                    if (o.Value.ContainsKey(statusId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Records a status without an ActionEffect, so nothing is loaded for it, but it still
        /// counts in IsExist and keeps a shared Resource's effect alive during update.
        /// </summary>
        public void Add(long id,int statusId)
        {
            if(!mDicStatusList.ContainsKey(id))
            {
                mDicStatusList[id] = new LinkedList<int>();
            }
            mDicStatusList[id].AddLast(statusId);
        }

        public void Add(ActionEffect action, long id, int statusId)
        {
            action.onEffectLoaded += OnEffectLoaded;
            mDicActionInfo[action] = new KeyValuePair<long, int>(id, statusId);


            if(!mDicStatusList.ContainsKey(id))
            {
                mDicStatusList[id] = new LinkedList<int>();
            }
            mDicStatusList[id].AddLast(statusId);
        }

        /// <summary>
        /// Reports whether a status, or another status using the same effect Resource, is already
        /// pending, listed or loaded for the army. If statuses 7 and 9 share a Resource and 7 is
        /// listed, IsExist(id, 9) returns true, so a second effect is not requested.
        /// </summary>
        public bool IsExist(long id, int statusId)
        {
            foreach (var o in mDicActionInfo.Values)
            {
                if (o.Key == id && o.Value == statusId)
                {
                    return true;
                }
            }

            SkillBuffCfg cfg = CfgGenericity<SkillBuffCfg>.Get(statusId);
            if (mDicStatusList.ContainsKey(id))
            {
                if (mDicStatusList[id].Contains(statusId))
                {
                    return true;
                }

                foreach(int did in mDicStatusList[id])
                {
                    if (CfgGenericity<SkillBuffCfg>.Get(did).Resource == cfg.Resource)
                    {
                        return true;
                    }
                }
            }

            if(mDicStatusEffectDic.ContainsKey(id))
            {
                foreach (KeyValuePair<string, GameObject> pair in mDicStatusEffectDic[id])
                {
                    if (cfg.Resource == pair.Key)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        void OnEffectLoaded(ActionEffect action, GameObject effect)
        {
            // Unsubscribing first means each action is handled once; the indexer on the next line
            // requires the action to still be pending.
            action.onEffectLoaded -= OnEffectLoaded;

            KeyValuePair<long, int> KV =mDicActionInfo[action];

            long id = KV.Key;
            int statusId = KV.Value;

            SkillBuffCfg cfg = CfgGenericity<SkillBuffCfg>.Get(statusId);

            if(!mDicStatusEffectDic.ContainsKey(id))
            {
                mDicStatusEffectDic[id] = new Dictionary<string, GameObject>();
                mDicStatusEffectDic[id][cfg.Resource] = effect;
            }
            else
            {
                // When this army already has an effect for the Resource, the existing entry is
                // kept and an error is logged.
                bool isExist = false;
                foreach (KeyValuePair<string, GameObject> pair in mDicStatusEffectDic[id])
                {
                    if (pair.Key == cfg.Resource)
                    {
                        isExist = true;
                        Debug.LogError("status effect " + cfg.Resource + " should not be loaded, there must be some bugs");
                        break;
                    }
                }
                if (!isExist)
                {
                    mDicStatusEffectDic[id][cfg.Resource] = effect;
                }
            }
            //action 字典
            if (!_mDicActionEffects.ContainsKey(id))
            {
                _mDicActionEffects[id] = new Dictionary<int, ActionEffect>();
                _mDicActionEffects[id][statusId] = action;
            }
            else
            {
                bool isExist = false;
                foreach (KeyValuePair<int, ActionEffect> pair in _mDicActionEffects[id])
                {
                    if (pair.Key == statusId)
                    {
                        isExist = true;
                        GameDebug.LogError("status effect Error! _mDicActionEffects dumplicate,there must be some bugs,armyId: " + id +
                            ",buffCfgId: " + statusId + ",ActionEffect: " + action.GetType().Name);
                        break;
                    }
                }
                if (!isExist)
                {
                    _mDicActionEffects[id][statusId] = action;
                }
            }
       
            mDicActionInfo.Remove(action);

            // Calling update here prunes the new entries at once if the status was removed while
            // its effect was still loading.
            update();
        }

        /// <summary>
        /// Returns every loaded effect to EffectPool and detaches from actions that are still
        /// loading, so their later loads are not handled here, then empties all four maps.
        /// </summary>
        public void Release()
        {
            foreach( Dictionary<string,GameObject> dic in mDicStatusEffectDic.Values)
            {
                foreach (KeyValuePair<string,GameObject> pair in dic)
                {
                    Singleton<EffectPool>.Instance.Push(pair.Key, pair.Value);
                }
            }

            foreach (ActionEffect action in mDicActionInfo.Keys)
            {
                action.onEffectLoaded -= OnEffectLoaded;
            }

            mDicStatusList.Clear();
            mDicActionInfo.Clear();
            mDicStatusEffectDic.Clear();
            _mDicActionEffects.Clear();
        }

        /// <summary>
        /// Drops an army's status list, pools its effects and forgets its actions directly, without
        /// going through update.
        /// </summary>
        public void Remove(long id)
        {
            mDicStatusList.Remove(id);
            if (mDicStatusEffectDic.ContainsKey(id))
            {
                foreach (KeyValuePair<string, GameObject> pair in mDicStatusEffectDic[id])
                {
                    Singleton<EffectPool>.Instance.Push(pair.Key, pair.Value);
                }
                mDicStatusEffectDic.Remove(id);
            }

            //_mDicActionEffects
            if (_mDicActionEffects.ContainsKey(id))
            {
                _mDicActionEffects.Remove(id);
            }
        }

        /// <summary>
        /// Removes the first occurrence of statusId and prunes again; for an id with no list, only
        /// update runs.
        /// </summary>
        public void Remove(long id, int statusId)
        {
            if (mDicStatusList.ContainsKey(id))
            {
                mDicStatusList[id].Remove(statusId);
            }

            update();
        }

        /// <summary>
        /// Visits only the armies present in mDicStatusList. For each one it builds the set of
        /// Resources its statuses still name and pools any effect outside that set, then drops
        /// actions whose status id is no longer listed. Both loops enumerate a copy, because
        /// removing from a Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        void update()
        {
            foreach(KeyValuePair<long, LinkedList<int>> pair in mDicStatusList)
            {
                long id = pair.Key;
                if (mDicStatusEffectDic.ContainsKey(id))
                {
                    HashSet<string> set = new HashSet<string>();
                    foreach(int statusId in pair.Value)
                    {
                        SkillBuffCfg cfg = CfgGenericity<SkillBuffCfg>.Get(statusId);
                        set.Add(cfg.Resource);
                    }
                    Dictionary<string, GameObject> dic = new Dictionary<string, GameObject>(mDicStatusEffectDic[id]);
                    foreach (KeyValuePair<string, GameObject> kv in dic)
                    {
                        if (!set.Contains(kv.Key))
                        {
                            Singleton<EffectPool>.Instance.Push(kv.Key, kv.Value);
                            mDicStatusEffectDic[id].Remove(kv.Key);
                        }
                    }
                }

                //删除不需要的action
                if (_mDicActionEffects.ContainsKey(id))
                {
                    HashSet<int> set = new HashSet<int>();
                    foreach (int statusId in pair.Value)
                    {
                        set.Add(statusId);
                    }
                    Dictionary<int, ActionEffect> dic = new Dictionary<int, ActionEffect>(_mDicActionEffects[id]);
                    foreach (KeyValuePair<int, ActionEffect> kv in dic)
                    {
                        if (!set.Contains(kv.Key))
                        {
                            _mDicActionEffects[id].Remove(kv.Key);
                        }
                    }
                }
            }
        }
    }
}
