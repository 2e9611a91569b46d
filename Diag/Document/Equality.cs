/*
 * Compares and hashes T values by the key the given function extracts from each, for use as a set
 * or Distinct comparer.
 */
using System;
using System.Collections.Generic;

namespace Alvovio.Diag.Document
{
    internal class Equality<T> : IEqualityComparer<T>
    {
        private readonly Func<T, object> _Key;

        public Equality(Func<T, object> key)
        {
            _Key = key;
        }

        public bool Equals(T x, T y)
        {
            return _Key != null && _Key(x).Equals(_Key(y));
        }

        public int GetHashCode(T obj)
        {
            // With no key function, Equals always returns false and every value hashes to
            // int.MinValue.
            return _Key != null ? _Key(obj).GetHashCode() : int.MinValue;
        }
    }
}
