// Stand-in for the Prism library: the AddRange extension on collections (ObservableCollection).
using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
            return collection;
        }
    }
}
