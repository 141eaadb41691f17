// Stands in for IdentityManager's IIdentityManagerService (the package is not served): the users and roles it shows.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IdentityManager
{
    public interface IIdentityManagerService
    {
        Task<IEnumerable<UserSummary>> QueryUsersAsync();

        Task<IEnumerable<RoleSummary>> QueryRolesAsync();
    }
}
