/*
 * Wraps a generic Dictionary so that each lookup, count, indexer access and add runs under one
 * private lock, allowing shared use across threads.
 */
namespace fastJSON
{
    using System.Collections.Generic;

    public sealed class SafeDictionary<TKey, TValue>
    {
        private readonly object _Padlock = new object();
        private readonly Dictionary<TKey, TValue> _Dictionary;

        public SafeDictionary(int capacity)
        {
            _Dictionary = new Dictionary<TKey, TValue>(capacity);
        }
        public SafeDictionary()
        {
            _Dictionary = new Dictionary<TKey, TValue>();
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock(_Padlock)
            {
                return _Dictionary.TryGetValue(key, out value);
            }
        }

        public int Count
        {
            get
            {
                lock(_Padlock)
                {
                    return _Dictionary.Count;
                }
            }
        }

        /// <summary>
        /// Getting a missing key throws KeyNotFoundException, as Dictionary does. Setting a key
        /// overwrites any existing value.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                lock(_Padlock)
                {
                    return _Dictionary[key];
                }
            }
            set
            {
                lock(_Padlock)
                {
                    _Dictionary[key] = value;
                }
            }
        }

        /// <summary>
        /// A duplicate key is ignored and the first value is kept, unlike the indexer setter, which
        /// replaces the value.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (_Padlock)
            {
                if(_Dictionary.ContainsKey(key) == false)
                    _Dictionary.Add(key, value);
            }
        }
    }
}
