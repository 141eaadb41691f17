/*
 * Defines the contract for a mobile credential screen with two parts. The settings part holds
 * editable connection fields, save, sync and cancel-sync commands gated by the CanSave, CanSync
 * and CanCancelSync flags, and credential counts and issue reports. The list part holds credential
 * users with a selection, filters, advanced search and advanced edit panels, and commands to add
 * or remove credentials. Three permission flags tell the view which areas the operator may use.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using Sytaro.Core.Common;
    using Sytaro.Client.Entities;
    using Sytaro.Core.Enums.AdvancedFilter;
    using ReactiveUI;
    using System.Reactive;
    using System.Windows.Documents;

    public interface IManageMobileCredentialsDynamicViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        //Settings
        bool IsEnabled { get; set; }
        /// <summary>
        /// Editable settings fields are bound from the view. HasChanges reports unsaved edits, and
        /// SaveMobileCredentialChanges or UpdateSettingsCommand sends them.
        /// </summary>
        string Host { get; set; }
        string McAcsId { get; set; }
        string McToken { get; set; }
        string AcsName { get; set; }
        string IntegratorIdString { get; set; }
        bool ForceOnline { get; set; }
        /// <summary>
        /// Given as a whole number of hours.
        /// </summary>
        int McRevalidationIntervalHours { get; set; }

        /// <summary>
        /// These read-only flags are meant to drive the enabled state of the matching commands in
        /// the view.
        /// </summary>
        bool CanSave { get; }
        bool CanSync { get; }
        bool CanCancelSync { get; }
        bool HasChanges { get; }

        /// <summary>
        /// UsingTooManyCredentials is a separate read-only flag next to the two counts, so the view
        /// can warn without comparing the numbers itself.
        /// </summary>
        int AvailableCredentials { get; }
        int UsedCredentials { get; }
        bool UsingTooManyCredentials { get; }

        List<McIssue> Issues { get; }

        UpdateStateInfo UpdateStateInfo { get; }

        MobileCredentialSettings MobileCredentialSettings { get; }
        MobileCredentialStatus MobileCredentialStatus { get; }
        string MobileCredentialStatusMessage { get; }
        string IssuesMessage { get; }
        /// <summary>
        /// A WPF FlowDocument, so the view model depends on System.Windows.Documents and must build
        /// this document on the UI thread.
        /// </summary>
        FlowDocument IssuesMessageDetails { get; }
        ReactiveCommand<Unit, Unit> RebuildAndSyncCommand { get; }
        ReactiveCommand<Unit, Unit> CancelSyncCommand { get; }
        ReactiveCommand<Unit, Unit> SaveMobileCredentialChanges { get; }
        /// <summary>
        /// Both settings commands yield a MobileCredentialSettings, the same type as the
        /// MobileCredentialSettings property. GetStatusCommand yields the type of
        /// MobileCredentialStatus in the same way.
        /// </summary>
        ReactiveCommand<Unit, MobileCredentialSettings> UpdateSettingsCommand { get; }
        ReactiveCommand<Unit, MobileCredentialSettings> GetSettingsCommand { get; }
        ReactiveCommand<Unit, MobileCredentialStatus> GetStatusCommand { get; }

        //end Settings

        ReadOnlyObservableCollection<MobileCredentialUserViewModel> CredentialUsers { get; }
        ReadOnlyObservableCollection<MobileCredentialUserViewModel> SelectedCredentialUsers { get; }

        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        string SearchText { get; set; }

        bool ShowAdvancedSearch { get; set; }
        bool ShowAdvancedEdit { get; set; }
        bool ShowDefault { get; set; }
        ICredentialAdvancedSearchViewModel CredentialAdvancedSearchVM { get; }
        ICredentialAdvancedEditViewModel CredentialAdvancedEditVM { get; }
        /// <summary>
        /// This screen uses CustomObservableCollection where the doors and logs screens use
        /// ObservableCollectionExtended.
        /// </summary>
        CustomObservableCollection<int> AdvancedSearchResults { get; set; }
        CustomObservableCollection<AdvancedFilterGroup<
            CredentialSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }
        /// <summary>
        /// Lets the view tell an empty advanced search result apart from a search that has not run.
        /// </summary>
        bool AdvancedSearchHasResults { get; }
        bool BlacklistFilter { get; set; }
        bool ExpiredFilter { get; set; }
        bool RevalidationFilter { get; set; }
        bool AllSelected { get; set; }
        bool IsLoadingMCSettings { get; }
        bool ShowMCSettings { get; }

        Interaction<string, bool> ConfirmRemove { get; }

        #region Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, User> NewCredentialCommand { get; }
        ReactiveCommand<Unit, Unit> RemoveCredentialCommand { get; }
        ReactiveCommand<Unit, IEnumerable<string>> RemoveSelectedCredentialsCommand { get; }
        #endregion

        #region AdvancedSearch

        ReactiveCommand<Unit, Unit> ViewAdvancedSearchCommand { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedSearchCommand { get; }
        ReactiveCommand<Unit, Unit> ViewAdvancedEditCommand { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedEditCommand { get; }
        /// <summary>
        /// Saving yields the resulting criteria groups, so callers get the saved set back instead
        /// of only a completion signal.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<AdvancedFilterGroup<
            CredentialSearchableProperties, UsingRule, string>>> SaveAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        ReactiveCommand<AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }

        #endregion

        /// <summary>
        /// Takes an EditableCredentialViewModel, not a MobileCredentialUserViewModel from the list.
        /// </summary>
        ReactiveCommand<EditableCredentialViewModel, Unit> JumpToCredential { get; }

        /// <summary>
        /// Three separate flags, so each area of the screen can be shown or hidden on its own.
        /// </summary>
        bool HasCredentialManagementPermissions { get; }
        bool HasUserManagementPermissions { get; }
        bool HasSettingsManagementPermissions { get; }
    }
}
