/*
 * Binds IdentityManager's ASP.NET Identity service to operator users and roles with int keys,
 * passing both managers straight to the base.
 */
using IdentityManager.AspNetIdentity;
using Sytaro.Security.Identity;

namespace Sytaro.Security.IdentityServer
{
    class OperatorIdentityManagerService : AspNetIdentityManagerService<OperatorUser, int, OperatorRole, int>
    {
        public OperatorIdentityManagerService(OperatorUserManager userManager, OperatorRoleManager roleManager)
            : base(userManager, roleManager)
        {
        }
    }
}
