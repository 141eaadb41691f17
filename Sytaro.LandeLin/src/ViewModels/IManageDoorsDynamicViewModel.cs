/*
 * Defines what a door management screen exposes for binding and routing. It offers a door list
 * with a separate selection, on/off filters for door state, free-text search and an
 * advanced-search panel with saved criteria. Its ReactiveUI commands cover refresh, export,
 * create, edit, remove, import, global lockdown and reading door and reader state notifications.
 * Removal asks the view for confirmation through an interaction before it goes ahead.
 * Implementations are disposable, so whoever creates one must dispose of it.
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

    public interface IManageDoorsDynamicViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        /// <summary>
        /// The view model passes a string to the handler the view registers and waits for a bool
        /// answer. Under ReactiveUI, calling Handle with no handler registered throws, so a view
        /// must register one before any remove command runs.
        /// </summary>
        Interaction<string, bool> ConfirmRemove { get; }

        bool AllSelected { get; set; }

        bool IsLoadingList { get; }

        /// <summary>
        /// Both collections are read-only to callers, so the implementation alone fills them.
        /// SelectedDoors holds a subset of the doors shown in Doors.
        /// </summary>
        ReadOnlyObservableCollection<SimpleDoorViewModel> Doors { get; }
        ReadOnlyObservableCollection<SimpleDoorViewModel> SelectedDoors { get; }

        IAttachedSelector Selector { get; }
        string SelectedItemsText { get; }
        bool OnlineFilter { get; set; }
        bool OfflineFilter { get; set; }
        bool ConnectableFilter { get; set; }
        bool DoorOpenFilter { get; set; }
        bool DoorClosedFilter { get; set; }
        bool UnlockedFilter { get; set; }
        bool LockedFilter { get; set; }
        bool LockDownFilter { get; set; }
        bool DoorHasUpdatesFilter { get; set; }
        string SearchText { get; set; }

        bool ShowAdvancedSearch { get; set; }
        bool IsVideoIntegrationEnabled { get; }
        /// <summary>
        /// Holds integers returned by the advanced search; SubmitAdvancedSearch also yields
        /// IEnumerable&lt;int&gt;. The setter lets the whole collection be swapped, so bindings
        /// must watch the property itself and not just the collection's contents.
        /// </summary>
        ObservableCollectionExtended<int> AdvancedSearchResults { get; set; }
        ObservableCollectionExtended<AdvancedFilterGroup<
            DoorSearchableProperties, UsingRule, string>> SavedAdvancedSearchCriteriaList { get; }

        #region Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> ExportCommand { get; }
        /// <summary>
        /// Both load commands produce sequences of integers instead of door objects, so callers map
        /// the results back to doors themselves.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<int>> LoadAllOnlineDoorsCommand { get; }
        ReactiveCommand<Unit, IEnumerable<int>> LoadConnectableOnlineDoorsCommand { get; }
        ReactiveCommand<Unit, EditDoorViewModel> NewDoorCommand { get; }
        ReactiveCommand<SimpleDoorViewModel, EditDoorViewModel> EditDoorCommand { get; }
        /// <summary>
        /// The single remove takes the door as its parameter and yields one string. The bulk remove
        /// takes no parameter, acts on the current selection and yields one string per result.
        /// </summary>
        ReactiveCommand<SimpleDoorViewModel, string> RemoveDoorCommand { get; }
        ReactiveCommand<Unit, IEnumerable<string>> RemoveSelectedDoorsCommand { get; }
        ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        ReactiveCommand<Unit, Unit> GlobalLockdownCommand { get; }
        List<TitledCommands> TitledCommands { get; }
        ReactiveCommand<Unit, IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; }
        ReactiveCommand<Unit, IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsCommand { get; }
        ReactiveCommand<Unit, Unit> RefreshVideoIntegrationCommand { get; }
        #endregion

        #region AdvancedSearch

        IDoorAdvancedSearchViewModel DoorAdvancedSearchVM { get; set; }
        ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }
        ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; }
        /// <summary>
        /// Saved criteria are AdvancedFilterGroup values over the door searchable properties, so
        /// the same group type works for loading one back into the search and for removing it from
        /// SavedAdvancedSearchCriteriaList.
        /// </summary>
        ReactiveCommand<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit> LoadSelectedSavedAdvancedSearch { get; }
        ReactiveCommand<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }

        #endregion

        #region AccessSearch

        ReactiveCommand<Unit, Unit> DeselectAll { get; }

        #endregion

        bool EnableOrganizations { get; }
        /// <summary>
        /// Declared here as well, so callers holding only this interface can release the view
        /// model's resources.
        /// </summary>
        void Dispose();
    }
}
