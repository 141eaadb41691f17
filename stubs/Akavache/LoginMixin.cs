// Stand-in for Akavache's LoginMixin: saves and reads a login per host in the secure cache.
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;

namespace Akavache
{
    /// <summary>
    /// Login storage in an <see cref="ISecureBlobCache"/>.
    /// </summary>
    public static class LoginMixin
    {
        public static Task SaveLogin(this ISecureBlobCache blobCache, string user, string password, string host = "default") =>
            blobCache.InsertObject(KeyOf(host), new KeyValuePair<string, string>(user, password)).ToTask();

        /// <summary>
        /// Reads the login saved for <paramref name="host"/>; fails with KeyNotFoundException when there is none.
        /// </summary>
        public static async Task<LoginInfo> GetLoginAsync(this ISecureBlobCache blobCache, string host = "default")
        {
            var login = await blobCache.GetObject<KeyValuePair<string, string>>(KeyOf(host));
            return new LoginInfo(login.Key, login.Value);
        }

        private static string KeyOf(string host) => "login:" + host;
    }
}
