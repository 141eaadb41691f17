/*
 * Extends the int-keyed OperatorRole provider with listing, saving and removing roles, and with
 * reading and saving a role's set of Claims by role id, blocking or async. It also lists all
 * organization Guids.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reactive;
using System;
using System.Security.Claims;

namespace Sytaro.LandeLin.Providers
{
    public interface IOperatorRoleProvider : IDynamicDataProvider<OperatorRole>
    {
        IEnumerable<OperatorRole> GetOperatorRoles();
        Task<IEnumerable<OperatorRole>> GetOperatorRolesAsync();
        Task<GenericSaveEventArgs> SaveOperatorRoleAsync(OperatorRole operatorRole);
        void Remove(int operatorRoleId);

        Task<IEnumerable<Claim>> GetOperatorRoleClaimsForRoleAsync(int roleId);
        IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId);
        List<Guid> GetAllOrganizationGuids();
        void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId);
        /// <summary>
        /// The async save yields Unit, which signals completion only.
        /// </summary>
        Task<Unit> SaveRoleClaimsAsync(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId);
    }
}
