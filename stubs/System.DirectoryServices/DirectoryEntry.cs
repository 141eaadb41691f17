// Stand-in for System.DirectoryServices.DirectoryEntry (Windows ADSI): an LDAP path
// (LDAP://host[:port][/base DN]) and the credentials to bind with. Only the members the project
// calls.
namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        public DirectoryEntry(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        /// <summary>
        /// The name to bind with (for an LDAP simple bind, a DN); null binds anonymously.
        /// </summary>
        public string Username { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Nothing to release: no connection stays open between searches.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
