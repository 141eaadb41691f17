/*
 * Declares organization access over two Guid-keyed observable caches, one for all organizations
 * and one for assigned ones, plus refresh, clearing, saving and removal by Guid. Operators are
 * linked to organizations by int user id and organization Guid, with separate queries for assigned
 * and for directly assigned organizations. The master organization Guid and the operator's default
 * organization Guid are each read by their own synchronous call.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IOrganizationProvider
    {
        IObservableCache<Organization, Guid> All { get; }
        IObservableCache<Organization, Guid> AssignedOrganizations { get; }

        void ClearCache();
       Task<System.Reactive.Unit> RefreshAsync();
        
        void Remove(Guid organizationGuid);
        Task<GenericSaveEventArgs> SaveOrganizationAsync(Organization o);
        Guid GetMasterOrgGuid();

        IEnumerable<Organization> GetAllOrganizations();
        Task<IEnumerable<Organization>> GetOperatorsAssignedOrganizationsAsync(int operatorUserId);
        Task<IEnumerable<Organization>> GetOperatorsDirectAssignedOrganizationsAsync(int operatorUserId);

        Task<GenericResult> AddOperatorToOrganizationAsync(int operatorUserId, Guid organizationGuid);
        Task<GenericResult> RemoveOperatorFromOrganizationAsync(int operatorUserId, Guid organizationGuid);
        Guid GetOperatorsDefaultOrganizationGuid();
    }
}
