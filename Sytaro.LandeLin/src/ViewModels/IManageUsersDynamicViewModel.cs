/*
 * Declares what a user list screen offers its view: the users, the current selection and its
 * summary text, lockdown and blocked filters, plain search text, saved advanced search criteria,
 * and commands to edit, remove, import and export users. Advanced search works through a nested
 * IUserAdvancedSearchViewModel and through commands that open, close, save, load, remove and
 * submit criteria. Two string-to-bool interactions, ConfirmRemove and DenyRemove, let the
 * implementation ask the view for an answer.
 */
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using UserEntity = Sytaro.Client.Entities.User;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Newtonsoft.Json;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Views;
using DynamicData;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IManageUsersDynamicViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        IEnumerable<string> Breadcrumbs { get; }
        Interaction<string, bool> ConfirmRemove { get; }
        Interaction<string, bool> DenyRemove { get; }

        bool AllSelected { get; set; }
        bool IsLoadingList { get; }
        ReadOnlyObservableCollection<User> Users { get; }
        ReadOnlyObservableCollection<User> SelectedUsers { get; }
        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }

        bool LockdownFilter { get; set; }
        bool BlockedFilter { get; set; }

        string SearchText { get; set; }
        bool ShowAdvancedSearch { get; set; }

        /// <summary>
        /// This property has a public setter, so the whole collection can be replaced, not only its
        /// contents.
        /// </summary>
        ObservableCollectionExtended<int> AdvancedSearchResults { get; set; }

        /// <summary>
        /// Each item has the same filter group type that SaveAdvancedSearchCriteria,
        /// LoadSelectedSavedAdvancedSearch and RemoveSavedAdvancedSearchCriteria use.
        /// </summary>
        ObservableCollectionExtended<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> NewUserCommand { get; }
        ReactiveCommand<Client.Entities.User, Unit> EditUserCommand { get; }
        ReactiveCommand<Client.Entities.User, string > RemoveUserCommand { get; }
        /// <summary>
        /// This command takes no parameter and emits a sequence of strings, unlike
        /// RemoveUserCommand, which takes one user and emits one string.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<string>> RemoveSelectedUsersCommand { get; }
        ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        ReactiveCommand<Unit, Unit> ExportCommand { get; }

        IUserAdvancedSearchViewModel UserAdvancedSearchVM { get; }
        ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        ReactiveCommand<AdvancedFilterGroup<UserSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        /// <summary>
        /// This command emits integers, the same element type as AdvancedSearchResults and
        /// IUserAdvancedSearchViewModel.SubmitSearch.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }
        bool HasManagementPermissions { get;  }
        /// <summary>
        /// Because it is declared with new, this member hides any inherited member with the same
        /// signature, and a call made through this interface type binds to this declaration.
        /// </summary>
        new void Dispose();
    }
}
