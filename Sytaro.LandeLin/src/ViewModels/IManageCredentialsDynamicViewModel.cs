/*
 * Declares what a credential list screen exposes; the screen routes and can be disposed. Besides
 * the list, selection and search text, it has three settable mode flags for the default view,
 * advanced search and advanced edit. Each advanced mode has its own child view model and open and
 * close commands. Search criteria are AdvancedFilterGroup values over credential properties and
 * can be saved, loaded, applied and removed. Submitting a search yields integers, the same element
 * type as AdvancedSearchResults.
 */
using Sytaro.LandeLin.Support;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using DynamicData.Binding;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageCredentialsDynamicViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageCredentialsDynamic.xaml)
    /// </summary>
    public interface IManageCredentialsDynamicViewModel : IDisposableRoutableViewModel
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the breadcrumbs.
        /// </summary>
        IEnumerable<string> Breadcrumbs { get; }
        ReadOnlyObservableCollection<CredentialDTO> Credentials { get; }
        /// <summary>
        /// Read-only to consumers; changes to the selection come through Selector.
        /// </summary>
        ReadOnlyObservableCollection<CredentialDTO> SelectedCredentials { get; }
        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        string SearchText { get; set; }

        /// <summary>
        /// Three independent settable flags; nothing in this contract keeps only one of them true.
        /// </summary>
        bool ShowAdvancedSearch { get; set; }
        bool ShowAdvancedEdit { get; set; }
        bool ShowDefault { get; set; }

        /// <summary>
        /// Exposed as interfaces, unlike the concrete child view models on other screens.
        /// </summary>
        ICredentialAdvancedSearchViewModel CredentialAdvancedSearchVM { get; }
        ICredentialAdvancedEditViewModel CredentialAdvancedEditVM { get; }

        /// <summary>
        /// Settable as a whole collection, so a binding has to cope with the instance being
        /// replaced as well as its items changing.
        /// </summary>
        ObservableCollectionExtended<int> AdvancedSearchResults { get; set; }
        /// <summary>
        /// Get-only but mutable: an ObservableCollectionExtended can be changed in place, unlike
        /// the read-only lists above.
        /// </summary>
        ObservableCollectionExtended<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }
        bool AdvancedSearchHasResults { get; }

        /// <summary>
        /// Four independent quick-filter flags, separate from the advanced search state.
        /// </summary>
        bool BlacklistFilter { get; set; }
        bool ExpiredFilter { get; set; }
        bool RevalidationFilter { get; set; }
        bool MobileCredentialFilter { get; set; }

        /// <summary>
        /// Settable, unlike SelectedCredentials, so it can be bound two ways.
        /// </summary>
        bool AllSelected { get; set; }

        #region Interaction Properties

        Interaction<string, bool> ConfirmRemove { get; }

        #endregion Interaction Properties

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        /// <summary>
        /// Yields a User, not a credential; EditCredentialCommand takes the CredentialDTO list row
        /// but yields a full Credential.
        /// </summary>
        ReactiveCommand<Unit, User> NewCredentialCommand { get; }
        ReactiveCommand<CredentialDTO, Credential> EditCredentialCommand { get; }
        ReactiveCommand<Unit, Unit> ViewAdvancedSearchCommand { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedSearchCommand { get; }
        ReactiveCommand<Unit, Unit> ViewAdvancedEditCommand { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedEditCommand { get; }
        ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; }
        /// <summary>
        /// Takes one saved group to apply; LoadSavedAdvancedSearchCriteria takes nothing and yields
        /// the saved groups as a List, and RemoveSavedAdvancedSearchCriteria takes the group to
        /// drop.
        /// </summary>
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        ReactiveCommand<Unit, List<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>>> LoadSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        /// <summary>
        /// Yields the matching integers on each run; SubmitAdvancedEdit yields only Unit, so no
        /// edit outcome comes back through the command.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> SubmitAdvancedEdit { get; }
        ReactiveCommand<Unit, Unit> DeselectAll { get; }

        #region IDE Suggested Properties and Methods

        bool EnableOrganizations { get; }

        #endregion IDE Suggested Properties and Methods
    }
}
