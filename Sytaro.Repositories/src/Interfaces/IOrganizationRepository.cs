/*
 * Repository contract for Organization records, built on IRemovableDataRepository. It adds single
 * lookups by Guid and by external id, a parameterless single lookup, a count, and a Guid-keyed
 * pair listing.
 */
using System;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IOrganizationRepository : IRemovableDataRepository<Organization>
    {
        Organization GetMasterOrganization();
        IEnumerable<SimpleGuidKeyValuePair> GetAsKeyValuePair();
        Organization GetOrganizationByGuid(Guid organizationGuid);
        int GetOrganizationCount();

        Organization GetByExternalId(string externalId);
    }
}
