// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.Basics.Collections.Generic.
using System.Collections.Generic;

namespace Siemens.Automation.Basics.Collections.Generic
{
    /// <summary>The host's dictionary.</summary>
    public class PEDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    /// <summary>The host's hash set.</summary>
    public class PEHashSet<T> : HashSet<T>
    {
    }

    /// <summary>A cache that drops the least recently used entry when full.</summary>
    public class PELeastRecentlyUsedCache<TKey, TValue>
    {
        private readonly int m_Capacity;
        private readonly LinkedList<KeyValuePair<TKey, TValue>> m_Order = new LinkedList<KeyValuePair<TKey, TValue>>();
        private readonly Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>> m_Nodes = new Dictionary<TKey, LinkedListNode<KeyValuePair<TKey, TValue>>>();

        public PELeastRecentlyUsedCache(int capacity) { m_Capacity = capacity; }

        public int Count => m_Nodes.Count;

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (m_Nodes.TryGetValue(key, out var node))
            {
                m_Order.Remove(node);
                m_Order.AddFirst(node);
                value = node.Value.Value;
                return true;
            }
            value = default(TValue);
            return false;
        }

        public void Add(TKey key, TValue value)
        {
            if (m_Nodes.TryGetValue(key, out var old))
                m_Order.Remove(old);
            else if (m_Nodes.Count >= m_Capacity && m_Order.Last != null)
            {
                m_Nodes.Remove(m_Order.Last.Value.Key);
                m_Order.RemoveLast();
            }
            m_Nodes[key] = m_Order.AddFirst(new KeyValuePair<TKey, TValue>(key, value));
        }

        public void Clear()
        {
            m_Nodes.Clear();
            m_Order.Clear();
        }
    }
}
