// Stands in for IdentityManager.AspNetIdentity's AspNetIdentityManagerService (the package is not served): lists the
// user manager's users and the role manager's roles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;

namespace IdentityManager.AspNetIdentity
{
    public class AspNetIdentityManagerService<TUser, TUserKey, TRole, TRoleKey> : IIdentityManagerService
        where TUser : class, IUser<TUserKey>
        where TUserKey : IEquatable<TUserKey>
        where TRole : class, IRole<TRoleKey>
        where TRoleKey : IEquatable<TRoleKey>
    {
        private readonly UserManager<TUser, TUserKey> _userManager;
        private readonly RoleManager<TRole, TRoleKey> _roleManager;

        public AspNetIdentityManagerService(UserManager<TUser, TUserKey> userManager, RoleManager<TRole, TRoleKey> roleManager)
        {
            _userManager = userManager;
            _roleManager = roleManager;
        }

        public Task<IEnumerable<UserSummary>> QueryUsersAsync()
        {
            return Task.FromResult<IEnumerable<UserSummary>>(_userManager.Users.ToList()
                .Select(user => new UserSummary { Subject = Convert.ToString(user.Id, CultureInfo.InvariantCulture), Username = user.UserName })
                .ToList());
        }

        public Task<IEnumerable<RoleSummary>> QueryRolesAsync()
        {
            return Task.FromResult<IEnumerable<RoleSummary>>(_roleManager.Roles.ToList()
                .Select(role => new RoleSummary { Subject = Convert.ToString(role.Id, CultureInfo.InvariantCulture), Name = role.Name })
                .ToList());
        }
    }
}
