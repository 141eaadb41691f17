// Stand-in for System.DirectoryServices.DirectorySearcher (Windows ADSI): a subtree search under
// the entry's path over LDAP. Like ADSI, it hands each value over in the type of the attribute's
// syntax in the server's schema. Only the members the project calls.
using Novell.Directory.Ldap;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace System.DirectoryServices
{
    public class DirectorySearcher : IDisposable
    {
        private const int DefaultPort = 389;

        public DirectorySearcher(DirectoryEntry searchRoot)
        {
            SearchRoot = searchRoot;
        }

        public DirectoryEntry SearchRoot { get; set; }

        public string Filter { get; set; } = "(objectClass=*)";

        public StringCollection PropertiesToLoad { get; } = new StringCollection();

        public SearchResultCollection FindAll()
        {
            ParsePath(SearchRoot.Path, out var host, out var port, out var baseDn);
            var connection = new LdapConnection();
            try
            {
                connection.Connect(host, port);
                if (!string.IsNullOrEmpty(SearchRoot.Username))
                    connection.Bind(LdapConnection.Ldap_V3, SearchRoot.Username, SearchRoot.Password ?? "");
                if (string.IsNullOrEmpty(baseDn))
                    baseDn = ReadDefaultNamingContext(connection);
                var converter = new LdapValueConverter(connection.FetchSchema(connection.GetSchemaDN()));

                var attributes = PropertiesToLoad.Count == 0 ? null : PropertiesToLoad.Cast<string>().ToArray();
                var found = connection.Search(baseDn, LdapConnection.SCOPE_SUB, Filter, attributes, false);
                var results = new List<SearchResult>();
                while (found.hasMore())
                {
                    var entry = found.next();
                    var properties = new ResultPropertyCollection();
                    foreach (LdapAttribute attribute in entry.getAttributeSet())
                        properties.Add(attribute.Name, converter.Convert(attribute));
                    results.Add(new SearchResult(properties));
                }
                return new SearchResultCollection(results);
            }
            finally
            {
                // Mono's Novell.Directory.Ldap can throw a NullReferenceException here when its reader
                // thread closes the connection at the same moment; the connection is closed either way
                // and the results are already read.
                if (connection.Connected)
                    try { connection.Disconnect(); } catch (NullReferenceException) { }
            }
        }

        /// <summary>
        /// Nothing to release: FindAll disconnects before it returns.
        /// </summary>
        public void Dispose()
        {
        }

        private static void ParsePath(string path, out string host, out int port, out string baseDn)
        {
            const string scheme = "LDAP://";
            if (path == null || !path.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException($"Unknown directory path \"{path}\"; expected LDAP://host[:port][/base DN].");
            var rest = path.Substring(scheme.Length);
            var slash = rest.IndexOf('/');
            var server = slash < 0 ? rest : rest.Substring(0, slash);
            baseDn = slash < 0 ? null : rest.Substring(slash + 1);
            var colon = server.LastIndexOf(':');
            host = colon < 0 ? server : server.Substring(0, colon);
            port = colon < 0 ? DefaultPort : int.Parse(server.Substring(colon + 1));
        }

        /// <summary>
        /// A path without a DN searches the server's default naming context, as ADSI does.
        /// </summary>
        private static string ReadDefaultNamingContext(LdapConnection connection)
        {
            var rootDse = connection.Read("", new[] { "defaultNamingContext", "namingContexts" });
            var context = rootDse.getAttribute("defaultNamingContext") ?? rootDse.getAttribute("namingContexts");
            return context?.StringValue ?? "";
        }
    }
}
