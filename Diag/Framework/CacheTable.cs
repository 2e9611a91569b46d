/*
 * A fixed-size, direct-mapped cache: each key is hashed to one slot of two parallel arrays, and a
 * new key landing on an occupied slot overwrites what was there.
 */
using System;
using System.Linq;

namespace Alvovio.Diag.Framework
{
    //do not implement icollection
    public partial class CacheTable<T1, T2>
    {
        int m_size;
        T1[] m_keys;
        T2[] m_items;
        public CacheTable(int capacity)
        {
            m_size = capacity;
            m_keys = new T1[capacity];
            m_items = new T2[capacity];
        }

        public void Add(T1 key, T2 item)
        {
            lock (m_keys)
            {
                // Key and item are written to the same slot under one lock on the key array, so
                // they are stored as a pair.
                var hash = _Hash(key);
                m_keys[hash] = key;
                m_items[hash] = item;
            }
        }

        public T2 this[T1 key]
        {
            get
            {
                return Lookup(key);
            }
            set
            {
                Add(key, value);
            }
        }

        public void Clear()
        {
            lock (m_keys)
            {
                Array.Clear(m_keys, 0, m_keys.Length);
                Array.Clear(m_items, 0, m_items.Length);
            }
        }

        int _Hash(T1 key)
        {
            int hash = key.GetHashCode();
            // Example: a hash of -7 with capacity 5 becomes 7, then slot 2; capacity must be above
            // zero or the modulo throws.
            if (hash < 0)
                hash = -hash;
            return hash % m_size;
        }
    }
}
