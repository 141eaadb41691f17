using Akavache;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Client.Contracts;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reactive.Threading.Tasks;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    public class MobileCredentialProvider : BaseProvider, IMobileCredentialProvider
    {
        #region Constructors & private member variables
        IServiceFactory _serviceFactory;
        readonly IUserProvider _userProvider;
        readonly ISourceCache<MobileCredentialUserDTO, int> _source;
        readonly IObservableCache<MobileCredentialUserDTO, int> _all;
        readonly IDisposable _cleanup;

        public MobileCredentialProvider(IServiceFactory serviceFactory = null, IUserProvider userProvider = null)
            : base()
        {
            // If no factory is passed in, the Splat locator supplies it, and that yields null when
            // nothing is registered.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();

            // The cache is keyed by UserId, so a second DTO with the same UserId replaces the
            // first rather than adding a row.
            _source = new SourceCache<MobileCredentialUserDTO, int>(c => c.UserId);

            // This is a read-only view for consumers. Only this class changes _source.
            _all = _source.AsObservableCache();

            // Disposing _cleanup disposes the view first, then the source. After that neither
            // cache may be used.
            _cleanup = new CompositeDisposable(_all, _source);
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Deletes the existing Mobility credential user profile then rebuilds and syncs the devices users.
        /// </summary>
        public Task RebuildAndSyncAsync()
        {
            // Task.Run keeps the blocking service call off the calling thread, such as the WPF
            // dispatcher.
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    client.RebuildAndSync();
                });
            });
        }

        /// <summary>
        /// Clears the provider's internal cache and removes all cached MobileCredentialUserDTO objects.
        /// </summary>
        public void ClearCache()
        {
            // Subscribers to All receive a removal for every cached user.
            _source.Clear();
        }

        /// <summary>
        /// Send a command to the device to stop syncing any users.
        /// </summary>
        public Task CancelSyncAsync()
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    client.CancelSync();
                });
            });        
        }

        /// <summary>
        /// Send a command to the device to update Mobility credential settings.
        /// </summary>
        public Task<MobileCredentialSettings> UpdateSettingsCommandAsync(MobileCredentialSettings settings)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    // The caller's settings are replaced with the service's reply, and that reply
                    // is what the task returns.
                    settings = client.UpdateMobileCredentialSettings(settings);
                });

                return settings;
            });
        }

        /// <summary>
        /// Get the deviece's Mobility credential settings.
        /// </summary>
        public Task<MobileCredentialSettings> GetMobileCredentialSettingsAsync()
        {
            return Task.Run(() =>
            {
                // This stays null unless the client callback assigns it.
                MobileCredentialSettings settings = null;
                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    settings = client.GetMobileCredentialSettings();
                });

                return settings;
            });
        }

        /// <summary>
        /// Get the deviece's Mobility credential status.
        /// </summary>
        public Task<MobileCredentialStatus> GetMobileCredentialStatusAsync()
        {
            return Task.Run(() =>
            {
                MobileCredentialStatus status = null;
                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    status = client.GetMobileCredentialStatus();
                });

                return status;
            });
        }


        /// <summary>
        /// This goes straight to the service and leaves the local cache untouched. Use RefreshAsync
        /// to reload All.
        /// </summary>
        public Task<IEnumerable<MobileCredentialUserDTO>> GetAllCredentialUsersAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<MobileCredentialUserDTO> users = null;

                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    users = client.GetAllMobileCredentialUsers();
                });
                return users;
            });
        }

        /// <summary>
        /// Save a MobileCredentialUser user.
        /// </summary>
        /// <param name="mcu">The mobilecredentialuserdto.</param>
        public Task<MobileCredentialUserDTO> SaveMobileCredentialUserDtoAsync(MobileCredentialUserDTO mcu)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
                {
                    mcu = client.SaveMobileCredentialUserDto(mcu);
                });

                // The service's reply is cached, not the argument, so All holds what the server
                // saved under its UserId.
                if (mcu != null)
                    _source.AddOrUpdate(mcu);

                // This refreshes the user provider's cached copy of the same user. _userProvider
                // is null when neither the caller nor the locator supplied one.
                if (mcu != null)
                    _userProvider?.RefreshUserInCache(mcu.UserId);

                return mcu;
            });
        }

        #endregion
        #region Caching

        // The IObservableCache allows us to query any locally cached MobileCredentialUserDTOs
        public IObservableCache<MobileCredentialUserDTO, int> All => _all;

        public void Dispose()
        {
            _cleanup.Dispose();
        }

        #endregion
        #region Saved advanced credential filters

        /// <summary>
        /// Gets the saved advanced credential filter groups.
        /// </summary>
        public IObservable<List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> GetSavedAdvancedCredentialFiltersAsync()
        {
            // Defer makes the blob cache lookup run on each subscription rather than when this
            // method is called. GetOrCreateObject stores an empty list under the key when none
            // exists yet.
            return Observable.Defer(() =>
                   BlobCache.UserAccount.GetOrCreateObject("SavedCredentialAdvancedSearches", GetNewSaveAdvancedCredentialFilterList));
        }

        // Returns a new, empty list of saved advanced credential filter groups.
        List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>> GetNewSaveAdvancedCredentialFilterList()
        {
            return new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();
        }

        /// <summary>
        /// Gets the credentials using filters. The filter group contains one or more filters
        /// that are used to filter the credentials.
        /// </summary>
        /// <param name="filterGroup">The filter group.</param>
        public Task<IEnumerable<CredentialDTO>> GetCredentialsUsingFiltersAsync(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            return Task.Run(() =>
            {
                return GetCredentialsUsingFilters(filterGroup);
            });
        }

        // Retrieves the credentials using the specified filter group.
        IEnumerable<CredentialDTO> GetCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<CredentialDTO> list = null;

            // Filtering is done by the credential service, not the cloud service used elsewhere in
            // this class.
            WithClient(_serviceFactory.CreateClient<ICredentialService>(), client =>
            {
                list = client.GetCredentialsUsingFilters(filterGroup);
            });

            return list;
        }


        /// <summary>
        /// Saves the credential advanced filter.
        /// </summary>
        /// <param name="filterGroup">The filter group.</param>
        public async Task<IEnumerable<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedCredentialFilterAsync(
            AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();

            var filters = new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();
            // The stored list is copied into a new list so the remove and add below work on a
            // local copy before it is written back.
            filters.AddRange(await BlobCache.UserAccount.GetOrCreateObject("SavedCredentialAdvancedSearches", GetNewSaveAdvancedCredentialFilterList));

            // Remove the existing filter set if exists
            var existingGroup = filters.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);

            if (existingGroup != null)
                filters.Remove(existingGroup);

            // Add the new/updated filter group to the list
            if (filters == null)
                filters = new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();

            // The saved group goes to the end of the list, so a re-saved filter moves behind the
            // others.
            filters.Add(filterGroup);

            // Update the blob cache with the filters
            await BlobCache.UserAccount.InsertObject("SavedCredentialAdvancedSearches", filters);

            return filters;
        }

        /// <summary>
        /// Removes the saved advanced user filter.
        /// </summary>
        /// <param name="filterGroup">The filter group.</param>
        public async Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();
            var filters = new List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>();
            filters.AddRange(await BlobCache.UserAccount.GetOrCreateObject("SavedCredentialAdvancedSearches", GetNewSaveAdvancedCredentialFilterList));

            // Remove the existing filter set if exists
            var existingGroup = filters.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);

            if (existingGroup != null)
                filters.Remove(existingGroup);

            // The list is written back even when no name matched, so the stored key always exists
            // afterwards.
            await BlobCache.UserAccount.InsertObject("SavedCredentialAdvancedSearches", filters);
        }

        #endregion
        #region Private methods


        /// <summary>
        /// This reloads All from the service and completes once the cache has been refilled.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await Task.Run(() =>
            {
                // Clearing before the reload drops users the service no longer returns. Between
                // the clear and the reload, subscribers to All briefly see an empty cache.
                _source.Clear();
                GetAndMaintainCredentialCache();
                return Unit.Default;
            });
        }

        void GetAndMaintainCredentialCache()
        {
            WithClient(_serviceFactory.CreateClient<ISytaroCloudService>(), client =>
            {
                IEnumerable<MobileCredentialUserDTO> users = client.GetAllMobileCredentialUsers();
                // This is a single batch update, so subscribers get one change set. If a UserId
                // repeats in the list, the last entry wins.
                this._source.AddOrUpdate(users);
            });
        }
        #endregion
    }
}
