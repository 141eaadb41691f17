// Stands in for Microsoft.Owin.Hosting's StartOptions (the package is not served): the addresses to listen on.
using System.Collections.Generic;

namespace Microsoft.Owin.Hosting
{
    public class StartOptions
    {
        public StartOptions()
        {
        }

        public StartOptions(string url)
        {
            Urls.Add(url);
        }

        /// <summary>Addresses such as "https://localhost:8015/"; a host of "+" or "*" listens on every address.</summary>
        public IList<string> Urls { get; } = new List<string>();
    }
}
