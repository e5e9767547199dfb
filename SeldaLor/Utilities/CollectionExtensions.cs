using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SeldaLor.Utilities
{
    internal static class CollectionExtensions
    {
        /// <summary>
        /// Orders the collection in place by the key, keeping equal keys in their order.
        /// </summary>
        public static void Sort<T, TKey>(this ObservableCollection<T> collection, Func<T, TKey> keySelector)
        {
            var sorted = collection.OrderBy(keySelector).ToList();
            for (var i = 0; i < sorted.Count; i++)
            {
                var oldIndex = collection.IndexOf(sorted[i]);
                if (oldIndex != i)
                {
                    collection.Move(oldIndex, i);
                }
            }
        }
    }
}
