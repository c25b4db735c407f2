/*
 * Records the resource names used in a battle, so Release can pass each one to
 * LoadMgr.ReleaseResource once and then forget them all; Exist reports whether a name is currently
 * recorded.
 */
using System.Collections.Generic;
using Assets.Scripts.Load;

namespace Assets.Scripts.BattleView
{
    public class BattleResourceMgr : Singleton<BattleResourceMgr>
    {

        public BattleResourceMgr()
        {
           
        }

        public void AddResource(string resource)
        {
            // The indexer assignment keeps a name added twice as a single entry; only the key
            // matters.
            _mSetResource[resource] = 1;
        }

        public void Release()
        {
            foreach (var v in _mSetResource)
            {
                Singleton<LoadMgr>.Instance.ReleaseResource(v.Key);
            }
            _mSetResource.Clear();
        }

        public bool Exist(string resource)
        {
            int value = 0;
            return _mSetResource.TryGetValue(resource, out value);
        }

        readonly Dictionary<string, int> _mSetResource = new Dictionary<string, int>();
    }
}
