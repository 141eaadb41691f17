/*
 * Keeps a local, observable cache of user groups and wraps calls to the remote user group and user
 * services. A DynamicData source cache keyed by UserGroupId holds the groups. All exposes a
 * read-only view of it, and RefreshAsync, SaveUserGroupAsync, ClearCache and the remove methods
 * change it, so subscribers see each change. Each remote call goes through WithClient with a
 * client created by the service factory, and its result is copied out of the lambda into a local.
 * A separate plain dictionary holds each user's group ids, and the methods that assign or remove a
 * user drop that user's entry so the next lookup goes back to the service. Most Async methods run
 * their synchronous counterparts on the thread pool.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using DynamicData;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;

namespace Sytaro.LandeLin.Providers {
    public class UserGroupProvider : BaseProvider, IUserGroupProvider, IDynamicDataProvider<UserGroup>, IDisposable {
        /// <summary>
        /// Read-only view over _source, handed out by All and disposed together with _source.
        /// </summary>
        private readonly IObservableCache<UserGroup, int> _all;
        /// <summary>
        /// Keyed by UserGroupId, so adding a group whose id is already present replaces the stored
        /// entry instead of adding a second one.
        /// </summary>
        private readonly ISourceCache<UserGroup, int> _source;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;

        /// <summary>
        /// Taken only by Remove; the other methods that write to _source do not lock it.
        /// </summary>
        private readonly Object _locker = new Object();

        /// <summary>
        /// Per-user lists of group ids, keyed by user id. GetUsersUserGroupIdsAsync fills these
        /// entries and the assign and remove methods drop the entry of the user they change.
        /// ClearCache and RefreshAsync leave these entries as they are.
        /// </summary>
        private readonly Dictionary<int, List<int>> _UsersUserGroupsCache =
            new Dictionary<int, List<int>>();

        /// <summary>
        /// A null factory falls back to the one registered with the Splat locator.
        /// </summary>
        public UserGroupProvider(IServiceFactory serviceFactory = null) : base(null) {
            _serviceFactory = serviceFactory ?? Splat.Locator.Current.GetService<IServiceFactory>();
            _source = new SourceCache<UserGroup, int>(ug => ug.UserGroupId);

            _all = _source.AsObservableCache();
            // Disposing _cleanup disposes the view and the source together; Dispose relies on
            // this.
            _cleanup = new CompositeDisposable(
                _all,
                _source
            );
        }

        /// <summary>
        /// Gets the users user group ids.
        /// Will use cache by default
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="useCache">if set to <c>true</c> [use cache].</param>
        public async Task<List<int>> GetUsersUserGroupIdsAsync(int userId, bool useCache = true) {
            // A hit returns the stored list itself, not a copy, so a caller that changes it also
            // changes what later callers get for that user.
            if (useCache && _UsersUserGroupsCache.TryGetValue(userId, out var cachedGroups)) {
                return cachedGroups;
            }

            // There is no await in this method, so the service call runs on the caller's thread
            // and the returned task is already complete.
            var groups = GetAssignedUserGroups(userId);

            // For user 5 with groups 3 and 7 this stores [3, 7]. A later call with useCache true
            // returns that list until an assign or remove call for user 5 drops the entry. With
            // useCache false the service is asked again and the entry is overwritten.
            _UsersUserGroupsCache[userId] = groups.Select(x => x.UserGroupId).ToList();

            // The caller gets a separate list with the same ids, not the stored one.
            return groups.Select(x => x.UserGroupId).ToList();
        }


        /// <summary>
        /// Fetches every group, with the service call given false, and merges them into _source by
        /// key. Nothing is removed here; only RefreshAsync calls this, after clearing.
        /// </summary>
        private void GetAndMaintainCache() {
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    var data = client.GetUserGroups(false);
                    _source.AddOrUpdate(data);
                });
        }

        /// <summary>
        /// Refreshes the cache.
        /// </summary>
        public async Task<Unit> RefreshAsync() {
            return await Task.Run(() => {
                // Clearing first means groups no longer returned by the service drop out.
                // Subscribers to All see the cache empty until the reload adds the groups back.
                _source.Clear();
                GetAndMaintainCache();
                return Unit.Default;
            });
        }

        /// <summary>
        /// Clears the Cache.
        /// </summary>
        public void ClearCache() {
            // Empties only the group cache; nothing is reloaded until RefreshAsync runs.
            _source.Clear();
        }

        /// <summary>
        /// Gets all.
        /// </summary>
        /// <value>
        /// All.
        /// </value>
        public IObservableCache<UserGroup, int> All {
            get { return _all; }
        }

        /// <summary>
        /// Remove the specified items from the local cache
        /// </summary>
        /// <param name="items">The items.</param>
        public void Remove(IEnumerable<UserGroup> items) {
            // Removes the items from the local cache only and does not call the server. Any
            // exception is swallowed, so items removed before a failure stay removed and the rest
            // stay cached.
            try {
                lock (_locker) {
                    foreach (var item in items) {
                        _source.Remove(item);
                    }
                }
            } catch (System.Exception) {
            }
        }

        public void Dispose() {
            _cleanup.Dispose();
        }

        public async Task<IEnumerable<UserGroup>> GetUserGroupsAsync() {
            // Reads straight from the service and does not fill _source. A null or empty result
            // becomes a new empty list.
            return await Task.Run<List<UserGroup>>(() => {
                UserGroup[] userGroups = null;
                WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                    client => {
                        userGroups = client.GetUserGroups(false);
                    });
                if (userGroups != null && userGroups.Length > 0)
                    return userGroups.ToList();
                return new List<UserGroup>();

            });
        }

        public IEnumerable<SimpleKeyValuePair> GetUserGroupsAsKeyValuePair() {
            IEnumerable<SimpleKeyValuePair> userGroups = null;
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    userGroups = client.GetUserGroupsAsKeyValuePair();
                });
            // A null result becomes an empty list, so callers need no null check here, unlike
            // GetAssignedUsersAsKeyValuePair.
            if (userGroups != null) {
                return userGroups;
            }
            return new List<SimpleKeyValuePair>();

        }

        public async Task<IEnumerable<SimpleKeyValuePair>> GetUserGroupsAsKeyValuePairAsync() {
            return await Task.Run(() => {
                return GetUserGroupsAsKeyValuePair();
            });
        }

        public void RemoveUserGroup(int userGroupId) {
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    client.RemoveUserGroup(userGroupId, false);
                });
            // The local entry is removed only after WithClient returns. The per-user id lists are
            // not touched.
            _source.Remove(userGroupId);
        }

        public void RemoveUserGroups(IEnumerable<int> userGroupIds) {
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    client.RemoveUserGroups(userGroupIds, false);
                });
            // Removes each given key from the local cache after the server call.
            _source.Remove(userGroupIds);
        }

        /// <summary>
        /// Goes to the service on every call rather than reading _source. Returns null if the
        /// lambda does not assign a group.
        /// </summary>
        public UserGroup GetUserGroup(int userGroupId) {
            UserGroup userGroup = null;
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    userGroup = client.GetUserGroup(userGroupId);
                });
            return userGroup;
        }

        public Task<GenericSaveEventArgs> SaveUserGroupAsync(UserGroup userGroup) {
            return Task.Factory.StartNew(() => {
                GenericSaveEventArgs userGroupEventArgs = null;
                WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                    client => {
                        // Read before the save, because the copy returned by the service carries
                        // the stored id. Example: a group with id 0 that comes back with id 12
                        // gives event args marked new and a cache entry under key 12.
                        var isNewGroup = userGroup.UserGroupId == 0;

                        var data = client.UpdateUserGroup(userGroup);
                        if (data != null) {
                            userGroupEventArgs = new GenericSaveEventArgs(data, isNewGroup);
                            _source.AddOrUpdate(data);
                        }
                    });
                // A null result from the service yields args with null data and the new flag
                // false, whatever the input id was.
                if (userGroupEventArgs == null) {
                    userGroupEventArgs = new GenericSaveEventArgs(null, false);
                }
                return userGroupEventArgs;
            });
        }

        /// <summary>
        /// May return null. GetUsersUserGroupIdsAsync calls this on a cache miss.
        /// </summary>
        public IEnumerable<UserGroup> GetAssignedUserGroups(int userId) {
            IEnumerable<UserGroup> assignedUserGroups = null;
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    assignedUserGroups = client.GetAssignedUserGroups(userId);
                });
            return assignedUserGroups;
        }

        public async Task<Unit> AddUserGroupToUserAsync(int userGroupId, int userId) {
            return await Task.Run(() => {
                AddUserGroupToUser(userGroupId, userId);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Adds the user group to user.
        /// </summary>
        /// <param name="userGroupId">The user group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        public void AddUserGroupToUser(int userGroupId, int userId) {
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    client.AssignUserToUserGroup(userGroupId, userId);
                });
            // Dropping the user's entry makes the next GetUsersUserGroupIdsAsync ask the service
            // again.
            _UsersUserGroupsCache.Remove(userId);
        }

        /// <summary>
        /// Adds the user to new user group async.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="newUserGroupName">New name of the user group.</param>
        public async Task<Unit> AddUserToNewUserGroupAsync(int userId, string newUserGroupName) {
            return await Task.Run(() => {
                AddUserToNewUserGroup(userId, newUserGroupName);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Adds the user to new user group.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <param name="newUserGroupName">New name of the user group.</param>
        public void AddUserToNewUserGroup(int userId, string newUserGroupName) {
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
               client => {
                   // Creates the group by saving one that has only a name, then assigns the user
                   // with the id the service returned. Both calls use the same client, and the new
                   // group is not added to _source.
                   var newUserGroup = new UserGroup { UserGroupName = newUserGroupName };
                   var userGroup = client.UpdateUserGroup(newUserGroup);
                   client.AssignUserToUserGroup(userGroup.UserGroupId, userId);
               });
            _UsersUserGroupsCache.Remove(userId);
        }

        /// <summary>
        /// Removes the user group from user async.
        /// </summary>
        /// <param name="userGroupId">The user group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        public async Task<Unit> RemoveUserGroupFromUserAsync(int userGroupId, int userId) {
            return await Task.Run(() => {
                RemoveUserGroupFromUser(userGroupId, userId);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Removes the user group from user.
        /// </summary>
        /// <param name="userGroupId">The user group identifier.</param>
        /// <param name="userId">The user identifier.</param>
        public void RemoveUserGroupFromUser(int userGroupId, int userId) {
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    client.RemoveUserFromUserGroup(userGroupId, userId);
                });
            // Same invalidation as AddUserGroupToUser, so the user's cached ids cannot still list
            // the removed group.
            _UsersUserGroupsCache.Remove(userId);
        }

        /// <summary>
        /// Gets the users as key value pair async.
        /// </summary>
        public Task<IEnumerable<SimpleKeyValuePair>> GetUsersAsKeyValuePairAsync() {
            return Task.Run(() => {
                return GetUsersAsKeyValuePair();
            });
        }

        /// <summary>
        /// Gets the assigned users async.
        /// </summary>
        /// <param name="userGroupId">The user group identifier.</param>
        public Task<IEnumerable<User>> GetAssignedUsersAsync(int userGroupId) {
            return Task.Run(() => {
                return GetAssignedUsers(userGroupId);
            });
        }

        /// <summary>
        /// Reached through GetAssignedUsersAsync; returns null if the lambda does not assign a
        /// list.
        /// </summary>
        private IEnumerable<User> GetAssignedUsers(int userGroupId) {
            IEnumerable<User> list = null;
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                  client => {
                      list = client.GetAssignedUsers(userGroupId);
                  });
            return list;
        }

        /// <summary>
        /// Gets the users as key value pair.
        /// </summary>
        public IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair() {
            IEnumerable<SimpleKeyValuePair> list = null;
            // Uses the user service rather than the user group service, and may return null.
            WithClient(_serviceFactory.CreateClient<IUserService>(),
                  client => {
                      list = client.GetUsersAsKeyValuePair();
                  });
            return list;
        }

        /// <summary>
        /// Imports the user group async.
        /// </summary>
        /// <param name="userGroup">The user group.</param>
        public Task<ImportResults<ImportUserGroupDTO>> ImportUserGroupAsync(ImportUserGroupDTO userGroup) {
            // Returns the service's import results unchanged, or null if the lambda does not
            // assign them.
            return Task.Run<ImportResults<ImportUserGroupDTO>>(() => {
                ImportResults<ImportUserGroupDTO> importResults = null;
                WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                    client => {
                        importResults = client.ImportUserGroup(userGroup);
                    });
                return importResults;
            });
        }

        /// <summary>
        /// Gets the user groups for export.
        /// </summary>
        public Task<IEnumerable<ExportUserGroupDTO>> GetUserGroupsForExportAsync() {
            // Passes the export data through as returned. The local cache is neither read nor
            // changed.
            return Task.Run<IEnumerable<ExportUserGroupDTO>>(() => {
                IEnumerable<ExportUserGroupDTO> results = null;
                WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                    client => {
                        results = client.GetUserGroupsForExport();
                    });
                return results;
            });
        }

        /// <summary>
        /// Gets the assigned users as key value pair async.
        /// </summary>
        /// <param name="userGroupId">The user group identifier.</param>
        public Task<IEnumerable<SimpleKeyValuePair>> GetAssignedUsersAsKeyValuePairAsync(int userGroupId) {
            return Task.Run<IEnumerable<SimpleKeyValuePair>>(() => {
                return GetAssignedUsersAsKeyValuePair(userGroupId);
            });
        }

        /// <summary>
        /// There is no empty-list fallback here, unlike GetUserGroupsAsKeyValuePair, so a null from
        /// the service reaches the caller.
        /// </summary>
        public IEnumerable<SimpleKeyValuePair> GetAssignedUsersAsKeyValuePair(int userGroupId) {
            IEnumerable<SimpleKeyValuePair> results = null;
            WithClient(_serviceFactory.CreateClient<IUserGroupService>(),
                client => {
                    results = client.GetAssignedUsersAsKeyValuePair(userGroupId);
                });
            return results;
        }

    }

}
