/*
 * Declares persistence for links between operator users and organizations, each operation taking
 * the caller's SytaroIdentityDbContext.
 */
using Sytaro.Core;
using Sytaro.Core.Contracts;
using System.Collections.Generic;

namespace Sytaro.Security.Identity.Interfaces
{
    public interface IOrganizationOperatorUserRepository : IRemovableDataRepository<OrganizationOperatorUser>
    {        
        OrganizationOperatorUser AddUpdate(SytaroIdentityDbContext entityContext, OrganizationOperatorUser user);

        /// <summary>
        /// The membership to remove is identified by both the organization id and the user id.
        /// </summary>
        bool RemoveFromOrganization(SytaroIdentityDbContext entityContext, int OperatorOrganizationId, int OperatorUserId);
        
        /// <summary>
        /// Returns the membership records found for one operator user as a List.
        /// </summary>
        List<OrganizationOperatorUser> GetAllByUserId(SytaroIdentityDbContext entityContext, int OperatorUserId);


    }
}
