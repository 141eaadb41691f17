using System;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;
using Sytaro.LandeLin.Providers;
using System.Collections.ObjectModel;
using DynamicData;
using System.Reactive.Linq;
using Sytaro.Client.Entities;
using System.Reactive;
using System.Windows;
using Sytaro.Core.UI;
using Sytaro.Core.Enums;
using System.Windows.Controls.Primitives;
using NodaTime;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.Security;

namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditDoorGeneralViewModel : TabReactiveObject, IRoutableViewModel
    {
        private IDoorProvider _doorProvider;
        private IDoorTemplateProvider _doorTemplateProvider;
        private ITimeScheduleProvider _timeScheduleProvider;
        private ICalendarProvider _calendarProvider;
        private ILocationProvider _locationProvider;
        private ICustomDialogManager _dialogManager;
        private IDoorGroupProvider _doorGroupProvider;
        private IDoorStateProvider _doorStateProvider;
        private IControllerProvider _controllerProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;
        public Interaction<string, bool> ErrorMessage => _errorMessage;

        /// <summary>
        /// Calling Handle on either interaction with no registered handler throws
        /// UnhandledInteractionException. The bool result is whatever the handler supplies.
        /// </summary>
        private readonly Interaction<string, bool> _saveConfirmation;
        private readonly Interaction<string, bool> _errorMessage;

        private Door _door;
        public Door Door
        {
            get
            {
                return _door;
            }

            set
            {
                // RaiseAndSetIfChanged uses the default equality comparer. Assigning the same Door
                // instance raises nothing, and observers of Door only fire for a different or
                // unequal value. Changing properties inside the current Door does not notify
                // through this property.
                this.RaiseAndSetIfChanged(ref _door, value);
            }
        }
        /// <summary>
        /// This returns null while _bundleStatusText is unassigned, and so does
        /// DoorBundleVersionInfo. A null here means either that the helper is not set up yet or
        /// that the source produced null.
        /// </summary>
        public string BundleStatusText => _bundleStatusText?.Value;
        public DoorBundleVersionInfo DoorBundleVersionInfo => _doorBundleVersionInfo?.Value;
        public ReactiveCommand<Unit, DoorBundleVersionInfo> GetDoorBundleVersionInfo { get; }

        private string _originalAppliedDoorTemplateId;

        private ObservableAsPropertyHelper<string> _bundleStatusText;
        private ObservableAsPropertyHelper<DoorBundleVersionInfo> _doorBundleVersionInfo;
        private DoorStatusViewModel _currentDoorStatusVM;
        public DoorStatusViewModel CurrentDoorStatusVM
        {
            get
            {
                return _currentDoorStatusVM;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _currentDoorStatusVM, value);
            }
        }

        private ReaderCommStatusViewModel _currentReaderCommStatusVM;
        public ReaderCommStatusViewModel CurrentReaderCommStatusVM
        {
            get
            {
                return _currentReaderCommStatusVM;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _currentReaderCommStatusVM, value);
            }
        }

        private Lazy<SimpleDoorViewModel> _simpleDoorVM;

        public SimpleDoorViewModel SimpleDoorVM
        {
            // The first read runs the Lazy factory. _simpleDoorVM has to be assigned before any
            // read, or this line throws NullReferenceException.
            get { return _simpleDoorVM.Value; }
            // Assigning this property always throws InvalidOperationException. The instance comes
            // from the Lazy on first read and is never replaced, so a two-way binding on this
            // property would throw as soon as it writes back.
            set { throw new InvalidOperationException("SimpleDoorVM is read-only and managed by lazy initialization"); }
        }

        /// <summary>
        /// This is an auto-property with no change notification. An assignment made after the view
        /// has bound is not picked up.
        /// </summary>
        public List<LockTypeKeyValuePair> LockTypeOptions { get; private set; }
        public DoorExtendedProperties DoorExtendedProperties => _doorExtendedProperties.Value;
        private ObservableAsPropertyHelper<DoorExtendedProperties> _doorExtendedProperties;
        public Controller AssignedController => _assignedController.Value;
        /// <summary>
        /// This falls back to false while the helper is unassigned, so bindings can read it before
        /// setup.
        /// </summary>
        public bool CanAssignController => _canAssignController?.Value ?? false;
        private ObservableAsPropertyHelper<Controller> _assignedController;
        private ObservableAsPropertyHelper<bool> _canAssignController;

        private CustomObservableCollection<TimeSchedule> _timeSchedules;
        /// <summary>
        /// Replacing the whole collection raises PropertyChanged, and bindings move to the new
        /// instance. Items added later to a replaced instance reach nobody bound here.
        /// </summary>
        public CustomObservableCollection<TimeSchedule> TimeSchedules
        {
            get
            {
                return _timeSchedules;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _timeSchedules, value);
            }
        }

        private CustomObservableCollection<SimpleKeyValuePair> _calendars;
        public CustomObservableCollection<SimpleKeyValuePair> Calendars
        {
            get
            {
                return _calendars;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _calendars, value);
            }
        }

        private CustomObservableCollection<SimpleStringKeyValuePair> _doorTemplates;
        public CustomObservableCollection<SimpleStringKeyValuePair> DoorTemplates
        {
            get
            {
                return _doorTemplates;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _doorTemplates, value);
            }
        }
        /// <summary>
        /// This is typed as object, so any selected item can be stored here. Readers must cast it
        /// and cannot rely on it being a TimeSchedule.
        /// </summary>
        private object _selectedUnlockSchedule;

        public object SelectedUnlockSchedule
        {
            get
            {
                return _selectedUnlockSchedule;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _selectedUnlockSchedule, value);
            }
        }
        private IEditDoorViewModel _parentViewModel;

        public IEditDoorViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _parentViewModel, value);
            }
        }

        /// <summary>
        /// This builds a new list from every TZDB ID on each read. Each ID serves as both key and
        /// display text, for example ("Europe/London", "Europe/London"). Each rebind enumerates all
        /// zones again, and only TZDB IDs can be chosen.
        /// </summary>
        public List<SimpleStringKeyValuePair> TimeZones => NodaTime.DateTimeZoneProviders.Tzdb.Ids.Select(x => new SimpleStringKeyValuePair(x, x)).ToList();

        public ReadOnlyObservableCollection<Location> Locations => _locations;
        /// <summary>
        /// _enableOrganizations is readonly, so its helper must be created in a constructor.
        /// Reading this before that throws NullReferenceException.
        /// </summary>
        public bool EnableOrganizations => _enableOrganizations.Value;
        public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;

        public bool HasParentOrg => _hasParentOrg.Value;
        /// <summary>
        /// These are readonly, so they can only be assigned in a constructor. Views see changes
        /// through the CollectionChanged events of the wrapped collection, not through
        /// PropertyChanged on Locations or AvailableOrganizations.
        /// </summary>
        private readonly ReadOnlyObservableCollection<Location> _locations;
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;
        private ObservableAsPropertyHelper<bool> _hasParentOrg;

        private bool _isBridgeAvailable;
        public bool IsBridgeAvailable
        {
            get
            {
                return _isBridgeAvailable;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _isBridgeAvailable, value);
            }
        }

        public ReactiveCommand<Unit, Unit> AssignControllerFromDoorCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> ReassignControllerCommand { get; private set; }

        private BoolWithDefaultViewModel _buttonToggleEnabledVM;
        public BoolWithDefaultViewModel ButtonToggleEnabledVM
        {
            get
            {
                return _buttonToggleEnabledVM;
            }

            // The option view models have private setters, so only this class replaces them. Each
            // replacement raises PropertyChanged, and bound editors switch to the new instance.
            private set
            {
                this.RaiseAndSetIfChanged(ref _buttonToggleEnabledVM, value);
            }
        }

        private BoolWithDefaultViewModel _buttonLockdownEnabledVM;
        public BoolWithDefaultViewModel ButtonLockdownEnabledVM
        {
            get
            {
                return _buttonLockdownEnabledVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _buttonLockdownEnabledVM, value);
            }
        }

        private BoolWithDefaultViewModel _buttonCancelsLockdownEnabledVM;
        public BoolWithDefaultViewModel ButtonCancelsLockdownEnabledVM
        {
            get
            {
                return _buttonCancelsLockdownEnabledVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _buttonCancelsLockdownEnabledVM, value);
            }
        }

        private BoolWithDefaultViewModel _lockdownRequiresHandleVM;
        public BoolWithDefaultViewModel LockdownRequiresHandleVM
        {
            get
            {
                return _lockdownRequiresHandleVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _lockdownRequiresHandleVM, value);
            }
        }

        private IntegerWithDefaultViewModel _lockdownGestureTimerVM;
        public IntegerWithDefaultViewModel LockdownGestureTimerVM
        {
            get
            {
                return _lockdownGestureTimerVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _lockdownGestureTimerVM, value);
            }
        }

        private BoolWithDefaultViewModel _deadboltEnablesLockdownVM;
        public BoolWithDefaultViewModel DeadboltEnablesLockdownVM
        {
            get
            {
                return _deadboltEnablesLockdownVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _deadboltEnablesLockdownVM, value);
            }
        }

        private BoolWithDefaultViewModel _deadboltCancelsLockdownVM;
        public BoolWithDefaultViewModel DeadboltCancelsLockdownVM
        {
            get
            {
                return _deadboltCancelsLockdownVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _deadboltCancelsLockdownVM, value);
            }
        }


        private RelayOptionWithDefaultViewModel _relayOptionVM;
        public RelayOptionWithDefaultViewModel RelayOptionVM
        {
            get
            {
                return _relayOptionVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _relayOptionVM, value);
            }
        }

        private DoorPostionSwitchOptionWithDefaultViewModel _doorPositionSwitchOptionVM;

        public DoorPostionSwitchOptionWithDefaultViewModel DoorPositionSwitchOptionVM
        {
            get
            {
                return _doorPositionSwitchOptionVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _doorPositionSwitchOptionVM, value);
            }
        }

        private RequestToExitOptionWithDefaultViewModel _requestToExitOptionVM;
        public RequestToExitOptionWithDefaultViewModel RequestToExitOptionVM
        {
            get
            {
                return _requestToExitOptionVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _requestToExitOptionVM, value);
            }
        }

        private BoolWithDefaultViewModel _motorEnabledVM;
        public BoolWithDefaultViewModel MotorEnabledVM
        {
            get
            {
                return _motorEnabledVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _motorEnabledVM, value);
            }
        }
        private BoolWithDefaultViewModel _encryptReaderCommunicationsVM;
        public BoolWithDefaultViewModel EncryptReaderCommunicationsVM
        {
            get
            {
                return _encryptReaderCommunicationsVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _encryptReaderCommunicationsVM, value);
            }
        }

        private IntegerWithDefaultViewModel _unlockTimeExtentedVM;
        public IntegerWithDefaultViewModel UnlockTimeExtentedVM
        {
            get
            {
                return _unlockTimeExtentedVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _unlockTimeExtentedVM, value);
            }
        }

        private IntegerWithDefaultViewModel _doorHeldOpenDetectTimeVM;
        public IntegerWithDefaultViewModel DoorHeldOpenDetectTimeVM
        {
            get
            {
                return _doorHeldOpenDetectTimeVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _doorHeldOpenDetectTimeVM, value);
            }
        }

        private IntegerWithDefaultViewModel _doorHeldOpenDetectTimeExtendedVM;
        public IntegerWithDefaultViewModel DoorHeldOpenDetectTimeExtendedVM
        {
            get
            {
                return _doorHeldOpenDetectTimeExtendedVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _doorHeldOpenDetectTimeExtendedVM, value);
            }
        }

        private BoolWithDefaultViewModel _firstPersonInVM;
        public BoolWithDefaultViewModel FirstPersonInVM
        {
            get
            {
                return _firstPersonInVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _firstPersonInVM, value);
            }
        }

        private LockModeWithDefaultViewModel _lockModeVM;
        public LockModeWithDefaultViewModel LockModeVM
        {
            get
            {
                return _lockModeVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _lockModeVM, value);
            }
        }

        private StringComboWithDefaultViewModel _timeZoneVM;
        public StringComboWithDefaultViewModel TimeZoneVM
        {
            get
            {
                return _timeZoneVM;
            }

            // Unlike the other option view models, TimeZoneVM has a public setter, so code outside
            // this class can replace it. Each replacement raises PropertyChanged.
            set
            {
                this.RaiseAndSetIfChanged(ref _timeZoneVM, value);
            }
        }

        private bool _hasManagementPermissions;
        public bool HasManagementPermissions
        {
            get
            {
                return _hasManagementPermissions;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }

        private IntegerWithDefaultViewModel _unlockTimeVM;
        public IntegerWithDefaultViewModel UnlockTimeVM
        {
            get
            {
                return _unlockTimeVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _unlockTimeVM, value);
            }
        }
        private DoorAlarmOptionsWithDefaultViewModel _doorHeldOpenAlarmVM;
        public DoorAlarmOptionsWithDefaultViewModel DoorHeldOpenAlarmVM
        {
            get
            {
                return _doorHeldOpenAlarmVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _doorHeldOpenAlarmVM, value);
            }
        }

        private DoorAlarmOptionsWithDefaultViewModel _doorForcedOpenAlarmVM;
        public DoorAlarmOptionsWithDefaultViewModel DoorForcedOpenAlarmVM
        {
            get
            {
                return _doorForcedOpenAlarmVM;
            }

            private set
            {
                this.RaiseAndSetIfChanged(ref _doorForcedOpenAlarmVM, value);
            }
        }

        private DoorTemplate _selectedDoorTemplate;
        public DoorTemplate SelectedDoorTemplate
        {
            get
            {
                return _selectedDoorTemplate;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _selectedDoorTemplate, value);
            }
        }

        public string LastModifiedStatus => _lastModifiedStatus.Value;
        private ObservableAsPropertyHelper<string> _lastModifiedStatus;

        public string BatteryStatus => _batteryStatus.Value;
        private ObservableAsPropertyHelper<string> _batteryStatus;
        
        /// <summary>
        /// Reading this flag, or any flag below that reads a helper's Value directly, throws
        /// NullReferenceException if the helper is still unassigned. Only HasHolidayCalendar,
        /// CanAssignController, BundleStatusText and DoorBundleVersionInfo guard against a null
        /// helper. Once a helper exists, Value holds its initial value until the source first
        /// emits.
        /// </summary>
        public bool HasValidLocation => _validLocation.Value;

        public bool HasValidCalendar => _validCalendar.Value;

        public bool HasValidName => _validName.Value;

        /// <summary>
        /// This returns false while the helper is still null, so it can be read before the helper
        /// is set up, unlike the neighbouring flags.
        /// </summary>
        public bool HasHolidayCalendar { get { if (_hasHolidayCalendar == null) return false; else return _hasHolidayCalendar.Value; } }

        public bool HasUnlockSchedule => _unlockSchedule.Value;

        public bool HasFirstPersonIn => _firstPersonIn.Value;

        public bool HasAllowToggleSchedule => _allowToggleSchedule.Value;

        public bool HasCardOnlySchedule => _cardOnlySchedule.Value;

        public bool HasDoorHeldOpen => _doorHeldOpen.Value;

        public bool HasMortiseProperties => _hasMortiseProperties.Value;

        public bool HasHardwareVariantProperties => _hasHardwareVariantProperties.Value;

        private IEnumerable<HardwareVariant> _hardwareVariantOptions;
        /// <summary>
        /// Only assigning a new sequence notifies, and changes inside an existing sequence do not.
        /// If the assigned value is a deferred LINQ query, every enumeration by the view runs it
        /// again.
        /// </summary>
        public IEnumerable<HardwareVariant> HardwareVariantOptions
        {
            get
            {
                return _hardwareVariantOptions;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _hardwareVariantOptions, value);
            }
        }
        public bool HasMortiseDeadboltProperties => _hasMortiseDeadboltProperties.Value;

        public bool IsMortiseDeadboltLockdownEnabled => _isMortiseDeadboltLockdownEnabled.Value;
        public bool HasMortiseButtonProperties => _hasMortiseDeadboltProperties.Value;
        public bool HasInteriorButtonProperties => _hasInteriorButtonProperties.Value;

        public bool HasButtonLockdownProperties => _hasButtonLockdownProperties.Value;

        public bool HasButtonCancelsLockdownProperties => _hasButtonCancelsLockdownProperties.Value;

        public bool IsButtonLockdownEnabled => _isButtonLockdownEnabled.Value;

        public bool HasLockdown => _hasLockdown.Value;

        public bool HasDoorPositionProperties => _hasDoorPositionProperties.Value;

        public bool HasREXProperties => _hasREXProperties.Value;

        public bool HasRelayOutProperties => _hasRelayOutProperties.Value;

        public bool HasControllerProperties => _hasControllerProperties.Value;

        public bool ShowForcedOpenConfigWarning => _showForcedOpenConfigWarning.Value;

        public bool ShowDPSConfigWarning => _showDPSConfigWarning.Value;

        public bool HasAdvancedDoorFeatures => _hasAdvancedDoorFeatures.Value;

        public bool ShowDPSConfig => _showDPSConfig.Value;

        public bool HasBatteryProperties => _hasBatteryPropertiesObservable.Value;
        public bool IsSwitchTech => _isSwitchTech.Value;

        public bool EnableHasUpdates => _hasUpdatesObservable.Value;

        public bool ShowDoorTemplate => _showDoorTemplate.Value;

        private ObservableAsPropertyHelper<bool> _validLocation;
        private ObservableAsPropertyHelper<bool> _validCalendar;
        private ObservableAsPropertyHelper<bool> _validName;
        private ObservableAsPropertyHelper<bool> _hasHolidayCalendar;
        private ObservableAsPropertyHelper<bool> _unlockSchedule;
        private ObservableAsPropertyHelper<bool> _firstPersonIn;
        private ObservableAsPropertyHelper<bool> _allowToggleSchedule;
        private ObservableAsPropertyHelper<bool> _cardOnlySchedule;
        private ObservableAsPropertyHelper<bool> _doorHeldOpen;
        private ObservableAsPropertyHelper<bool> _hasMortiseProperties;
        private ObservableAsPropertyHelper<bool> _hasHardwareVariantProperties;
        private ObservableAsPropertyHelper<bool> _hasMortiseDeadboltProperties;
        private ObservableAsPropertyHelper<bool> _isMortiseDeadboltLockdownEnabled;
        private ObservableAsPropertyHelper<bool> _hasMortiseButtonProperties;
        private ObservableAsPropertyHelper<bool> _hasInteriorButtonProperties;
        private ObservableAsPropertyHelper<bool> _hasButtonLockdownProperties;
        private ObservableAsPropertyHelper<bool> _hasButtonCancelsLockdownProperties;
        private ObservableAsPropertyHelper<bool> _isButtonLockdownEnabled;
        private ObservableAsPropertyHelper<bool> _hasLockdown;
        private ObservableAsPropertyHelper<bool> _hasDoorPositionProperties;
        private ObservableAsPropertyHelper<bool> _hasREXProperties;
        private ObservableAsPropertyHelper<bool> _hasRelayOutProperties;
        private ObservableAsPropertyHelper<bool> _hasControllerProperties;
        private ObservableAsPropertyHelper<bool> _showForcedOpenConfigWarning;
        private ObservableAsPropertyHelper<bool> _showDPSConfigWarning;
        private ObservableAsPropertyHelper<bool> _hasAdvancedDoorFeatures;
        private ObservableAsPropertyHelper<bool> _showDPSConfig;
        private ObservableAsPropertyHelper<bool> _hasBatteryPropertiesObservable;
        private ObservableAsPropertyHelper<bool> _isSwitchTech;
        private ObservableAsPropertyHelper<bool> _hasUpdatesObservable;
        private ObservableAsPropertyHelper<bool> _showDoorTemplate;

        /// <summary>
        /// These commands are plain auto-properties, so assigning a new command raises no
        /// PropertyChanged. A view that bound earlier keeps the old instance. The get-only commands
        /// below can only be assigned in a constructor.
        /// </summary>
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        public ReactiveCommand<Unit, Door> ApplyDoorTemplate { get; set; }

        public ReactiveCommand<Unit, IEnumerable<TimeSchedule>> LoadTimeSchedules { get; set; }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadCalendars { get; set; }

        public ReactiveCommand<Unit, Unit> NavigateToCalendarCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> NavigateToUnlockTimeScheduleCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> NavigateToToggleTimeScheduleCommand { get; private set; }

        public ReactiveCommand<Unit, List<SimpleStringKeyValuePair>> LoadDoorTemplates { get; set; }
        public ReactiveCommand<Unit, IEnumerable<Location>> LoadLocations { get; }
        public ReactiveCommand<Unit, int> NewLocationCommand { get; }
        public ReactiveCommand<Unit, int> EditLocationCommand { get; }

        public ReactiveCommand<Unit, DoorExtendedProperties> GetDoorExtendedProperties { get; }
        public ReactiveCommand<Unit, Controller> GetControllerCommand { get; }
        /// <summary>
        /// This has a public setter and no notification. A replacement made after binding is not
        /// seen by the view.
        /// </summary>
        public ReactiveCommand<Unit, IRoutableViewModel> NavigateToControllerCommand { get; set; }
        public ReactiveCommand<Unit, bool> RemoteUpdateDoor { get; }
        public ReactiveCommand<Unit, bool> RemotePullLogs { get; }

        /// <summary>
        /// This follows the same rule as the interactions above: a handler must be registered
        /// before Handle is called, or it throws UnhandledInteractionException.
        /// </summary>
        private readonly Interaction<string, bool> _clearLogsAfterPullPrompt;
        public Interaction<string, bool> ClearLogsAfterPullPrompt => _clearLogsAfterPullPrompt;

        public ReactiveCommand<Unit, bool> RemoteUpdateFirmware { get; }

        public ReactiveCommand<Unit, IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsCommand { get; private set; }


        private SytaroConfiguration _configuration;
        public SytaroConfiguration Configuration
        {
            get
            {
                return _configuration;
            }

            set
            {
                // The comparison is by equality, so reassigning the same configuration object
                // raises nothing. Edits inside it do not notify through this property.
                this.RaiseAndSetIfChanged(ref _configuration, value);
            }
        }
    }
}
