// Stand-in for Microsoft.Owin's IOwinContext (the Microsoft.Owin package is not served): the
// per-request environment that the identity factories read their objects from.
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        /// <summary>
        /// The sign-in side of the request.
        /// </summary>
        IAuthenticationManager Authentication { get; }

        /// <summary>
        /// The object stored under the key for this request, or the default of T.
        /// </summary>
        T Get<T>(string key);
    }
}
