// Stand-in for System.DirectoryServices.SearchResultCollection (Windows ADSI): the rows one
// search found. Only the members the project calls.
using System.Collections.Generic;

namespace System.DirectoryServices
{
    public class SearchResultCollection : IDisposable
    {
        private readonly List<SearchResult> _results;

        internal SearchResultCollection(List<SearchResult> results)
        {
            _results = results;
        }

        public int Count => _results.Count;

        public SearchResult this[int index] => _results[index];

        /// <summary>
        /// Nothing to release: the rows are read in full when the search runs.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
