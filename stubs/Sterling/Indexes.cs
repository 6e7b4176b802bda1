// Replacement for Sterling: the entries that queries return, a key or an index value with its object.
using System;

namespace Wintellect.Sterling.Indexes
{
    public class TableKey<T, TKey> where T : class, new()
    {
        public TableKey(TKey key, Lazy<T> lazyValue)
        {
            Key = key;
            LazyValue = lazyValue;
        }

        public TKey Key { get; private set; }

        public Lazy<T> LazyValue { get; private set; }
    }

    public class TableIndex<T, TIndex, TKey> : TableKey<T, TKey> where T : class, new()
    {
        public TableIndex(TIndex index, TKey key, Lazy<T> lazyValue) : base(key, lazyValue)
        {
            Index = index;
        }

        /// <summary>
        /// The index value as it was when the object was last saved.
        /// </summary>
        public TIndex Index { get; private set; }
    }
}
