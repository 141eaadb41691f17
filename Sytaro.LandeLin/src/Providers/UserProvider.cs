using Akavache;
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// This class handles all communication to the Sytaro Core Service concerning the Users
    /// </summary>
    public class UserProvider : BaseProvider, Sytaro.LandeLin.Providers.IUserProvider
    {
        #region members
        private readonly IObservableCache<Sytaro.Client.Entities.User, int> _all;
        private readonly ISourceCache<Sytaro.Client.Entities.User, int> _source;
        private readonly Sytaro.Core.Contracts.IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;
        private readonly object _locker = new object();
        private Sytaro.LandeLin.Providers.ICredentialProvider _credentialProvider;
        #endregion
        #region constructors
        /// <summary>
        /// Default constructor for UserProvider
        /// </summary>
        public UserProvider(Sytaro.Core.Contracts.IServiceFactory serviceFactory) : base(null)
        {
            // When no factory is passed, the one registered with the Splat locator is used.
            _serviceFactory = serviceFactory ?? Splat.Locator.Current.GetService<Sytaro.Core.Contracts.IServiceFactory>();
            // The credential provider is resolved once here and kept for the provider's lifetime.
            // Unlike the service factory, it is always taken from the locator.
            _credentialProvider = Splat.Locator.Current.GetService<Sytaro.LandeLin.Providers.ICredentialProvider>();

            // Users are keyed by UserId, so AddOrUpdate replaces any entry with the same id rather
            // than adding a second one.
            _source = new SourceCache<Sytaro.Client.Entities.User, int>(u => u.UserId);
            _all = _source.AsObservableCache();

            // Disposing the provider disposes both the read-only view and the source cache.
            _cleanup = new CompositeDisposable
            {
                _all,
                _source
            };
        }
        #endregion
        #region methods
        /// <summary>
        /// This private method will retrieve all users and maintain the cacheasync
        /// </summary>
        private void GetAndMaintainUserCache()
        {
            // Each call creates a new service client from the factory.
            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                var users = client.GetAllUsers();
                // Entries the server no longer returns are not removed here. RefreshAsync clears
                // the cache first for that reason.
                _source.AddOrUpdate(users);
            });
        }
        /// <summary>
        /// This method refreshes the cache by removing all existing entries and calling the GetAndMantainUserCache againasync
        /// </summary>
        /// <returns></returns>
        public async Task<Unit> RefreshAsync()
        {
            // The server calls run on the thread pool, so awaiting this from the UI thread does
            // not block it.
            return await Task.Run(() =>
            {
                // The cache is cleared first because the reload only adds or updates entries.
                // Users deleted on the server would otherwise stay in the list. Subscribers see
                // every entry removed, then the fresh set added.
                _source.Clear();
                GetAndMaintainUserCache();
                return Unit.Default;
            });
        }
        /// <summary>
        /// This method will clear the cacheasync, without refreshing it again
        /// </summary>
        public void ClearCache()
        {
            // All stays empty until RefreshAsync runs again.
            _source.Clear();
        }
        public IObservableCache<Sytaro.Client.Entities.User, int> All => _all;
        #endregion
        #region dispose
        /// <summary>
        /// This method frees all connections held by this class
        /// </summary>
        public void Dispose()
        {
            _cleanup.Dispose();
        }
        #endregion
        #region endpoints
        #region SavedSearches
        /// <summary>
        /// Save user advanced filters
        /// </summary>
        public async Task<IEnumerable<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>> SaveAdvancedUserFilterAsync(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            //Delete duplicate saved filter if it exists
            var keys = BlobCache.UserAccount.GetAllKeys();

            var filters = new List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>();
            // When nothing is stored under the key yet, this yields an empty list, so the first
            // save starts from no filters.
            var filtersToRemove = await BlobCache.UserAccount.GetOrCreateObject("SavedUserAdvancedSearches", GetNewSaveAdvancedUserFilterList);
            filters.AddRange(filtersToRemove);

            // Saved filter names are kept unique. Saving under a name that already exists replaces
            // that entry, and the new version moves to the end of the list.
            var duplicateFilter = filters.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);
            if (duplicateFilter != null)
                filters.Remove(duplicateFilter);

            if (filters == null)
                filters = new List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>();

            filters.Add(filterGroup);

            // The whole list is written back under the one key, so the stored set is exactly what
            // this call built.
            await BlobCache.UserAccount.InsertObject("SavedUserAdvancedSearches", filters);

            return filters;
        }
        /// <summary>
        /// Remove users advanced filter
        /// </summary>
        public async Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            var keys = BlobCache.UserAccount.GetAllKeys();

            var filters = new List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>();
            var savedFilters = await BlobCache.UserAccount.GetOrCreateObject("SavedUserAdvancedSearches", GetNewSaveAdvancedUserFilterList);
            filters.AddRange(savedFilters);

            // Filters match by SavedFilterName only; the other fields of filterGroup are ignored.
            // With no match, the stored list is written back unchanged.
            var filtersToRemove = filters.FirstOrDefault(x => x.SavedFilterName == filterGroup.SavedFilterName);
            if (filtersToRemove != null)
                filters.Remove(filtersToRemove);

            await BlobCache.UserAccount.InsertObject("SavedUserAdvancedSearches", filters);
        }
        /// <summary>
        /// Get saved advanced user filters
        /// </summary>
        public IObservable<List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>> GetSavedAdvancedUserFiltersAsync()
        {
            // Defer postpones the cache read until subscription, so each subscriber reads the list
            // as stored at that moment rather than when this method was called.
            return Observable.Defer(() => BlobCache.UserAccount.GetOrCreateObject("SavedUserAdvancedSearches", GetNewSaveAdvancedUserFilterList));
        }
        /// <summary>
        /// Get new save advanced filter structure
        /// </summary>
        private List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>> GetNewSaveAdvancedUserFilterList()
        {
            return new List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>();
        }
        #endregion

        #region RemoveMany

        /// <summary>
        /// This method will remove a user based on its id from the system as well as the cacheasync
        /// </summary>
        /// <param name="id">UserId</param>
        public void Remove(int id)
        {
            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                client.RemoveUser(id);
                // The local entry is removed only after the server call has returned.
                _source.Remove(id);
            });
        }
        /// <summary>
        /// This method will remove multiple users based on theit id from the system as well as the cacheasync
        /// </summary>
        /// <param name="ids">A list of userids</param>
        public void RemoveMany(IEnumerable<int> ids)
        {
            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                client.RemoveUsers(ids);
                // Ids that are not in the cache leave it unchanged.
                _source.Remove(ids);
            });
        }

        #endregion
        #region Add/Update
        /// <summary>
        /// Updates or Adds a user based on its id.  If no id is set with a value higher than 0 it will save it async, otherwise it will update the user
        /// </summary>
        /// <param name="user">The user to be updated or saved</param>
        public async Task<GenericSaveEventArgs> SaveUserAsync(Sytaro.Client.Entities.User user)
        {
            return await Task.Run(() =>
            {
                GenericSaveEventArgs eventArgs = null;
                this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
                {
                    //is new if id is 0 and old if it has an id
                    var isNew = user.UserId == 0;
                    var savedUser = client.UpdateUser(user);
                    if (savedUser != null)
                    {
                        eventArgs = new GenericSaveEventArgs(savedUser, isNew);
                        // The cache takes the copy returned by the server, not the argument, so it
                        // is keyed by the id the server assigned.
                        _source.AddOrUpdate(savedUser);
                    }
                });

                // Callers always get event args back. A null entity with isNew false means nothing
                // was saved or returned.
                if (eventArgs == null)
                {
                    eventArgs = new GenericSaveEventArgs(null, false);
                }
                return eventArgs;
            });
        }
        #endregion
        #region ImportUser
        public async Task<ImportResults<ImportUserDTO>> ImportUserAsync(ImportUserDTO user)
        {
            return await Task.Run(() =>
            {
                ImportResults<ImportUserDTO> importResults = null;
                this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
                {
                    importResults = client.ImportUser(user);
                });

                // This is null if the client callback did not assign a result.
                return importResults;
            });
        }

        #endregion

        #region GetUsersByIdUsingFilters
        /// <summary>
        /// Get users by Id using filters
        /// </summary>
        /// <param name="filterGroup">Filter group</param>
        /// <returns>List of user Ids for given filter</returns>
        public async Task<IEnumerable<int>> GetUsersByIdUsingFiltersAsync(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            return await Task.Run(() => GetUsersByIdUsingFilters(filterGroup));
        }
        /// <summary>
        /// Get users by Id using filters
        /// </summary>
        /// <param name="filterGroup">Filter group</param>
        /// <returns>List of user Ids for given filter</returns>
        public IEnumerable<int> GetUsersByIdUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<int> list = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                list = client.GetUsersByIdUsingFilters(filterGroup);
            });

            // This may be null when no result was assigned by the client callback.
            return list;
        }
        #endregion

        #region GetUsersUsingFilters
        /// <summary>
        /// Get users using filters
        /// </summary>
        /// <param name="filterGroup">Filter group</param>
        /// <returns>Users for given filter</returns>
        public async Task<IEnumerable<Client.Entities.User>> GetUsersUsingFiltersAsync(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            return await Task.Run(() => GetUsersUsingFilters(filterGroup));
        }
        /// <summary>
        /// Get users using filters
        /// </summary>
        /// <param name="filterGroup">Filter group</param>
        /// <returns>Users for given filter</returns>
        public IEnumerable<Client.Entities.User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<Client.Entities.User> list = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                list = client.GetUsersUsingFilters(filterGroup);
            });

            // This may be null when no result was assigned by the client callback.
            return list;
        }
        #endregion

        /// <summary>
        /// Get users for export
        /// </summary>
        /// <returns></returns>
        public Task<IEnumerable<ExportUserDTO>> GetUsersForExportAsync()
        {
            return Task.Run(() => GetUsersForExport());
        }

        /// <summary>
        /// Get users for export synchronously
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ExportUserDTO> GetUsersForExport()
        {
            IEnumerable<ExportUserDTO> list = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                list = client.GetUsersForExport();
            });

            // This may be null when no result was assigned by the client callback.
            return list;
        }

        /// <summary>
        /// This method will retrieve a user based on the userid
        /// </summary>
        /// <param name="userId">userId</param>
        /// <returns>User</returns>
        public Sytaro.Client.Entities.User GetUser(int userId)
        {
            Client.Entities.User user = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                user = client.GetUser(userId);
            });

            return user;
        }
        public void RefreshUserInCache(int userId)
        {
            // Ids of 0 or less are skipped; SaveUserAsync treats 0 as a user not yet saved.
            if(userId > 0)
            {
                var localUser = GetUser(userId);

                // When the server returns no user, the existing cache entry is left as it is and
                // is not removed.
                if (localUser != null)
                    _source.AddOrUpdate(localUser);
            }
        }

        /// <summary>
        /// Get user by external id
        /// </summary>
        /// <param name="externalId">External Id</param>
        /// <returns></returns>
        public Client.Entities.User GetUserByExternalId(string externalId)
        {
            Client.Entities.User user = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                user = client.GetUserByExternalId(externalId);
            });

            return user;
        }

        public async Task<Client.Entities.User> GetUserAsync(int userId)
        {
            return await Task.Run(() => GetUser(userId));
        }

        public IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair()
        {
            IEnumerable<SimpleKeyValuePair> users = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                users = client.GetUsersAsKeyValuePair();
            });

            // Callers always get a non-null sequence. A null or empty server result becomes an
            // empty list.
            if (users != null && users.Count() > 0)
                return users;

            return new List<SimpleKeyValuePair>();
        }

        /// <summary>
        /// Get users as key value pair
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<SimpleKeyValuePair>> GetUsersAsKeyValuePairAsync()
        {
            return await Task.Run(() => GetUsersAsKeyValuePair());
        }
        /// <summary>
        /// Get users portrait
        /// </summary>
        /// <param name="userId">User's id</param>
        /// <returns>User's portrait</returns>
        public Sytaro.Client.Entities.Media GetUserPortrait(int userId)
        {
            Sytaro.Client.Entities.Media media = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                media = client.GetUserPortrait(userId);
            });

            return media;
        }

        /// <summary>
        /// Get user portrait
        /// </summary>
        /// <param name="userId">user id</param>
        /// <returns>user portrait as a media item</returns>
        public async Task<Client.Entities.Media> GetUserPortraitAsync(int userId)
        {
            return await Task.Run(() =>
            {
                return GetUserPortrait(userId);
            });
        }

        public Client.Entities.User UpdatePortraitForUser(Client.Entities.User user, Client.Entities.Media media)
        {
            Client.Entities.User u = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                // The returned user is not written to the cache; RefreshUserInCache can bring the
                // cached copy up to date.
                u = client.UpdatePortraitForUser(user, media);
            });

            return u;
        }

        public async Task<Client.Entities.User> UpdatePortriatForUserAsync(Client.Entities.User user, Client.Entities.Media media)
        {
            return await Task.Run(() =>
            {
                return UpdatePortraitForUser(user, media);
            });
        }

        public Client.Entities.User DeletePortraitFromUser(Client.Entities.User user)
        {
            Client.Entities.User u = null;

            this.WithClient<IUserService>(_serviceFactory.CreateClient<Sytaro.Client.Contracts.IUserService>(), (client) =>
            {
                // As with the portrait update, the cache is not changed here.
                u = client.DeletePortraitFromUser(user);
            });

            return u;
        }

        public async Task<Client.Entities.User> DeletePortraitFromUserAsync(Client.Entities.User user)
        {
            return await Task.Run(() =>
            {
                return DeletePortraitFromUser(user);
            });
        }

        public int GetActiveCredentialCount(int userId)
        {
            var credentialList = _credentialProvider.GetCredentialList(userId);

            // A null or empty credential list counts as 0.
            if (credentialList == null || !credentialList.Any())
                return 0;

            // Only credentials that have a CryptoCredentialId and Active status are counted. For
            // example, with three credentials of which two are active and one of those has no
            // CryptoCredentialId, the count is 1.
            return credentialList.Where(x => x.CryptoCredentialId != null && x.CredentialStatus == Core.Enums.CredentialStatus.Active).Count();
        }

        #endregion

        #region Filter results

        /// <summary>
        /// Setting IncludeInResults on a cached object raises no change by itself. Re-adding every
        /// item makes the cache publish the new flags to subscribers. ids is enumerated once per
        /// cached user.
        /// </summary>
        public void SetFilterResults(IEnumerable<int> ids)
        {
            var items = new List<User>();
            foreach (var item in _source.Items)
            {
                if (ids.Contains(item.UserId))
                    item.IncludeInResults = true;
                else
                    item.IncludeInResults = false;

                items.Add(item);
            }

            _source.AddOrUpdate(items);
        }

        /// <summary>
        /// Every user is marked as included again, which matches the state before any filter was
        /// applied.
        /// </summary>
        public void ClearFilterResults()
        {
            var items = new List<User>();
            foreach (var item in _source.Items)
            {
                item.IncludeInResults = true;
                items.Add(item);
            }
            _source.AddOrUpdate(items);
        }
        #endregion
    }
}
