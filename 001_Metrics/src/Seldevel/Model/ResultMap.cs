using System.Collections.Generic;

namespace Seldevel.Model
{
    /// <summary>
    /// A map whose Values come in key order.
    /// </summary>
    public class ResultMap<TKey, TValue> : SortedDictionary<TKey, TValue>
    {
        public void Set(TKey key, TValue value)
        {
            this[key] = value;
        }
    }
}
