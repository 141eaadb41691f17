using System.Collections.Generic;
using System.Security.Claims;

namespace Sytaro.Security
{
    /// <summary>
    /// Interface required by SytaroClaimsAuthenticationManager to retrieve role claims from any data
    /// provider.
    /// </summary>
    public interface IRoleClaimsProvider
    {
        IEnumerable<Claim> GetClaimsForRole(string role);
        IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId);
        IList<string> GetOperatorsOperatorRoles(int operatorUserId);
        /// <summary>
        /// Keyed by operator user id. For non-admin roles the authentication manager passes
        /// identity.PreferredUserId() here and stamps the result on each role claim.
        /// </summary>
        IEnumerable<System.Guid> GetAssignedOrganizationGuids(int operatorUserId);
        List<System.Guid> GetAllOrganizationGuids();
        List<System.Guid> GetParentAndDecendentsGuids(System.Guid parentGuid);

    }
}
