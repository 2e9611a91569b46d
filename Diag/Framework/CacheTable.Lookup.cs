namespace Alvovio.Diag.Framework
{
    public partial class CacheTable<T1, T2>
    {
        /// <summary>
        /// The item stored for the key, or default(T2) when its slot holds another key or none.
        /// </summary>
        public T2 Lookup(T1 key)
        {
            T2 item;
            TryLookup(key, out item);
            return item;
        }

        public bool TryLookup(T1 key, out T2 item)
        {
            lock (m_keys)
            {
                var hash = _Hash(key);
                if (m_keys[hash] != null && m_keys[hash].Equals(key))
                {
                    item = m_items[hash];
                    return true;
                }
            }
            item = default(T2);
            return false;
        }
    }
}
