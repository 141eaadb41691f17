// Stand-in for Microsoft.Owin.Security's DpapiDataProtectionProvider (the Microsoft.Owin.Security
// package is not served): protectors over System.Security.Cryptography.ProtectedData (DPAPI on
// Windows, Mono's key store elsewhere), bound to the current user and, through the entropy, to the
// application name and the purposes.
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Owin.Security.DataProtection
{
    public class DpapiDataProtectionProvider : IDataProtectionProvider
    {
        private readonly string _appName;

        public DpapiDataProtectionProvider(string appName)
        {
            _appName = appName ?? string.Empty;
        }

        public IDataProtector Create(params string[] purposes)
        {
            return new DpapiDataProtector(_appName + "." + string.Join(".", purposes ?? new string[0]));
        }

        private sealed class DpapiDataProtector : IDataProtector
        {
            private readonly byte[] _entropy;

            public DpapiDataProtector(string purpose)
            {
                _entropy = Encoding.UTF8.GetBytes(purpose);
            }

            public byte[] Protect(byte[] userData)
            {
                return ProtectedData.Protect(userData, _entropy, DataProtectionScope.CurrentUser);
            }

            public byte[] Unprotect(byte[] protectedData)
            {
                return ProtectedData.Unprotect(protectedData, _entropy, DataProtectionScope.CurrentUser);
            }
        }
    }
}
