/*
 * Extends the int-keyed Operator provider with saving, removal singly or in bulk, registration
 * with a password, password changes, and role and claim handling. Role calls take the operator's
 * int user id and a role name string and report a GenericResult. Claims are read per role id and
 * saved as a set for one role id.
 */
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IOperatorProvider : IDynamicDataProvider<Operator>
    {
        Task<GenericSaveEventArgs> SaveOperatorAsync(Operator o);
        void Remove(int id);
        void RemoveMany(IEnumerable<int> ids);

        Task<GenericSaveEventArgs> RegisterAsync(Operator newOperator, string password);
        GenericSaveEventArgs Register(Operator newOperator, string password);

        /// <summary>
        /// ChangePasswordAsync requires the old password, while AdminChangePasswordAsync takes only
        /// the new one.
        /// </summary>
        Task<GenericResult> ChangePasswordAsync(int operatorId, string oldPassword, string newPassword);
        Task<GenericResult> AdminChangePasswordAsync(int operatorId, string newPassword);

        //Operator Roles
        Task<IList<SimpleKeyValuePair>> GetAllRolesAsync();
        Task<IList<string>> GetOperatorRolesAsync(int operatorUserId);
        Task<GenericResult> AddRoleAsync(int operatorUserId, string selectedRole);
        Task<GenericResult> RemoveRoleAsync(int operatorUserId, string selectedRole);
        /// <summary>
        /// Takes an array of role names so that several roles are removed from one operator in a
        /// single call.
        /// </summary>
        Task<GenericResult> RemoveRolesAsync(int operatorUserId, string[] roles);
        IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId);
        List<Guid> GetAllOrganizationGuids();
        void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId);
    }
}
