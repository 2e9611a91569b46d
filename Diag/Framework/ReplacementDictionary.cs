using System.Collections.Generic;

namespace Alvovio.Diag.Framework
{
    /// <summary>
    /// generic dictionary that returns similar values if key isn't found
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ReplacementDictionary<T> : Dictionary<T, T>
    {
        /// <summary>
        /// Generic dictionary lookup.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>on not found, return key</returns>
        public new T this[T key]
        {
            // A missing key maps to itself, so "a" with no entry gives "a". Only the getter is
            // hidden; the base setter still works.
            get
            {
                // try to return the result
                return ContainsKey(key) ? base[key] : key;
            }
        }
    }
}
