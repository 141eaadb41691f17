// Stands in for IdentityServer3's ICorsPolicyService (the package is not served): which origins may call the
// endpoints from a browser.
using System.Threading.Tasks;

namespace IdentityServer3.Core.Services
{
    public interface ICorsPolicyService
    {
        Task<bool> IsOriginAllowedAsync(string origin);
    }
}
