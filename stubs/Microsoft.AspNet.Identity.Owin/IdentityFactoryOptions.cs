// Stand-in for ASP.NET Identity's IdentityFactoryOptions (Microsoft.AspNet.Identity.Owin is not
// served): what an OWIN host hands to the factories that build the identity managers.
using Microsoft.Owin.Security.DataProtection;

namespace Microsoft.AspNet.Identity.Owin
{
    public class IdentityFactoryOptions<T>
    {
        public IDataProtectionProvider DataProtectionProvider { get; set; }
    }
}
