using System.Linq;
using System.Collections.Generic;
using DynamicData.Kernel;

namespace System.Collections.Generic
{
    /// <summary>
    /// Extensions for generic enumerables
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Helper routine to get a delimited string from the collection.
        /// </summary>
        /// <typeparam name="T">The generic typeparam</typeparam>
        /// <param name="source">The source collection</param>
        /// <param name="delimiter">The delimiter defaults to ,</param>
        /// <returns>Returns the string including delimiters where appropriate.</returns>
        public static string ToDelimited<T>(this IEnumerable<T> source, string delimiter = ",")
        {
            // The check is made here and not left to WithDelimiter, which is an iterator: its own
            // check would only run once Join starts enumerating it.
            if (source == null) throw new ArgumentNullException("source");
            return string.Join(string.Empty, source.WithDelimiter(delimiter));
        }

        /// <summary>
        /// Gets a collection of strings adding the delimiter to the end of all items except for the last.
        /// </summary>
        /// <typeparam name="T">The generic typeparam.</typeparam>
        /// <param name="source">The source items</param>
        /// <param name="delimiter">The delimiter to use</param>
        /// <returns>Returns the collection of strings with the delimiters added.</returns>
        public static IEnumerable<string> WithDelimiter<T>(this IEnumerable<T> source, string delimiter)
        {
            if (source == null) throw new ArgumentNullException("source");
            // Materialising the items means the source is enumerated only once, even though it is
            // read for both the first item and the rest.
            var items = source.AsArray();
            // An empty source yields a single empty string rather than no items.
            if (!items.Any())
            {
                yield return string.Empty;
                yield break;
            }
            // The first item gets no delimiter. Calling ToString directly means a null first item
            // throws NullReferenceException, while later null items are formatted as empty.
            yield return items.Select(t => t.ToString()).First();
            foreach (T item in items.Skip(1)) yield return String.Format("{0}{1}", delimiter, item);
        }

        /// <summary>
        /// Performs an action on each item in the collection.
        /// </summary>
        /// <typeparam name="T">T</typeparam>
        /// <param name="source">The source collection</param>
        /// <param name="action">The action to apply</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // ForEach is not an iterator, so both checks run as soon as it is called and the
            // action runs eagerly. An exception from the action stops the loop.
            if (source == null) throw new ArgumentNullException("source");
            if (action == null) throw new ArgumentNullException("action");
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
