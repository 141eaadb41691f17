namespace System
{
    public static class Extensions
    {
        /// <summary>
        /// Determines if a string contains another string
        /// </summary>
        /// <param name="source">The source string to check</param>
        /// <param name="toCheck">The string to search</param>
        /// <param name="comp">The string comparer</param>
        /// <returns>Returns true if it contains it</returns>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            // A null source throws NullReferenceException. An empty toCheck always matches,
            // because IndexOf returns 0.
            return source.IndexOf(toCheck, comp) >= 0;
        }

        /// <summary>
        /// Generates a random boolean value
        /// </summary>
        /// <param name="source">Instance of Random class</param>
        public static bool NextBoolean(this Random source)
        {
            // Random is checked by hand because an extension method can be called on a null
            // reference.
            if (source == null) throw new ArgumentNullException("source");
            // NextDouble returns values in [0, 1). A value of exactly 0.5 counts as false.
            return source.NextDouble() > 0.5;
        }

        /// <summary>
        /// Basic string extension to return a pluralised version of a string.
        /// </summary>
        /// <param name="source">The source string to pluralise</param>
        /// <param name="count">The count of the items</param>
        /// <returns>Returns a pluralised version of the string using the rule that if it's == to 1 it is the singular otherwise it is plural.</returns>
        public static string Pluralise(this string source, int count)
        {
            // Only a count of exactly 1 is singular. For example, "item".Pluralise(1) gives "1
            // item", while 0 gives "0 items" and -1 gives "-1 items".
            if (count == 1) return string.Format("{0} {1}", count, source);
            // Only "s" is appended, so irregular plurals come out as the singular plus "s".
            return string.Format("{0} {1}s", count, source);
        }
    }
}
