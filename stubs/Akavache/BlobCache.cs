// Stand-in for Akavache's BlobCache: the application's caches, kept under the local application data folder.
using System;
using System.IO;
using System.Reflection;

namespace Akavache
{
    /// <summary>
    /// The per-user caches of the running application.
    /// </summary>
    public static class BlobCache
    {
        private static readonly Lazy<IBlobCache> _userAccount = new Lazy<IBlobCache>(() => new JsonFileBlobCache(PathOf("userdata.json"), encrypted: false));
        private static readonly Lazy<ISecureBlobCache> _secure = new Lazy<ISecureBlobCache>(() => new JsonFileBlobCache(PathOf("secret.json"), encrypted: true));

        /// <summary>
        /// Settings and data of the current user.
        /// </summary>
        public static IBlobCache UserAccount => _userAccount.Value;

        /// <summary>
        /// Credentials of the current user, encrypted on disk.
        /// </summary>
        public static ISecureBlobCache Secure => _secure.Value;

        /// <summary>
        /// The application's folder under the local application data folder; set it before the caches are first used.
        /// By default the entry assembly's name.
        /// </summary>
        public static string ApplicationName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";

        private static string PathOf(string file)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationName, "BlobCache", file);
        }
    }
}
