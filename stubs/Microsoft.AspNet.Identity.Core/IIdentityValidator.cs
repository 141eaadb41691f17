// Stand-in for ASP.NET Identity's IIdentityValidator (Microsoft.AspNet.Identity.Core is not
// served): checks a user or a password before the managers store it.
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IIdentityValidator<in T>
    {
        Task<IdentityResult> ValidateAsync(T item);
    }
}
