/*
 * Backs a dialog for creating or editing a device action: the user picks an action type, then an
 * item type, then a door, door group, location, organization or controller, and for controllers an
 * aux output port and its timing. The DeviceAction given to the constructor is edited in place;
 * ReactiveUI WhenAnyValue pipelines built in the constructor copy each selection onto it and
 * rebuild its display name. Choosing an action type refills the item-type list, and choosing an
 * item type refills DeviceItems from the matching provider's cached items. Choosing a controller
 * runs an async command that lists its aux ports. Visibility flags and the affirmative command's
 * can-execute come from the same selections, so each step stays hidden or disabled until the
 * earlier ones are filled in.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Routable dialog view model whose result type is DeviceAction. All wiring happens in the
    /// constructor, so the order of the subscriptions there decides which initial values each
    /// pipeline sees.
    /// </summary>
    public class DeviceActionDialogViewModel : CustomDialogViewModel<DeviceAction>, IRoutableViewModel, IEnableLogger
    {
        private IClientStateProvider _clientStateProvider;
        private IUserProvider _userProvider;
        private DeviceAction _deviceAction;
        /// <summary>
        /// Backing helper for a computed flag. It is only assigned by ToProperty near the end of
        /// the constructor.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _showDeviceItems;
        private readonly ObservableAsPropertyHelper<bool> _showDeviceActionItemTypes;
        private readonly ObservableAsPropertyHelper<bool> _showFilterSourceTrigger;
        /// <summary>
        /// Tracks whether an aux port above zero is selected, and so whether the timing picker
        /// should show.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _showAuxOutTimeSelection;
        private CustomObservableCollection<SimpleKeyValuePair> _deviceActionTypes;
        private SimpleKeyValuePair _selectedActionType;
        private CustomObservableCollection<SimpleKeyValuePair> _deviceActionItemTypes;
        private SimpleKeyValuePair _selectedActionItemType;
        private CustomObservableCollection<SimpleKeyValuePair> _deviceItems;
        private SimpleKeyValuePair _selectedDeviceItem;
        /// <summary>
        /// Set by LoadAvailableControllerOutputAux when the chosen controller has aux outputs.
        /// Cleared when a non-controller item type is chosen or the item types are rebuilt.
        /// </summary>
        private bool _showAuxSelectionMenu;
        /// <summary>
        /// Set when the chosen controller reports no aux outputs, so the view can explain why no
        /// port can be picked.
        /// </summary>
        private bool _showAuxMissingMessage;
        private SimpleKeyValuePair _selectedSubDeviceItem;
        private CustomObservableCollection<SimpleKeyValuePair> _availableControllerAuxPorts;
        /// <summary>
        /// Zero means no port is chosen. Two constructor pipelines keep this value and
        /// DeviceAction.SelectedSubItemId in step.
        /// </summary>
        private int _selectedControllerAuxPort;
        private bool _filterTriggeredItem;
        private ActionAuxOutputTiming _selectedActionAuxOutputTiming;
        /// <summary>
        /// Read once from the client state provider at construction. Later changes to the provider
        /// are not picked up.
        /// </summary>
        private bool _isDeviceActionsLicensed;

        private IDoorProvider _doorProvider;
        private IDoorGroupProvider _doorGroupProvider;
        private IControllerProvider _controllerProvider;
        private IOrganizationProvider _organizationProvider;
        private ILocationProvider _locationProvider;
        private INotificationProvider _notificationProvider;

        public string Title
        {
            get { return "Device Action"; }
        }

        public DeviceAction DeviceAction
        {
            get { return _deviceAction; }
            set { this.RaiseAndSetIfChanged(ref _deviceAction, value); }
        }

        /// <summary>
        /// Derived from the item count of whatever collection DeviceItems holds, so it stays false
        /// until an item type has produced at least one entry.
        /// </summary>
        public bool ShowDeviceItems => _showDeviceItems.Value;

        public bool ShowDeviceActionItemTypes => _showDeviceActionItemTypes.Value;

        /// <summary>
        /// True only once a device item with a positive key is chosen and the action type is not
        /// TriggerAuxOutput.
        /// </summary>
        public bool ShowFilterSourceTrigger => _showFilterSourceTrigger.Value;

        public bool ShowAuxOutTimeSelection => _showAuxOutTimeSelection.Value;

        public CustomObservableCollection<SimpleKeyValuePair> DeviceActionTypes
        {
            get { return _deviceActionTypes; }
            set { this.RaiseAndSetIfChanged(ref _deviceActionTypes, value); }
        }

        public SimpleKeyValuePair SelectedActionType
        {
            get { return _selectedActionType; }
            set { this.RaiseAndSetIfChanged(ref _selectedActionType, value); }
        }

        public CustomObservableCollection<SimpleKeyValuePair> DeviceActionItemTypes
        {
            get { return _deviceActionItemTypes; }
            set { this.RaiseAndSetIfChanged(ref _deviceActionItemTypes, value); }
        }

        public SimpleKeyValuePair SelectedActionItemType
        {
            get { return _selectedActionItemType; }
            set { this.RaiseAndSetIfChanged(ref _selectedActionItemType, value); }
        }

        public CustomObservableCollection<SimpleKeyValuePair> DeviceItems
        {
            get { return _deviceItems; }
            set { this.RaiseAndSetIfChanged(ref _deviceItems, value); }
        }

        public SimpleKeyValuePair SelectedDeviceItem
        {
            get { return _selectedDeviceItem; }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedDeviceItem, value);
            }
        }
       

        public bool ShowAuxSelectionMenu
        {
            get { return _showAuxSelectionMenu; }
            set { this.RaiseAndSetIfChanged(ref _showAuxSelectionMenu, value); }
        }

        public bool ShowAuxMissingMessage
        {
            get { return _showAuxMissingMessage; }
            set { this.RaiseAndSetIfChanged(ref _showAuxMissingMessage, value); }
        }


        public SimpleKeyValuePair SelectedSubDeviceItem
        {
            get { return _selectedSubDeviceItem; }
            set { this.RaiseAndSetIfChanged(ref _selectedSubDeviceItem, value); }
        }

        public CustomObservableCollection<SimpleKeyValuePair> AvailableControllerAuxPorts
        {
            get { return _availableControllerAuxPorts; }
            set { this.RaiseAndSetIfChanged(ref _availableControllerAuxPorts, value); }
        }

        /// <summary>
        /// Valid ports are the keys in AvailableControllerAuxPorts. Writing a different value here
        /// rewrites DeviceAction.SelectedSubItemId and its display name through the pipeline in the
        /// constructor.
        /// </summary>
        public int SelectedControllerAuxPort
        {
            get { return _selectedControllerAuxPort; }
            set { this.RaiseAndSetIfChanged(ref _selectedControllerAuxPort, value); }
        }

        /// <summary>
        /// Mirrored straight into DeviceAction.FilterTriggerSource by a constructor pipeline.
        /// </summary>
        public bool FilterTriggeredItem
        {
            get { return _filterTriggeredItem; }
            set { this.RaiseAndSetIfChanged(ref _filterTriggeredItem, value); }
        }

        /// <summary>
        /// Holds every ActionAuxOutputTiming value in declaration order, None included. None never
        /// writes through to DeviceAction (see the timing pipeline).
        /// </summary>
        public ObservableCollection<ActionAuxOutputTiming> ActionAuxOutputTimingOptions { get; }

        public ActionAuxOutputTiming SelectedActionAuxOutputTiming 
        {
            get => _selectedActionAuxOutputTiming;
            set => this.RaiseAndSetIfChanged(ref _selectedActionAuxOutputTiming, value);
        }
        public bool IsDeviceActionsLicensed 
        {
            get => _isDeviceActionsLicensed;
            set => this.RaiseAndSetIfChanged(ref _isDeviceActionsLicensed, value);
        }

        public ReactiveCommand<Unit, Unit> AffirmativeCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; private set; }

        /// <summary>
        /// Wraps UpdateDeviceActionItemTypes so that changes of SelectedActionType can drive it
        /// with InvokeCommand.
        /// </summary>
        public ReactiveCommand<SimpleKeyValuePair, Unit> UpdateDeviceActionItemTypesCommand { get; }
      
        /// <summary>
        /// Takes a controller id and fills AvailableControllerAuxPorts with that controller's AUX
        /// outputs. It runs only when its Execute observable is subscribed.
        /// </summary>
        public ReactiveCommand<int, Unit> LoadAvailableControllerOutputAux { get; }

        public DeviceActionDialogViewModel(IScreen screen, DeviceAction deviceAction)
        {
            HostScreen = screen;

            // Providers are resolved from the Splat service locator, not passed in. The door,
            // group, location and organization item lists read their cached Items later.
            _doorProvider = Locator.Current.GetService<IDoorProvider>();
            _doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();
            _controllerProvider = Locator.Current.GetService<IControllerProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _locationProvider = Locator.Current.GetService<ILocationProvider>();
            _notificationProvider = Locator.Current.GetService<INotificationProvider>();

            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            _isDeviceActionsLicensed = _clientStateProvider.EnableDeviceActions;

            var controllerSource = _controllerProvider.AllObjects.Connect();
            // Started without awaiting so construction does not block. The controller item list
            // reads whatever the cache holds when Controller is chosen.
            _ = _controllerProvider.RefreshControllerListAsync();

            ActionAuxOutputTimingOptions = new ObservableCollection<ActionAuxOutputTiming>(Enum.GetValues(typeof(ActionAuxOutputTiming)).Cast<ActionAuxOutputTiming>());

            this.DeviceActionItemTypes = new CustomObservableCollection<SimpleKeyValuePair>();
            this.DeviceActionTypes = new CustomObservableCollection<SimpleKeyValuePair>();
            this.DeviceItems = new CustomObservableCollection<SimpleKeyValuePair>();

            // Fields below are set directly rather than through their properties, so they raise no
            // change notifications. The WhenAnyValue pipelines created afterwards take these
            // stored values as their first emission.
            this.DeviceAction = deviceAction;
            if (DeviceAction.SelectedSubItemId.HasValue)
            {
                // Seeds the port from the saved action, so the SelectedControllerAuxPort pipeline
                // sees no difference on its first emission and leaves the stored name as it is.
                _selectedControllerAuxPort = DeviceAction.SelectedSubItemId.Value;
            }
            _filterTriggeredItem = deviceAction.FilterTriggerSource;
            _selectedActionAuxOutputTiming = deviceAction.ActionAuxOutputTiming;

            // Enabled when an item and a non-controller item type are chosen, or when the item
            // type is Controller and a port above zero is chosen. For example, Door with door 5
            // enables it, while Controller with port 0 keeps it disabled until port 2 is picked.
            var canExecuteCommand = this.WhenAnyValue(x => x.SelectedDeviceItem, y => y.SelectedActionItemType, z => z.SelectedControllerAuxPort, (item, actionItem, auxPort) =>
                !(item is null) && !(actionItem is null) && actionItem.Key != (int)DeviceActionItemType.Controller ||  auxPort > 0 && actionItem is not null && actionItem.Key == (int)DeviceActionItemType.Controller);

            // Closes with the same instance the pipelines have been editing, not with a copy.
            AffirmativeCommand = ReactiveCommand.Create(() => Close(DeviceAction), canExecute: canExecuteCommand);

            AffirmativeCommand.Subscribe();

            // Closes with no result. Edits the pipelines already wrote onto the passed
            // DeviceAction are not undone here.
            CancelCommand = ReactiveCommand.Create(() => Close(null));

            CancelCommand.Subscribe();

            this.UpdateDeviceActionItemTypesCommand = ReactiveCommand.Create<SimpleKeyValuePair>(UpdateDeviceActionItemTypes);

            //add the device action types
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.MomentaryUnlock, Value = DeviceActionType.MomentaryUnlock.GetDescription() });
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.Lockdown, Value = DeviceActionType.Lockdown.GetDescription() });
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.CancelLockdown, Value = DeviceActionType.CancelLockdown.GetDescription() });
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.Toggle, Value = DeviceActionType.Toggle.GetDescription() });
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.RemoteUpdate, Value = DeviceActionType.RemoteUpdate.GetDescription() });
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.PullAndClearAudits, Value = DeviceActionType.PullAndClearAudits.GetDescription() });
            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.PullAudits, Value = DeviceActionType.PullAudits.GetDescription() });

            this.DeviceActionTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionType.TriggerAuxOutput, Value = DeviceActionType.TriggerAuxOutput.GetDescription() });

            LoadAvailableControllerOutputAux = ReactiveCommand.CreateFromTask<int, Unit>(async controllerId =>
            {
                // The controller is fetched fresh by id. Only outputs typed AUX count, and their
                // port numbers become the list keys.
                var controller = await _controllerProvider.GetControllerAsync(controllerId);
                List<int> AuxPortList = controller.ControllerIO.ControllerOutputs.Where(x => x.OutputType == ControllerOutputTypeConfig.AUX).Select(x => x.Port).ToList();

                if (AuxPortList != null)
                {
                    if (AuxPortList.Any())
                    {
                        ShowAuxSelectionMenu = true;
                        ShowAuxMissingMessage = false;
                        // A new collection instance replaces the old one, so a binding to the
                        // property sees the new list.
                        this.AvailableControllerAuxPorts = new CustomObservableCollection<SimpleKeyValuePair>();
                        // Resets an unavailable stored port before the list is filled. For
                        // example, a saved port 3 on a controller with ports 1 and 2 becomes 0,
                        // which in turn sets SelectedSubItemId to 0 and trims the name to its
                        // base.
                        if (!AuxPortList.Contains(SelectedControllerAuxPort))
                            SelectedControllerAuxPort = 0;

                        foreach (int port in AuxPortList)
                        {
                            AvailableControllerAuxPorts.Add(new SimpleKeyValuePair { Key = port, Value = GetAuxOutputPortDescription(port) });
                        }
                    }
                    else
                    {
                        // No AUX outputs: the menu is hidden, the missing-port message shows, and
                        // the port resets to 0 so that the affirmative command is disabled again.
                        ShowAuxSelectionMenu = false;
                        ShowAuxMissingMessage = true;
                        this.AvailableControllerAuxPorts = new CustomObservableCollection<SimpleKeyValuePair>();
                        SelectedControllerAuxPort = 0;
                    }
                }
                else
                {
                    ShowAuxSelectionMenu = false;
                    ShowAuxMissingMessage = true;
                }
                return Unit.Default;
            });

            // Carries changes of the model's sub-item id into the view property. The inequality
            // check stops it from echoing what the reverse pipeline below just wrote.
            this.WhenAnyValue(vm => vm.DeviceAction.SelectedSubItemId)
                .Where(id => id.HasValue && id.Value != SelectedControllerAuxPort)
                .Subscribe(id =>
                {
                    Console.WriteLine($" -  -  - DeviceAction.SelectedSubItemId {DeviceAction.SelectedSubItemId}");
                    SelectedControllerAuxPort = id.Value;
                });

            // Writes a newly chosen port onto the model and rebuilds the name. The filter drops
            // the constructor's first emission, because the port was seeded from the same id, or
            // both are 0.
            this.WhenAnyValue(vm => vm.SelectedControllerAuxPort)
                .Where(port => port != DeviceAction.SelectedSubItemId.GetValueOrDefault())
                .Subscribe(port =>
                {
                    DeviceAction.SelectedSubItemId = port;
                    // This rebuilds the name from the device item, so "Panel A" becomes
                    // "Panel A | Output 2 (Terminal 23)". The timing handler below does the same.
                    DeviceAction.SelectedItemName = port > 0 ? $"{GetBaseItemName()} | {GetAuxOutputPortDescription(port)}{GetTimingLabel()}" : GetBaseItemName();
                    Console.WriteLine($" -  -  - DeviceAction.SelectedSubItemId {DeviceAction.SelectedSubItemId}");
                });

            // Selecting None is filtered out, so None never writes to DeviceAction and the
            // previous timing and its label stay in place.
            this.WhenAnyValue(vm => vm.SelectedActionAuxOutputTiming)
                .Where(x => x != ActionAuxOutputTiming.None)
                .Subscribe(actionAuxOutputTiming =>
                {
                    // Written before the name is rebuilt, because GetTimingLabel reads the timing
                    // from DeviceAction, not from SelectedActionAuxOutputTiming.
                    DeviceAction.ActionAuxOutputTiming = actionAuxOutputTiming;
                    // The name is rebuilt from the device item each time, so changing the timing
                    // repeatedly does not stack suffixes, e.g. "Panel A | Relay (Terminals 13-15)
                    // | Keep On". Without a port there is nothing to label.
                    if (DeviceAction.SelectedSubItemId > 0)
                        DeviceAction.SelectedItemName = $"{GetBaseItemName()} | {GetAuxOutputPortDescription(DeviceAction.SelectedSubItemId.Value)}{GetTimingLabel()}";
                });

            // Diagnostics only: logs each replacement of the item-type collection and its count at
            // that moment.
            this.WhenAnyValue(x => x.DeviceActionItemTypes)
                .Subscribe(x =>
                {
                    if(x == null)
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

            // Every action type except TriggerAuxOutput gets the Door, DoorGroup, Location and
            // Organization item types through UpdateDeviceActionItemTypes.
            this.WhenAnyValue(x => x.SelectedActionType)
                        .Where(x => x is not null && x.Key != (int)DeviceActionType.TriggerAuxOutput)
                        .InvokeCommand(UpdateDeviceActionItemTypesCommand);

            // TriggerAuxOutput offers only Controller, so Controller can be picked only under this
            // action type.
            this.WhenAnyValue(x => x.SelectedActionType)
                .Where(x => x is not null && x.Key == (int)DeviceActionType.TriggerAuxOutput)
                .Subscribe(x =>
                {
                    this.DeviceActionItemTypes.Clear();
                    this.DeviceActionItemTypes.Add(new SimpleKeyValuePair
                        { Key = (int)DeviceActionItemType.Controller, Value = DeviceActionItemType.Controller.GetDescription() });
                })
                .DisposeWith(Disposables);

            // Choosing an item overwrites the model's id and its plain name, which drops any port
            // suffix. The suffix comes back only when the port or the timing pipeline runs again.
            this.WhenAnyValue(x => x.SelectedDeviceItem)
                .Where(x => x is not null)
                .Subscribe(x =>
                {
                    this.Log().Debug($"SelectedDeviceItem: {x.Key} - {x.Value}");
                    this.DeviceAction.SelectedItemId = x.Key;
                    this.DeviceAction.SelectedItemName = x.Value;
                    // Port loading starts only for the Controller item type. The Execute
                    // observable is subscribed here because the command does not run until then.
                    if (SelectedActionItemType.Key == (int)DeviceActionItemType.Controller)
                    {
                        this.Log().Debug($"Controller Item Type Selected. Load Aux Menu for : {x.Key} ({x.Value})");
                        LoadAvailableControllerOutputAux.Execute(x.Key).Subscribe();
                    }
                })
                .DisposeWith(Disposables);

            // The list keys are enum values cast to int, so casting back restores the chosen
            // DeviceActionType.
            this.WhenAnyValue(x => x.SelectedActionType)
                .WhereNotNull()
                .Select(x => x.Key)
                .Subscribe(x => this.DeviceAction.ActionType = (DeviceActionType)x)
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Select(x => x.Key)
                .Subscribe(x => this.DeviceAction.ActionItemType = (DeviceActionItemType)x)
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.FilterTriggeredItem)
                .WhereNotNull()
                .Subscribe(x =>
                {
                    this.DeviceAction.FilterTriggerSource = x;
                })
                .DisposeWith(Disposables);

            // Each item-type branch rebuilds DeviceItems from a one-time snapshot of its
            // provider's cached items. Later cache changes do not reach the open list.
            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Door)
                .Subscribe(x =>
                {
                    this.DeviceItems.Clear();
                    this._doorProvider.All.Items.ForEach(door =>
                        this.DeviceItems.Add(new SimpleKeyValuePair { Key = door.DoorId, Value = door.Name }));
                })
                .DisposeWith(Disposables);

            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.DoorGroup)
                    .Subscribe(x => {
                        this.DeviceItems.Clear();
                        this._doorGroupProvider.All.Items.ForEach(group =>
                            this.DeviceItems.Add(new SimpleKeyValuePair { Key = group.DoorGroupId, Value = group.DoorGroupName }));
                    });

            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Location)
                    .Subscribe(x => {
                        this.DeviceItems.Clear();
                        this._locationProvider.All.Items.ForEach(location =>
                            this.DeviceItems.Add(new SimpleKeyValuePair { Key = location.LocationId, Value = location.LocationName }));
                        this.Log().Debug($"DeviceItems count: {this.DeviceItems.Count()}");
                    });

            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Organization)
                    .Subscribe(x =>
                    {
                        // Organization and Controller swap in a new collection rather than
                        // clearing the old one. ShowDeviceItems follows the Count of whichever
                        // instance the property holds.
                        this.DeviceItems = new CustomObservableCollection<SimpleKeyValuePair>();
                        this.DeviceItems.Clear();
                        this._organizationProvider.All.Items.ForEach(org =>
                            this.DeviceItems.Add(new SimpleKeyValuePair { Key = org.OrganizationId, Value = org.Name }));
                    });

            // Any item type other than Controller hides the port menu, so a port list from an
            // earlier controller does not stay visible.
            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Where(x => x.Key != (int)DeviceActionItemType.Controller)
                .Subscribe(_ =>
                {
                    ShowAuxSelectionMenu = false;
                });

            this.WhenAnyValue(x => x.SelectedActionItemType)
                .WhereNotNull()
                .Where(x => x.Key == (int)DeviceActionItemType.Controller)
                .Subscribe(x =>
                {
                    this.DeviceItems = new CustomObservableCollection<SimpleKeyValuePair>();
                    this.DeviceItems.Clear();
                    // An empty cache starts a refresh that is not awaited, so this pass can still
                    // produce an empty list.
                    if(this._controllerProvider.AllObjects.Items.Count() == 0)
                    {
                        _ = _controllerProvider.RefreshControllerListAsync();
                    }
                    this._controllerProvider.AllObjects.Items.ForEach(controller =>
                        this.DeviceItems.Add(new SimpleKeyValuePair
                        {
                            Key = controller.ControllerId,
                            Value = controller.Name
                        }));
                });

            (this.WhenAnyValue(x => x.DeviceItems.Count, (x => x > 0))).ToProperty(this, x => x.ShowDeviceItems, out _showDeviceItems);

            (this.WhenAnyValue(x => x.DeviceActionItemTypes.Count, (x => x > 0))).ToProperty(this, x => x.ShowDeviceActionItemTypes, out _showDeviceActionItemTypes);

            (this.WhenAnyValue(x => x.SelectedDeviceItem, y => y.SelectedActionType, (x, y) => x != null && y != null && x.Key > 0 && y.Key != (int)DeviceActionType.TriggerAuxOutput)).ToProperty(this, x => x.ShowFilterSourceTrigger, out _showFilterSourceTrigger);

            // A port counts as selected only above zero, matching the can-execute rule for
            // controllers.
            var auxOutTiming = this.WhenAnyValue(ai => ai.SelectedControllerAuxPort, (port) => port > 0);

            auxOutTiming.Subscribe(x =>
            {
                Console.WriteLine($"ShowAuxOutTimeSelection {x}");
            });

            auxOutTiming.ToProperty(this, x => x.ShowAuxOutTimeSelection, out _showAuxOutTimeSelection);
        }

        /// <summary>
        /// Clears the chosen device item first, so a door id cannot be kept under a different item
        /// type. The null is filtered out by the SelectedDeviceItem pipeline.
        /// </summary>
        void UpdateDeviceActionItemTypes(SimpleKeyValuePair selectedActionType)
        {
            SelectedDeviceItem = null;
            // A replaced or null list is recreated, otherwise the existing instance is cleared in
            // place so bindings to it stay attached.
            if(DeviceActionItemTypes == null)
            {
                this.Log().Warn("DeviceActionItemTypes is null. Creating new list...");
                DeviceActionItemTypes = new CustomObservableCollection<SimpleKeyValuePair>();
            }
            else
            {
                this.Log().Debug("DeviceActionItemTypes is not null. Clear...");
                DeviceActionItemTypes.Clear();
            }
            // These four types never include Controller, so the port menu has no meaning here.
            ShowAuxSelectionMenu = false;
            DeviceActionItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.Door, Value = DeviceActionItemType.Door.GetDescription() });
            DeviceActionItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.DoorGroup, Value = DeviceActionItemType.DoorGroup.GetDescription() });
            DeviceActionItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.Location, Value = DeviceActionItemType.Location.GetDescription() });
            DeviceActionItemTypes.Add(new SimpleKeyValuePair { Key = (int)DeviceActionItemType.Organization, Value = DeviceActionItemType.Organization.GetDescription() });
        }

        /// <summary>
        /// Maps port numbers 1 to 3 to their terminal labels, and any other number, such as 4, to
        /// "Unknown". The callers only pass ports above zero.
        /// </summary>
        string GetAuxOutputPortDescription(int port)
        {
            var desc = "";
            switch (port)
            {
                case 1:
                    desc = "Output 1 (Terminal 21)";
                    break;
                case 2:
                    desc = "Output 2 (Terminal 23)";
                    break;
                case 3:
                    desc = "Relay (Terminals 13-15)";
                    break;
                default:
                    desc = "Unknown";
                    break;
            }
            return desc;
        }

        /// <summary>
        /// Returns the chosen device item's name, or the stored name up to its first port label.
        /// </summary>
        private string GetBaseItemName()
        {
            if (SelectedDeviceItem is not null)
            {
                return SelectedDeviceItem.Value;
            }
            // Used when no item is chosen, such as when the dialog opens on a saved action. "Gate
            // | Output 1 (Terminal 21) | Turn Off" yields "Gate", and a null name yields null.
            return DeviceAction.SelectedItemName?.Split(new[] { " | " }, StringSplitOptions.None)[0];
        }

        /// <summary>
        /// The label the chosen timing adds after the port: " | Turn Off", " | Keep On" or none.
        /// </summary>
        private string GetTimingLabel()
        {
            // Reads the model's timing, so callers must write DeviceAction.ActionAuxOutputTiming
            // before building a name. None and any other unlisted value add nothing.
            switch (DeviceAction.ActionAuxOutputTiming)
            {
                case ActionAuxOutputTiming.TurnOff:
                    return " | Turn Off";
                case ActionAuxOutputTiming.KeepOn:
                    return " | Keep On";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Fixed route segment that ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment
        {
            get { return "selectdeviceactiondialog"; }
        }

        /// <summary>
        /// Set once in the constructor from the screen that hosts the dialog.
        /// </summary>
        public IScreen HostScreen
        {
            get;
            private set;
        }
    }
}
