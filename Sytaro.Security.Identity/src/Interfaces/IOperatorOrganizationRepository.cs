/*
 * Declares data access for operator organizations: looking up the master organization or one by
 * Guid within a caller's context, and adding or updating from an IOrganization.
 */
using Sytaro.Core;
using Sytaro.Core.Contracts;
using System;

namespace Sytaro.Security.Identity.Interfaces
{
    public interface IOperatorOrganizationRepository : IRemovableDataRepository<OperatorOrganization>
    {
        OperatorOrganization GetMasterOrganization(SytaroIdentityDbContext entityContext);        
        OperatorOrganization GetByOrganizationGuid(SytaroIdentityDbContext entityContext, Guid organizationGuid);
        /// <summary>
        /// Unlike the lookups above, Add and Update take no context argument.
        /// </summary>
        OperatorOrganization Add(IOrganization org);
        OperatorOrganization Update(IOrganization org);
    }

}
