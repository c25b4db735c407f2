/*
 * Keeps one prefab per resource key and a list of inactive instances per key for reuse. Pop
 * returns a pooled instance or, when none is pooled, a new copy of the registered prefab. Push
 * resets and deactivates an instance and files it under its key. Clear destroys pooled instances
 * only and forgets every prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Public;
namespace Assets.Scripts.BattleView
{
    public class EffectPool : Singleton<EffectPool>
    {
        private readonly Dictionary<string, LinkedList<GameObject>> _dicEffect =
            new Dictionary<string, LinkedList<GameObject>>();

        private readonly Dictionary<string, GameObject> _dicResource = new Dictionary<string, GameObject>();

        /// <summary>
        /// The first prefab registered for a key wins; later ones are ignored.
        /// </summary>
        public void AddResource(string resource, GameObject effect)
        {
            if (!_dicResource.ContainsKey(resource))
            {
                _dicResource[resource] = effect;
            }
        }

        public void Clear()
        {
            foreach (LinkedList<GameObject> linkedList in _dicEffect.Values)
            {
                foreach (GameObject go in linkedList)
                {
                    Object.Destroy(go);
                }
            }
            _dicEffect.Clear();
            _dicResource.Clear();
        }
        public GameObject Pop(string resource)
        {
            if (resource == null)
            {
                GameDebug.Log(Utils.GetColorLog("xxxxx", Color.red));
                return null;
            }
            if (!_dicEffect.ContainsKey(resource) || _dicEffect[resource].First == null)
            {
                if (!_dicResource.ContainsKey(resource))
                {
                    return null;
                }
                // Unknown keys return null. New copies are not tracked until pushed, and pooled
                // objects come back still inactive, so the caller must activate them.
                return Object.Instantiate(_dicResource[resource]) as GameObject;
            }
            GameObject getGo = _dicEffect[resource].First.Value;
            _dicEffect[resource].RemoveFirst();
            return getGo;
        }

        public void Push(string resource, GameObject effect)
        {
            Utils.ResetEffect(effect);
            effect.SetActive(false);
            if (!_dicEffect.ContainsKey(resource))
            {
                _dicEffect[resource] = new LinkedList<GameObject>();
                _dicEffect[resource].AddLast(effect);
            }
            else
            {
                // Pushing the same object twice has no effect; a linear scan finds the duplicate.
                foreach (GameObject go in _dicEffect[resource])
                {
                    if (go == effect)
                    {
                        return;
                    }
                }
                _dicEffect[resource].AddLast(effect);
            }
        }
    }
}
