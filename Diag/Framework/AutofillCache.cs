using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    // read thru cache for objects that are immutable but more complicated
    // to make or parse. The cache fills itself on cache miss using a user
    // supplied delegate.

    // stores can fails if cache filling functions fail, so exceptions
    // should be handled at the site of use
    public class AutofillCache<K, V>
    {
        /// <summary>
        /// The fill delegate gets a key and must return its value. If it throws, nothing is stored
        /// and the exception reaches the caller.
        /// </summary>
        public delegate V CacheMissFn(K key);

        CacheMissFn _fn;
        Dictionary<K, V> _cache = new Dictionary<K, V>();

        public AutofillCache(CacheMissFn fill_fn)
        {
            _fn = fill_fn;
        }


        public V this[K key]
        {
            get
            {
                // try to return the result
                V retval;
                // There is no locking. Two threads missing on the same key can make Add throw for
                // a duplicate key.
                if (_cache.TryGetValue(key, out retval))
                    return retval;

                // could be a cache miss so try to fill it
                retval = _fn(key);   //th exceptions here may mean the cache didn't work
                // The value from a cache miss is stored for good; nothing is ever evicted.
                _cache.Add(key, retval);    // but other exceptions mean the cache fill failed
                return retval;              // and when we get here we got the results we need
            }
        }
    }
}
