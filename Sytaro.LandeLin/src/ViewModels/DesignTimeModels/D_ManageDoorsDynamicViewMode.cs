/*
 * Implements IManageDoorsDynamicViewModel with a fixed state that needs no screen, provider or
 * selector, so it can be created with no arguments and bound to a door view as it is. The
 * constructor puts one default door, flagged online, into a private list that Doors exposes
 * read-only. Every other member is an unassigned get-only property, a constant, or a setter that
 * discards its value. Nothing raises change notifications, so a view reads each value once and
 * never sees it change.
 */
using Sytaro.LandeLin.Commands;
using Sytaro.LandeLin.Entities;
using Sytaro.LandeLin.Entities.Helpers;
using Sytaro.LandeLin.Extensions.ReactiveUI.Custom;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.Utils;
using Sytaro.LandeLin.ViewModels.AdvancedFilter;
using Sytaro.LandeLin.ViewModels.VideoIntegration;
using Sytaro.LandeLin.Views;
using Sytaro.LandeLin.Views.AdvancedFilter.Helpers;
using System.Collections.Generic;
using System.Reactive;
using System.Windows;
using DynamicData;
using DynamicData.Binding;
using DynamicData.ReactiveUI;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using ReactiveUI;
using AdvancedFilterGroup = Sytaro.Client.Entities.AdvancedFilterGroup<Sytaro.Core.Enums.AdvancedFilter.DoorSearchableProperties, Sytaro.Core.Enums.AdvancedFilter.UsingRule, string>;
using DoorSearchableProperties = Sytaro.Core.Enums.AdvancedFilter.DoorSearchableProperties;
using UsingRule = Sytaro.Core.Enums.AdvancedFilter.UsingRule;
using MsSettings = Sytaro.LandeLin.Properties.Settings;
using SytaroSettings = Sytaro.LandeLin.Properties.Settings1;
using ReaderStateStatus = Sytaro.Communication.Protocol.States.StateStatus;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels.DesignTimeModels;

namespace Sytaro.LandeLin.ViewModels.DesignTimeModels
{
    public class D_ManageDoorsDynamicViewMode : IManageDoorsDynamicViewModel
    {
#region private properties
        /// <summary>
        /// Backing list for Doors; only the constructor adds to it, so Doors always holds exactly
        /// one entry.
        /// </summary>
        private readonly ReactiveList<SimpleDoorViewModel>
            _doors = new ReactiveList<SimpleDoorViewModel>();
#endregion

        public D_ManageDoorsDynamicViewMode()
        {
            // The door keeps its default values, its view model gets null for the other two
            // constructor arguments, and the initializer marks it online so the single row shows
            // the online state.
            SimpleDoor door = new SimpleDoor();
            _doors.Add(new SimpleDoorViewModel(door, null, null)
            {
                IsOnline = true
            });

        }

        public ReactiveList<int> AdvancedSearchResults { get; set; }
        /// <summary>
        /// The getter is fixed at false and the setter ignores the value, so select-all in a bound
        /// view changes nothing.
        /// </summary>
        public bool AllSelected { get { return false; } set { } }
        /// <summary>
        /// Get-only properties that are never assigned keep their defaults, so the commands here,
        /// such as RefreshCommand, are null and bools are false.
        /// </summary>
        public IEnumerable<string> Breadcrumbs { get; }
        public ReactiveCommand<object> CloseAdvancedSearch { get; }
        public ReactiveUI.Interaction<string, bool> ConfirmRemove { get; }
        public ReactiveCommand<Unit> DeselectAll { get; set; }
        public IDoorAdvancedSearchViewModel DoorAdvancedSearchVM { get; set; }
        public IReadOnlyReactiveList<SimpleDoorViewModel> Doors => _doors;
        public ReactiveCommand<Unit> EditDoorCommand { get; }
        public HeaderViewModel Header { get; }
        public IScreen HostScreen { get; }
        public bool IsLoadingList { get; }
        public ReactiveCommand<IEnumerable<int>> LoadConnectedOnlineDoorsCommand { get; }
        public ReactiveCommand<object> LoadSelectedSavedAdvancedSearch { get; }
        public ReactiveCommand<Unit> NewDoorCommand { get; }
        /// <summary>
        /// Both filters follow the same pattern as AllSelected: they always read false and drop
        /// writes.
        /// </summary>
        public bool OfflineFilter { get { return false; } set { } }
        public bool OnlineFilter { get { return false; } set { } }
        public ReactiveCommand<bool> QuickUnlockOnlineDoorCommand { get; }
        public ReactiveCommand<bool> LockdownOnlineDoorCommand { get; }
        public ReactiveCommand<Unit> RefreshCommand { get; }
        public ReactiveCommand<string> RemoveDoorCommand { get; }
        public ReactiveCommand<object> RemoveSavedAdvancedSearchCriteria { get; }
        public ReactiveCommand<IEnumerable<string>> RemoveSelectedDoorsCommand { get; }
        public ReactiveCommand<IEnumerable<AdvancedFilterGroup>> SaveAdvancedSearchCriteria { get; }
        public ReactiveList<AdvancedFilterGroup> SavedAdvancedSearchCriteriaList { get; }
        /// <summary>
        /// The setter discards typed search text, and the getter always returns an empty string.
        /// </summary>
        public string SearchText { get { return ""; } set { } }
        public IReadOnlyReactiveList<SimpleDoorViewModel> SelectedDoors { get;}
        public string SelectedItemsText { get; }
        public IAttachedSelector Selector { get; }
        public bool ShowAdvancedSearch { get; set; }
        public ReactiveCommand<IEnumerable<int>> SubmitAdvancedSearch { get; }
        public string Title { get; }
        public string UrlPathSegment { get; }
        public ReactiveCommand<object> ViewAdvancedSearch { get; }
        public ReactiveCommand<object> ViewAdvancedSearchCommand { get; }

        /// <summary>
        /// These events are never invoked and both Raise methods below are empty, so no property
        /// change is ever reported.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        public void RaisePropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
        {
        }

        public void RaisePropertyChanging(PropertyChangingEventArgs args)
        {
        }

        public List<TitledCommands> TitledCommands { get; }
        public ReactiveCommand<Unit> GlobalLockdownCommand { get; }
        /// <summary>
        /// Explicit implementation of the interface's object-typed GlobalLockdownCommand, always
        /// returning null; code holding the interface type reaches this member, not the public
        /// Unit-typed property above.
        /// </summary>
        ReactiveCommand<object> IManageDoorsDynamicViewModel.GlobalLockdownCommand { get => null; }
        public ReactiveCommand<IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; }
        public ReactiveCommand<Unit> RefreshVideoIntegrationCommand { get; }
        /// <summary>
        /// Fixed at true, so view parts bound to this flag are shown.
        /// </summary>
        public bool IsVideoIntegrationEnabled => true;
        public ReactiveCommand<IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsCommand { get; }
        /// <summary>
        /// The filter flags are plain auto-properties: writes are stored but raise no notification.
        /// </summary>
        public bool DoorOpenFilter { get; set; }
        public bool DoorClosedFilter { get; set; }
        public bool UnlockedFilter { get; set; }
        public bool LockedFilter { get; set; }
        public bool LockDownFilter { get; set; }
        public bool DoorHasUpdatesFilter { get; set; }
    }
}
