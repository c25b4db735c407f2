/*
 * Keeps key/value pairs in a linked list ordered from most recently used at the front to least at
 * the back, with a dictionary from key to list node for direct lookup. Set and TryGetValue move
 * the entry to the front, and Set then trims from the back while the count exceeds capacity. When
 * onRemoveEntry is set, it can veto an eviction by returning false, so the cache may stay above
 * capacity.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// 最近最少使用缓存：超出容量时从最久未用的开始淘汰，onRemoveEntry 返回 false 的条目保留
    /// </summary>
    public class LRU<K, V>
    {
        private readonly int mCapacity;
        private readonly LinkedList<KeyValuePair<K, V>> mList = new LinkedList<KeyValuePair<K, V>>();
        private readonly Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> mMap = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>();

        public Func<K, V, bool> onRemoveEntry;

        public LRU(int capacity)
        {
            mCapacity = capacity;
        }

        public void Set(K key, V value)
        {
            LinkedListNode<KeyValuePair<K, V>> node;
            if (mMap.TryGetValue(key, out node))
            {
                mList.Remove(node);
            }
            // A replaced key's old node is removed first, so each key has exactly one node; the
            // map entry is overwritten with the new front node.
            mMap[key] = mList.AddFirst(new KeyValuePair<K, V>(key, value));
            Trim();
        }

        public bool TryGetValue(K key, out V value)
        {
            LinkedListNode<KeyValuePair<K, V>> node;
            if (mMap.TryGetValue(key, out node))
            {
                mList.Remove(node);
                mList.AddFirst(node);
                value = node.Value.Value;
                return true;
            }
            value = default(V);
            return false;
        }

        public bool Remove(K key)
        {
            LinkedListNode<KeyValuePair<K, V>> node;
            if (!mMap.TryGetValue(key, out node))
            {
                return false;
            }
            mList.Remove(node);
            mMap.Remove(key);
            return true;
        }

        public void Clear()
        {
            mList.Clear();
            mMap.Clear();
        }

        public List<V> GetValues()
        {
            var values = new List<V>(mList.Count);
            foreach (var kv in mList)
            {
                values.Add(kv.Value);
            }
            return values;
        }

        private void Trim()
        {
            var node = mList.Last;
            while (mList.Count > mCapacity && node != null)
            {
                // The previous node is saved before any removal, because a removed node no longer
                // links to its neighbours.
                var prev = node.Previous;
                // Vetoed entries are skipped, not retried: with capacity 2 and three entries that
                // all refuse, one pass leaves all three in place.
                if (onRemoveEntry == null || onRemoveEntry(node.Value.Key, node.Value.Value))
                {
                    mList.Remove(node);
                    mMap.Remove(node.Value.Key);
                }
                node = prev;
            }
        }
    }
}
