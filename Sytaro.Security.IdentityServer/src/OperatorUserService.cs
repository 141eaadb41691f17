/*
 * Binds IdentityServer's ASP.NET Identity user service to operator users with int keys, using the
 * operator user manager and role store.
 */
using System.Security.Claims;
using System.Security.Principal;
using IdentityServer3.AspNetIdentity;
using Sytaro.Security.Identity;

namespace Sytaro.Security.IdentityServer
{
    class OperatorUserService : AspNetIdentityUserService<OperatorUser, int>
    {
        public OperatorUserService(OperatorUserManager userMgr, OperatorRoleStore operatorRoleStore)
            : base(userMgr, operatorRoleStore, null) { }
    }
}
