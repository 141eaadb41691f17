/*
 * Drives a dialog for choosing what an audit pull schedule filter targets. The user first picks an
 * item type, then a concrete item of that type. Both choices are written straight into the
 * AuditPullScheduleFilter passed to the constructor, and the affirmative command returns that
 * filter when it closes. Services are resolved from the Splat locator, the type list is filled
 * once the filter is known, and each type selection rebuilds Items from the matching provider.
 * ShowItems and ShowItemTypes follow the counts of the two collections, and the affirmative
 * command is enabled only while the selections make a complete choice.
 */
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using System;
using System.Collections.Generic;
using Splat;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Views;
using System.Linq;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using System.Reactive.Disposables;

namespace Sytaro.LandeLin.ViewModels
{
    public class AuditPullScheduleFilterDialogViewModel :
        CustomDialogViewModel<AuditPullScheduleFilter>,
        IRoutableViewModel
    {
        #region Delegates and vars
        private IUserProvider _userProvider;
        private AuditPullScheduleFilter _auditPullScheduleFilter;
        /// <summary>
        /// These are assigned by ToProperty at the very end of the constructor, so ShowItems and
        /// ShowItemTypes cannot be read before construction finishes.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _showItems, _showItemTypes;
        private CustomObservableCollection<SimpleKeyValuePair> _itemTypes;
        /// <summary>
        /// The Key is the integer value of a DeviceActionItemType and the Value is its description
        /// text.
        /// </summary>
        private SimpleKeyValuePair _selectedItemType;
        private CustomObservableCollection<SimpleKeyValuePair> _items;
        /// <summary>
        /// The Key is the id of the chosen entity (DoorId, DoorGroupId, LocationId or
        /// OrganizationId, depending on the type) and the Value is its display name.
        /// </summary>
        private SimpleKeyValuePair _selectedItem;
        private IDoorProvider _doorProvider;
        private IDoorGroupProvider _doorGroupProvider;
        private IControllerProvider _controllerProvider;
        private IOrganizationProvider _organizationProvider;
        private ILocationProvider _locationProvider;
        private INotificationProvider _notificationProvider;
        #endregion Delegates and vars

        #region Properties
        public string? Title => "Audit Pull Schedule Filter";
        public AuditPullScheduleFilter AuditPullScheduleFilter
        {
            get => _auditPullScheduleFilter;
            set => this.RaiseAndSetIfChanged(ref _auditPullScheduleFilter, value);
        }

        public bool ShowItems => _showItems.Value;
        public bool ShowItemTypes => _showItemTypes.Value;
        public CustomObservableCollection<SimpleKeyValuePair> ItemTypes
        {
            get => _itemTypes;
            set => this.RaiseAndSetIfChanged(ref _itemTypes, value);
        }
        public SimpleKeyValuePair SelectedItemType
        {
            get => _selectedItemType;
            set => this.RaiseAndSetIfChanged(ref _selectedItemType, value);
        }
        public CustomObservableCollection<SimpleKeyValuePair> Items
        {
            get => _items;
            set => this.RaiseAndSetIfChanged(ref _items, value);
        }
        public SimpleKeyValuePair SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }
        #endregion Properties

        #region Commands
        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; }
        public ReactiveCommand<Unit, Unit> UpdateDeviceActionItemTypesCommand { get; }
        public ReactiveCommand<int,Unit> LoadAvailableControllerOutputAux { get; }

        #endregion Commands

        public AuditPullScheduleFilterDialogViewModel(IScreen screen, AuditPullScheduleFilter auditPullScheduleFilter)
        {
            HostScreen = screen;
            _doorProvider = Locator.Current.GetService<IDoorProvider>()!;
            _doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>()!;
            _controllerProvider = Locator.Current.GetService<IControllerProvider>()!;
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>()!;
            _locationProvider = Locator.Current.GetService<ILocationProvider>()!;
            _notificationProvider = Locator.Current.GetService<INotificationProvider>()!;

            var controllerQuery = _controllerProvider.AllObjects.Connect();
            // The refresh task is started and discarded, so construction does not wait for the
            // controller list to load.
            _ = _controllerProvider.RefreshControllerListAsync();

            ItemTypes = new CustomObservableCollection<SimpleKeyValuePair>();
            Items = new CustomObservableCollection<SimpleKeyValuePair>();

            // The filter is assigned before the pipelines below are built, so the WhenAnyValue on
            // this property sees a non-null filter at once and the type list is filled during
            // construction.
            AuditPullScheduleFilter = auditPullScheduleFilter;

            // Enables the affirmative command. When the type is Controller, the choice is complete
            // without an item. For any other type, both a type and an item are needed. Example:
            // type Door with no item gives false, and choosing a door turns it true.
            var run = this.WhenAnyValue(x => x.SelectedItem, y => y.SelectedItemType,
                (item, actionItem) =>
                (item is not null && actionItem is not null && actionItem.Key != (int)DeviceActionItemType.Controller)
                ||
                (actionItem is not null && actionItem.Key == (int)DeviceActionItemType.Controller)
                );

            // Returns the same filter instance the caller passed in, which the selection
            // subscriptions below have already updated.
            AffirmativeCommand = ReactiveCommand.Create(() =>
            {
                Close(AuditPullScheduleFilter);
            },run);
            AffirmativeCommand.Subscribe();

            // A null result tells the caller the dialog was cancelled. Selections already written
            // into the filter object are not undone.
            CancelCommand = ReactiveCommand.Create(() =>
            {
                Close(null);
            });
            CancelCommand.Subscribe();

            UpdateDeviceActionItemTypesCommand = ReactiveCommand.Create(UpdateItemTypes);

            this.WhenAnyValue(x => x.ItemTypes)
                .Subscribe(x =>
                {
                    if (x is null)
                    {
                        this.Log().Debug("DeviceActionItemTypes is null");
                    }
                    else
                    {
                        this.Log().Debug("DeviceActionItemTypes is not null");
                        this.Log().Debug($"DeviceActionItemTypes item count {x.Count}");
                    }
                })
                .DisposeWith(Disposables);

            // Take(1) fills the type list only for the first non-null filter. Assigning a
            // different filter later does not rebuild the types or reset the selection.
            this.WhenAnyValue(x => x.AuditPullScheduleFilter)
                .Where(x => x != null)
                .Select(x => Unit.Default)
                .Take(1)
                .InvokeCommand(UpdateDeviceActionItemTypesCommand);

            //set combobox item result
            this.WhenAnyValue(x => x.SelectedItem)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    this.Log().Debug($"SelectedDeviceItem: {x.Key} - {x.Value}");
                    // The key and name are copied into the filter as soon as an item is selected,
                    // not when the dialog is confirmed.
                    AuditPullScheduleFilter.SelectedItemId = x.Key;
                    AuditPullScheduleFilter.SelectedItemName = x.Value;

                    if (SelectedItemType.Key == (int)DeviceActionItemType.Controller)
                    {
                        this.Log().Debug($"Controller Item Type Selected. Load Aux Menu for : {x.Key} ({x.Value})");
                        LoadAvailableControllerOutputAux.Execute(x.Key).Subscribe();
                    }

                })
                .DisposeWith(Disposables);

            //set actionItem selection to schedule object
            this.WhenAnyValue(x => x.SelectedItemType)
                .WhereNotNull()
                .Select(x => x.Key)
                .Subscribe(x =>
                {
                    // The DeviceActionItemType key is cast directly to AuditPullItemType, so both
                    // enums must share numeric values for every offered type.
                    AuditPullScheduleFilter.AuditPullItemType = (AuditPullItemType)x;
                })
                .DisposeWith(Disposables);


            // Each type branch clears Items and refills it from what the provider holds at that
            // moment. Items the provider loads later appear only when the type is selected again.
            this.WhenAnyValue(x => x.SelectedItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Door)
                .Subscribe(x =>
                {
                    //Doors
                    Items.Clear();
                    _doorProvider.All.Items.ForEach(door =>
                    {
                        Items.Add(new SimpleKeyValuePair { Key = door.DoorId, Value = door.Name });
                    });
                })
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.SelectedItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.DoorGroup)
                .Subscribe(x =>
                {
                    //Door Groups
                    Items.Clear();
                    _doorGroupProvider.All.Items.ForEach(group =>
                    {
                        Items.Add(new SimpleKeyValuePair { Key = group.DoorGroupId, Value = group.DoorGroupName });
                    });
                })
                .DisposeWith(Disposables);

            //Locations
            this.WhenAnyValue(x => x.SelectedItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Location)
                .Subscribe(x =>
                {
                    Items.Clear();
                    _locationProvider.All.Items.ForEach(location =>
                    {
                        Items.Add(new SimpleKeyValuePair { Key = location.LocationId, Value = location.LocationName });
                    });
                    this.Log().Debug($"DeviceItems count: {Items.Count()}");
                });

            //Organizations
            this.WhenAnyValue(x => x.SelectedItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Organization)
                .Subscribe(x =>
                {
                    // Unlike the other branches, this one replaces the Items collection itself.
                    // The ShowItems pipeline watches the Items.Count path, so it follows the new
                    // collection.
                    Items = new CustomObservableCollection<SimpleKeyValuePair>();
                    Items.Clear();
                    _organizationProvider.All.Items.ForEach(org =>
                    {
                        Items.Add(new SimpleKeyValuePair { Key = org.OrganizationId, Value = org.Name });
                    });
                });

            // This is true whenever Items holds at least one entry. For example, it is false right
            // after Clear and true after the first Add.
            this.WhenAnyValue(x => x.Items.Count, x => x > 0)
                .ToProperty(this, x => x.ShowItems, out _showItems);

            this.WhenAnyValue(x => x.ItemTypes.Count, x => x > 0)
                .ToProperty(this, x => x.ShowItemTypes, out _showItemTypes);
        }

        /// <summary>
        /// Setting SelectedItem to null disables the affirmative command until a new item is
        /// picked. The item subscription filters out nulls, so the id and name already stored in
        /// the filter stay as they were.
        /// </summary>
        private void UpdateItemTypes()
        {
            SelectedItem = null;
            
            // The constructor always creates ItemTypes, so this branch runs only if the property
            // was set to null from outside.
            if (ItemTypes is null)
            {
                this.Log().Warn("ItemTypes is null. Creating new list...");
                ItemTypes = new CustomObservableCollection<SimpleKeyValuePair>();
            }
            else
            {
                this.Log().Debug("ItemTypes is not null. Clear...");
                ItemTypes.Clear();
            }
            
            // Only Door, DoorGroup, Location and Organization are offered, in that order.
            // Controller is not among them.
            ItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.Door, Value = DeviceActionItemType.Door.GetDescription() });
            ItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.DoorGroup, Value = DeviceActionItemType.DoorGroup.GetDescription() });
            ItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.Location, Value = DeviceActionItemType.Location.GetDescription() });
            ItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.Organization, Value = DeviceActionItemType.Organization.GetDescription() });
        }

        #region IRoutableViewModel
        public string UrlPathSegment => "auditpullschedulefilterdialog";
        public IScreen HostScreen { get; private set; }
        #endregion IRoutableViewModel
    }
}
