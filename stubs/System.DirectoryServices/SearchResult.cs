// Stand-in for System.DirectoryServices.SearchResult (Windows ADSI): one entry found and the
// attributes loaded for it. Only the members the project calls.
namespace System.DirectoryServices
{
    public class SearchResult
    {
        internal SearchResult(ResultPropertyCollection properties)
        {
            Properties = properties;
        }

        public ResultPropertyCollection Properties { get; }
    }
}
