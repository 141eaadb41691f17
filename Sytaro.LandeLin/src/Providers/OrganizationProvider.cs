/*
 * Keeps two DynamicData caches keyed by OrganizationGuid. One holds all organizations; the other
 * holds the current operator's assigned organizations plus a synthetic "ALL ORGANIZATIONS" filter
 * entry. RefreshAsync fills both from IOrganizationService, and ClearCache empties both.
 * Successful saves update both caches, while removals update only the full cache, and the
 * operator-membership calls pass straight to the service without touching either cache.
 * GetOperatorsDefaultOrganizationGuid combines the master organization, the assigned cache and the
 * organization selected in IClientStateProvider, so its answer depends on a prior refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.UI;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    public class OrganizationProvider : BaseProvider, IOrganizationProvider
    {
        private readonly ISourceCache<Organization, Guid> _source = new SourceCache<Organization, Guid>(d => d.OrganizationGuid);
        /// <summary>
        /// Source for AssignedOrganizations; it also holds the synthetic all-organizations entry
        /// after a refresh.
        /// </summary>
        private readonly ISourceCache<Organization, Guid> _assignedOrganizationsSourceCache = new SourceCache<Organization, Guid>(d => d.OrganizationGuid);
        private IServiceFactory _serviceFactory;

        private readonly IObservableCache<Organization, Guid> _all;
        private readonly IObservableCache<Organization, Guid> _assignedOrganizations;

        /// <summary>
        /// Guid.Empty means not yet fetched; GetMasterOrgGuid fills it on first use and reuses it
        /// afterwards.
        /// </summary>
        private Guid _masterOrgGuid = Guid.Empty;

        public IObservableCache<Organization, Guid> All => _all;
        public IObservableCache<Organization, Guid> AssignedOrganizations =>_assignedOrganizations;

        public OrganizationProvider(IServiceFactory serviceFactory = null) : base(null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            _all = _source.AsObservableCache();
            _assignedOrganizations = _assignedOrganizationsSourceCache.AsObservableCache();
        }

        public Guid GetMasterOrgGuid()
        {
            // Calls the service directly rather than through WithClient; the guid is fetched once
            // per provider instance, or again if it is still Guid.Empty.
            if (_masterOrgGuid == Guid.Empty)
            {
                IOrganizationService service = _serviceFactory.CreateClient<IOrganizationService>();

                Organization masterOrg = service.GetMasterOrganization();

                _masterOrgGuid = masterOrg.OrganizationGuid;

            }

            return _masterOrgGuid;
        }

        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                GetAndMaintainCache();

                return Unit.Default;
            });
        }

        public void ClearCache()
        {
            _source.Clear();
            _assignedOrganizationsSourceCache.Clear();
        }

        /// <summary>
        /// Adds and updates without clearing, so organizations deleted elsewhere stay cached until
        /// ClearCache runs.
        /// </summary>
        private void GetAndMaintainCache()
        {
            IOrganizationService service = _serviceFactory.CreateClient<IOrganizationService>();
            IOperatorService opservice = _serviceFactory.CreateClient<IOperatorService>();

            var orgs = service.GetOrganizations();
            _source.AddOrUpdate(orgs);

            var assignedOrgs = service.GetCurrentOperatorsAssignedOrganizations();

            // A placeholder keyed by AllOrganizationFilterGuid so the assigned list can offer an
            // all-organizations filter; it is not a real organization.
            var allOrganizations = new Organization()
            {
                OrganizationGuid = Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid,
                Name = "ALL ORGANIZATIONS"
            };
            _assignedOrganizationsSourceCache.AddOrUpdate(allOrganizations);

            // Added after the placeholder; an assigned organization with the same guid would
            // replace it.
            _assignedOrganizationsSourceCache.AddOrUpdate(assignedOrgs);


        }

        /// <summary>
        /// Reads from the service each time and does not touch the cache.
        /// </summary>
        public IEnumerable<Organization> GetAllOrganizations()
        {
            IOrganizationService service = _serviceFactory.CreateClient<IOrganizationService>();
            return service.GetOrganizations();
        }

        public Task<IEnumerable<Organization>> GetOperatorsAssignedOrganizationsAsync(int operatorUserId)
        {
            return Task.Run(() =>
            {
                // Starts as an empty list, so the task yields empty rather than null if the
                // callback does not set it.
                IEnumerable<Organization> result = new List<Organization>();
                WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
                {
                    result = client.GetAssignedOrganizations(operatorUserId);
                });
                return result;
            });
        }

        public Task<IEnumerable<Organization>> GetOperatorsDirectAssignedOrganizationsAsync(int operatorUserId)
        {
            return Task.Run(() =>
            {
                IEnumerable<Organization> result = new List<Organization>();
                WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
                {
                    result = client.GetDirectAssignedOrganizations(operatorUserId);
                });
                return result;
            });
        }

        public Task<GenericResult> AddOperatorToOrganizationAsync(int operatorUserId, Guid organizationGuid)
        {
            return Task.Run(() =>
            {
                // Stays null if the callback does not set it, so callers must handle a null
                // result.
                GenericResult result = null;
                WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
                {
                    result = client.AddToOrganization(operatorUserId, organizationGuid);
                });
                return result;
            });
        }

        public Task<GenericResult> RemoveOperatorFromOrganizationAsync(int operatorUserId, Guid organizationGuid)
        {
            return Task.Run(() =>
            {
                GenericResult result = null;
                WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
                {
                    result = client.RemoveFromOrganization(operatorUserId, organizationGuid);
                });
                return result;
            });
        }

        public void Remove(Guid organizationGuid)
        {
            WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
            {
                client.RemoveOrganization(organizationGuid);
                // Cache removal happens inside the callback, right after the service call, and
                // does not touch the assigned cache.
                _source.Remove(organizationGuid);
            });

        }

        /// <summary>
        /// Sends one service removal per guid, then removes all of them from the full cache in a
        /// single batch.
        /// </summary>
        public void RemoveMany(IEnumerable<Guid> guids)
        {
            WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
            {
                foreach(var guid in guids)
                {
                    client.RemoveOrganization(guid);
                }
                _source.Remove(guids);
            });
        }

        public Task<GenericSaveEventArgs> SaveOrganizationAsync(Organization o)
        {
            return Task.Run(() =>
            {

                GenericSaveEventArgs eventArgs = null;
                WithClient(_serviceFactory.CreateClient<IOrganizationService>(), client =>
                {
                    // Id 0 marks a new organization; the flag is taken before the update call.
                    var isNew = o.OrganizationId == 0;
                    var returnOrganization = client.UpdateOrganization(o);

                    if (returnOrganization != null)
                    {
                        eventArgs = new GenericSaveEventArgs(returnOrganization, isNew);

                        // If the update was a success update the source cache to keep things synced without having to get all again
                        _source.AddOrUpdate(returnOrganization);
                        _assignedOrganizationsSourceCache.AddOrUpdate(returnOrganization);
                    }
                });

                // A null service result gives (null, false), and neither cache is updated.
                if (eventArgs == null) eventArgs = new GenericSaveEventArgs(null, false);

                return eventArgs;
            });
        }

        /// <summary>
        /// Return a default organization
        /// </summary>
        /// <returns></returns>
        public Guid GetOperatorsDefaultOrganizationGuid()
        {
            Guid returnVal = Guid.Empty;

            // May make a service call on the first use of GetMasterOrgGuid.
            Guid masterGuid = GetMasterOrgGuid();

            //Test case determines if operator belongs to the master organization
            var isInMasterOrganization = AssignedOrganizations.Items.Where(x => x.OrganizationGuid == masterGuid).Any();
            // The selected organization guid in this state provider overrides the computed default
            // unless it is empty or the all-organizations filter.
            var stateProvider = Locator.Current.GetService<IClientStateProvider>();
            if (isInMasterOrganization)
            {
                //set to master by default
                returnVal = stateProvider.SelectedOrganizationGuid == Guid.Empty ||
                                 stateProvider.SelectedOrganizationGuid == Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid
                                  ? masterGuid
                                  : stateProvider.SelectedOrganizationGuid;
            }
            else
            {
                //If not in the master organization but assigned to other organizations
                // After a refresh the cache also holds the synthetic entry, which is no organization.
                var assignedOrganization = AssignedOrganizations.Items.FirstOrDefault(x => x.OrganizationGuid != Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid);

                if (assignedOrganization != null)
                {
                    // For example, if the selected guid is Guid.Empty, the first real assigned
                    // organization is returned; if it is some other guid, that guid is returned.
                    // If no real organization is assigned, the result stays Guid.Empty.
                    returnVal = stateProvider.SelectedOrganizationGuid == Guid.Empty ||
                                 stateProvider.SelectedOrganizationGuid == Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid
                                  ? assignedOrganization.OrganizationGuid
                                  : stateProvider.SelectedOrganizationGuid;
                }
            }

            return returnVal;
        }

    }
}
