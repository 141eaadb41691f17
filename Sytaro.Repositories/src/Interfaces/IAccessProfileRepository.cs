/*
 * Declares access-profile operations beyond the removable base contract: profiles with privileges,
 * optionally filtered by organization GUIDs, lookup by id or external id, and graph updates.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;
using System;
using System.Collections.Generic;

namespace Sytaro.Repositories.Interfaces
{
    public interface IAccessProfileRepository : IRemovableDataRepository<AccessProfile>
    {
        IEnumerable<AccessProfile> GetAccessProfilesWithPrivileges(Guid[] organizationGuidFilter = null);
        AccessProfile GetAccessProfileWithPrivileges(int accessProfileId);
        /// <summary>
        /// Takes a caller-supplied context rather than opening one.
        /// </summary>
        AccessProfile UpdateGraph(AccessProfile entity, AccessProfile original, CommonModelContext entityContext);
        AccessProfile GetAccessProfileByExternalId(string externalId);
    }
}
