/*
 * Defines the contract for an audit log screen: a page-by-page list of audit logs with a
 * selection, commands that jump from a log entry to its door or user credential, and an advanced
 * search with saved criteria. More entries arrive through LoadMoreAuditLogs, and HasMoreAuditLogs
 * says whether another page is there. The two time display flags and ToggleTimeZoneCommand control
 * how log timestamps are shown.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using DynamicData.Binding;
    using Sytaro.Client.Entities;
    using Sytaro.Core.Enums.AdvancedFilter;
    using ReactiveUI;
    using System.Reactive;

    public interface IManageLogsViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }
        string ExportTitle { get; }
        IEnumerable<string> Breadcrumbs { get; }
        Interaction<string, bool> ConfirmRemove { get; }

        IAttachedSelector Selector { get; }

        ReadOnlyObservableCollection<AuditLog> AuditLogs { get; }
        ReadOnlyObservableCollection<AuditLog> SelectedAuditLogs { get; }

        /// <summary>
        /// Read-only to the view. Bind the enabled state of the load-more control to this flag, so
        /// LoadMoreAuditLogs is not offered once the list is complete.
        /// </summary>
        bool HasMoreAuditLogs { get; }
        bool EnableOrganizations { get; }
        bool EnableVideoIntegration { get; }
        /// <summary>
        /// Both flags can be set from the view directly or changed through ToggleTimeZoneCommand.
        /// </summary>
        bool ShowLocalTime { get; set; }
        bool ShowTimeZoneOffset { get; set; }

        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<AuditLog, Unit> EditLogCommand { get; }
        ReactiveCommand<AuditLog, Unit> NavigateToDoorCommand { get; }
        ReactiveCommand<AuditLog, Unit> NavigateToUserCredentialCommand { get; }

        bool ShowAdvancedSearch { get; set; }
        ObservableCollectionExtended<int> AdvancedSearchResults { get; set; }
        ObservableCollectionExtended<AdvancedFilterGroup<
            AuditLogSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }
        IAuditLogAdvancedSearchViewModel AuditLogAdvancedSearchVM { get; }
        ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; }
        /// <summary>
        /// Returns the saved criteria as a List. On the doors screen, by contrast, they are read
        /// from SavedAdvancedSearchCriteriaList alone.
        /// </summary>
        ReactiveCommand<Unit, List<AdvancedFilterGroup<
            AuditLogSearchableProperties, UsingRule, string>>> LoadSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }

        ReactiveCommand<Unit, Unit> LoadMoreAuditLogs { get; }

        /// <summary>
        /// Takes an int parameter, unlike the other commands here, which take Unit or an AuditLog.
        /// </summary>
        ReactiveCommand<int, Unit> ToggleTimeZoneCommand { get; }
    }
}
