/*
 * Keeps an observable cache of access profiles, keyed by AccessProfileId, and wraps calls to
 * IAccessProfileService. Each service call runs through the inherited WithClient with a freshly
 * created client, and the async variants push that work onto the thread pool with Task.Run.
 * RefreshAsync empties the cache and then refills it from the profiles-with-privileges list, so
 * subscribers to All see every entry removed and then re-added. Saves return event args and do not
 * touch the cache; callers can push a saved profile in through UpdateCacheItem, while
 * RemoveAccessProfileAsync drops the cache entry itself.
 */
using System;
using System.Collections.Generic;
using System.Security.Authentication.ExtendedProtection;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.UI;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.Providers
{
    public class AccessProfileProvider : BaseProvider, IAccessProfileProvider, IDynamicDataProvider<AccessProfile>, IDisposable
    {
        private IServiceFactory _serviceFactory;
        /// <summary>
        /// Writable cache that every mutation goes through; the key selector given in the
        /// constructor makes AccessProfileId the identity, so adding a profile whose id is already
        /// present replaces it.
        /// </summary>
        private readonly ISourceCache<AccessProfile, int> _source;
        /// <summary>
        /// Read-only view of _source exposed through All, so consumers can observe changes but
        /// cannot edit the cache.
        /// </summary>
        private readonly IObservableCache<AccessProfile, int> _all;

        public AccessProfileProvider(IServiceFactory serviceFactory) : base()
        {
            _serviceFactory = serviceFactory;


            _source = new SourceCache<AccessProfile, int>(ap => ap.AccessProfileId);
            _all = _source.AsObservableCache();
        }

        public IObservableCache<AccessProfile, int> All
        {
            get { return _all; }
        }

        /// <summary>
        /// Clearing first means profiles deleted on the server since the last load do not linger,
        /// because AddOrUpdate alone would only add or replace.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            _source.Clear();
            return await GetAndMaintainCacheAsync();
        }

        private async Task<Unit> GetAndMaintainCacheAsync()
        {
            // Loads the list that includes privileges, not the plain list from
            // GetAccessProfileList, so cached profiles carry their privileges.
            var accessProfiles = await GetAccessProfileListWithPrivilegesAsync();
            _source.AddOrUpdate(accessProfiles);

            return Unit.Default;
        }


        public Task<IEnumerable<AccessProfile>> GetAccessProfileListAsync()
        {
            return Task.Run(() => GetAccessProfileList());
        }

        public IEnumerable<AccessProfile> GetAccessProfileList()
        {
            // Stays null unless the WithClient callback assigns it, and that null is returned as
            // is.
            IEnumerable<AccessProfile> accessProfiles = null;
            WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
            {
                accessProfiles = client.GetAccessProfiles();
            });
            return accessProfiles;
        }
        public Task<IEnumerable<AccessProfile>> GetAccessProfileListWithPrivilegesAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<AccessProfile> accessProfiles = null;
                WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
                {
                    accessProfiles = client.GetAccessProfilesWithPrivileges();
                });
                return accessProfiles;
            });
        }
        public Task RemoveDoorPrivilegeAsync(int privilegeId)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
                {
                    client.RemoveDoorPrivilege(privilegeId);
                });
            });
        }
        public Task RemoveDoorGroupPrivilegeAsync(int privilegeId)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
                {
                    client.RemoveDoorGroupPrivilege(privilegeId);
                });
            });
        }
        public Task<GenericSaveEventArgs> SavePrivilegeAsync(PrivilegeItem addedPrivilage)
        {
            return Task.Run(() =>
            {
                GenericSaveEventArgs privilegeEventArgs = null;
                WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
                {
                    // Read from the argument before the save, so a privilege sent with PrivilegeId
                    // 0 is reported as new (isNew true) whatever the returned item holds.
                    var isNew = addedPrivilage.PrivilegeId == 0;
                    IPrivilegeItem privilege = client.SavePrivilege(addedPrivilage);
                    if (privilege != null)
                    {
                        privilegeEventArgs = new GenericSaveEventArgs(privilege, isNew);
                    }
                });
                // When the service returns null, callers still get a non-null result, carrying a
                // null item and isNew false.
                if (privilegeEventArgs == null)
                {
                    privilegeEventArgs = new GenericSaveEventArgs(null, false);
                }
                return privilegeEventArgs;
            });
        }

        /// <summary>
        /// Adds the profile, or replaces the entry with the same AccessProfileId, and pushes the
        /// change to subscribers of All.
        /// </summary>
        public void UpdateCacheItem(AccessProfile accessProfile)
        {
            _source.AddOrUpdate(accessProfile);
        }

        public Task<GenericSaveEventArgs> SaveAccessProfileAsync(AccessProfile newAccessProfile)
        {
            return Task.Run(() =>
            {
                GenericSaveEventArgs privilegeEventArgs = null;
                WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
                {
                    // Same rule as for privileges: an AccessProfileId of 0 marks the profile as
                    // new.
                    var isNew = newAccessProfile.AccessProfileId == 0;
                    var savedAccessProfile = client.SaveAccessProfile(newAccessProfile);
                    if (savedAccessProfile != null)
                    {
                        privilegeEventArgs = new GenericSaveEventArgs(savedAccessProfile, isNew);
                    }
                });
                if (privilegeEventArgs == null)
                {
                    privilegeEventArgs = new GenericSaveEventArgs(null, false);
                }
                return privilegeEventArgs;
            });
        }
        public Task RemoveAccessProfileAsync(int accessProfileId)
        {
            // Removed from the cache synchronously, before the service task starts, so the entry
            // is gone even if the later service call throws.
            _source.Remove(accessProfileId);
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IAccessProfileService>(), client =>
                {
                    client.RemoveAccessProfile(accessProfileId);
                });
            });
        }
        public void ClearCache()
        {
            _source.Clear();
        }

        public void Dispose()
        {
        }
    }
}
