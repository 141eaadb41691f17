/*
 * Small LINQ and Entity Framework helpers shared by the repositories.
 */
namespace Sytaro.Repositories.Common
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;
    using System.Collections.Generic;
    using System.Linq;
    using System;

    public static class ExtensionMethods
    {
        /// <summary>
        /// Left outer join on the key: an item whose key matches nothing in other gets a default
        /// partner and is kept. For example, items with keys {1,2,3} and other with keys {2} give
        /// the items with keys 1 and 3.
        /// </summary>
        public static IEnumerable<T> Except<T, TKey>(this IEnumerable<T> items, IEnumerable<T> other, Func<T, TKey> getKey)
        {
            return from item in items
                   join otherItem in other on getKey(item) equals getKey(otherItem) into tempItems
                   from temp in tempItems.DefaultIfEmpty()
                   where ReferenceEquals(temp, null) || temp.Equals(default(T))
                   select item;
        }

        /// <summary>
        /// Reaches the ObjectContext through the IObjectContextAdapter interface that DbContext
        /// implements.
        /// </summary>
        public static ObjectContext ToObjectContext(this DbContext dbContext)
        {
            return ((IObjectContextAdapter)dbContext).ObjectContext;
        }

        /// <summary>
        /// Gives a new T from its parameterless constructor when the sequence is empty or its first
        /// element is null.
        /// </summary>
        public static T FirstOrNew<T>(this IEnumerable<T> enumerable) where T : new()
        {
            var result = enumerable.FirstOrDefault();
            if (result == null)
            {
                result = new T();
            }

            return result;
        }
    }
}
