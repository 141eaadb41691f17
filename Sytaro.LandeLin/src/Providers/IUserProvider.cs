/*
 * Declares the contract for reading, saving, importing, exporting and removing User records. Many
 * operations come both as blocking calls and as Task-returning calls. It also covers user
 * portraits held as Media, counts of active credentials, and searches by advanced filter groups
 * keyed on UserSearchableProperties. It builds on IDynamicDataProvider<User> and IDisposable, so
 * an implementation is also a dynamic data source for users and must be disposed by whoever owns
 * it.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IUserProvider : IDynamicDataProvider<User>, IDisposable
    {
        User GetUser(int userId);
        void RefreshUserInCache(int userId);
        User GetUserByExternalId(string externalId);
        Task<User> GetUserAsync(int userId);
        IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair();
        Task<IEnumerable<SimpleKeyValuePair>> GetUsersAsKeyValuePairAsync();
        void Remove(int id);
        void RemoveMany(IEnumerable<int> ids);
        Task<GenericSaveEventArgs> SaveUserAsync(User user);
        Task<ImportResults<ImportUserDTO>> ImportUserAsync(ImportUserDTO user);
        Task<IEnumerable<ExportUserDTO>> GetUsersForExportAsync();
        IEnumerable<ExportUserDTO> GetUsersForExport();
        Media GetUserPortrait(int userId);
        Task<Media> GetUserPortraitAsync(int userId);
        User UpdatePortraitForUser(User user, Media media);
        Task<User> UpdatePortriatForUserAsync(User user, Media media);
        User DeletePortraitFromUser(User user);
        Task<User> DeletePortraitFromUserAsync(User user);
        int GetActiveCredentialCount(int userId);
        /// <summary>
        /// Yields only user ids for a filter group, where GetUsersUsingFilters and
        /// GetUsersUsingFiltersAsync yield whole User objects for the same kind of group.
        /// </summary>
        Task<IEnumerable<int>> GetUsersByIdUsingFiltersAsync(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);
        Task<IEnumerable<User>> GetUsersUsingFiltersAsync(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);
        IEnumerable<User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);
        /// <summary>
        /// Saving yields a sequence of filter groups rather than only the one just saved.
        /// </summary>
        Task<IEnumerable<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>> SaveAdvancedUserFilterAsync(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);
        Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);
        /// <summary>
        /// Unlike the other Async members this returns an IObservable of lists, not a Task, so
        /// callers subscribe instead of awaiting.
        /// </summary>
        IObservable<List<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>>> GetSavedAdvancedUserFiltersAsync();
        /// <summary>
        /// Takes ids of the same type that GetUsersByIdUsingFiltersAsync yields.
        /// </summary>
        void SetFilterResults(IEnumerable<int> ids);
        void ClearFilterResults();
    }
}
