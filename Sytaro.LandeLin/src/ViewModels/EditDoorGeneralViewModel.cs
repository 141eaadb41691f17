/*
 * Backs the general settings tab for editing one door: it holds the door being edited, wraps its
 * settings in editors that track an inherited default, and turns the door's properties into flags
 * that show or hide parts of the view and raise configuration warnings. The constructor does all
 * the wiring. It resolves the providers, builds the option editors and the reactive properties,
 * then creates the commands that load pick lists, navigate, read the lock's state, send remote
 * messages, apply a template and save. It starts loading locations for every door, and for a saved
 * door (non-zero DoorId) it also fetches extended properties, bundle version and, when a
 * controller is set, the controller. Subscriptions added to Disposables are released together by
 * Dispose.
 */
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
using System.Reactive.Disposables;
using System.Threading.Tasks;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditDoorGeneralViewModel : TabReactiveObject, IRoutableViewModel, IDisposable
    {
        /// <summary>
        /// Set once in the constructor; only _doorProvider can be passed in, the others are always
        /// resolved from the Splat service locator.
        /// </summary>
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

        /// <summary>
        /// The view answers these prompts with a bool; in ReactiveUI, handling an Interaction that
        /// has no registered handler throws UnhandledInteractionException.
        /// </summary>
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;
        public Interaction<string, bool> ErrorMessage => _errorMessage;

        private readonly Interaction<string, bool> _saveConfirmation;
        private readonly Interaction<string, bool> _errorMessage;

        /// <summary>
        /// Every derived flag watches a path under Door, so assigning a new door re-evaluates them
        /// all; the option editors built in the constructor keep wrapping the settings of the door
        /// first passed in.
        /// </summary>
        private Door _door;
        public Door Door
        {
            get
            {
                return _door;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _door, value);
            }
        }
        /// <summary>
        /// Both read the latest result of GetDoorBundleVersionInfo and stay null until that command
        /// has produced a value, which the constructor starts only for a saved door.
        /// </summary>
        public string BundleStatusText => _bundleStatusText?.Value;
        public DoorBundleVersionInfo DoorBundleVersionInfo => _doorBundleVersionInfo?.Value;
        public ReactiveCommand<Unit, DoorBundleVersionInfo> GetDoorBundleVersionInfo { get; }

        /// <summary>
        /// Captured in the constructor before any template is applied, so
        /// HasAppliedDoorTemplateIdChanged can tell whether the applied template id differs from
        /// the one the door was loaded with.
        /// </summary>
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

        /// <summary>
        /// SimpleDoorVM reads through this Lazy, so the view model behind it is built on the first
        /// read of the property.
        /// </summary>
        private Lazy<SimpleDoorViewModel> _simpleDoorVM;

        public SimpleDoorViewModel SimpleDoorVM
        {
            get { return _simpleDoorVM.Value; }
            // Any assignment throws, so a view may bind this property one way only.
            set { throw new InvalidOperationException("SimpleDoorVM is read-only and managed by lazy initialization"); }
        }

        /// <summary>
        /// Built once in the constructor from SelectLockTypeDialogViewModel and not refreshed
        /// afterwards.
        /// </summary>
        public List<LockTypeKeyValuePair> LockTypeOptions { get; private set; }
        public DoorExtendedProperties DoorExtendedProperties => _doorExtendedProperties.Value;
        private ObservableAsPropertyHelper<DoorExtendedProperties> _doorExtendedProperties;
        public Controller AssignedController => _assignedController.Value;
        /// <summary>
        /// Reads false rather than throwing while _canAssignController has not been created yet.
        /// </summary>
        public bool CanAssignController => _canAssignController?.Value ?? false;
        private ObservableAsPropertyHelper<Controller> _assignedController;
        private ObservableAsPropertyHelper<bool> _canAssignController;

        /// <summary>
        /// The load commands fill this; Calendars below is cleared and refilled in place, while
        /// DoorTemplates is swapped for a new collection on each load, so a view must follow the
        /// property change to see new templates.
        /// </summary>
        private CustomObservableCollection<TimeSchedule> _timeSchedules;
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
        /// Builds a fresh list on every read, with each IANA id such as "Europe/Paris" used as both
        /// key and display text; TimeZoneVM receives the copy made during construction.
        /// </summary>
        public List<SimpleStringKeyValuePair> TimeZones => NodaTime.DateTimeZoneProviders.Tzdb.Ids.Select(x => new SimpleStringKeyValuePair(x, x)).ToList();

        /// <summary>
        /// Mirrors the private SourceList of locations created in the constructor, updated on the
        /// main thread.
        /// </summary>
        public ReadOnlyObservableCollection<Location> Locations => _locations;
        public bool EnableOrganizations => _enableOrganizations.Value;
        /// <summary>
        /// Holds the user's assigned organizations minus the "all organizations" filter entry.
        /// </summary>
        public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;

        /// <summary>
        /// Recomputed through IsMasterOrganization whenever Door.OrganizationGuid changes.
        /// </summary>
        public bool HasParentOrg => _hasParentOrg.Value;
        private readonly ReadOnlyObservableCollection<Location> _locations;
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;
        private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;
        private ObservableAsPropertyHelper<bool> _hasParentOrg;

        /// <summary>
        /// Gates the remote lock commands and, together with other inputs, controller assignment.
        /// </summary>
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

        /// <summary>
        /// These option editors are created once in the constructor; the private setters keep a
        /// view from replacing them.
        /// </summary>
        private BoolWithDefaultViewModel _buttonToggleEnabledVM;
        public BoolWithDefaultViewModel ButtonToggleEnabledVM
        {
            get
            {
                return _buttonToggleEnabledVM;
            }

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

        /// <summary>
        /// Unlike the other option editors, this one has a public setter.
        /// </summary>
        private StringComboWithDefaultViewModel _timeZoneVM;
        public StringComboWithDefaultViewModel TimeZoneVM
        {
            get
            {
                return _timeZoneVM;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _timeZoneVM, value);
            }
        }

        /// <summary>
        /// Fixed from the constructor argument; it gates saving, applying a template, reassigning a
        /// controller, the remote lock commands and controller assignment.
        /// </summary>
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

        /// <summary>
        /// ApplyDoorTemplate is enabled only while this is non-null and the user has management
        /// permissions.
        /// </summary>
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

        /// <summary>
        /// Empty when Door.ModifiedDateTime is default(DateTime); otherwise the local time
        /// formatted in the current culture.
        /// </summary>
        public string LastModifiedStatus => _lastModifiedStatus.Value;
        private ObservableAsPropertyHelper<string> _lastModifiedStatus;

        /// <summary>
        /// Derived from DoorExtendedProperties, so it is empty until a saved door's extended
        /// properties arrive.
        /// </summary>
        public string BatteryStatus => _batteryStatus.Value;
        private ObservableAsPropertyHelper<string> _batteryStatus;
        
        public bool HasValidLocation => _validLocation.Value;

        public bool HasValidCalendar => _validCalendar.Value;

        public bool HasValidName => _validName.Value;

        /// <summary>
        /// Guards against reading before its helper is created, returning false instead of
        /// throwing.
        /// </summary>
        public bool HasHolidayCalendar { get { if (_hasHolidayCalendar == null) return false; else return _hasHolidayCalendar.Value; } }

        public bool HasUnlockSchedule => _unlockSchedule.Value;

        public bool HasFirstPersonIn => _firstPersonIn.Value;

        public bool HasAllowToggleSchedule => _allowToggleSchedule.Value;

        public bool HasCardOnlySchedule => _cardOnlySchedule.Value;

        public bool HasDoorHeldOpen => _doorHeldOpen.Value;

        public bool HasMortiseProperties => _hasMortiseProperties.Value;

        public bool HasHardwareVariantProperties => _hasHardwareVariantProperties.Value;

        /// <summary>
        /// The constructor computes a filtered array of variants on each lock type change and hands
        /// it to HardwareVariantOptionUpdate.
        /// </summary>
        private IEnumerable<HardwareVariant> _hardwareVariantOptions;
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
        public bool HasMortiseButtonProperties => _hasMortiseButtonProperties.Value;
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

        /// <summary>
        /// Each helper is assigned in the constructor; reading its property earlier dereferences a
        /// null field and throws NullReferenceException, except where the getter guards for null.
        /// </summary>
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
        /// Its canExecute requires a valid name, a valid location and management permissions.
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
        public ReactiveCommand<Unit, IRoutableViewModel> NavigateToControllerCommand { get; set; }
        public ReactiveCommand<Unit, bool> RemoteUpdateDoor { get; }
        public ReactiveCommand<Unit, bool> RemotePullLogs { get; }

        /// <summary>
        /// The view must supply the answer to this prompt as a bool.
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
                this.RaiseAndSetIfChanged(ref _configuration, value);
            }
        }

        /// <summary>
        /// door is dereferenced immediately, so a null door throws NullReferenceException before
        /// any provider is resolved.
        /// </summary>
        public EditDoorGeneralViewModel(IScreen screen, Door door, bool hasManagementPermissions, IDoorProvider doorProvider = null)
        {
            HostScreen = screen;
            Door = door;
            HasManagementPermissions = hasManagementPermissions;
            _originalAppliedDoorTemplateId = door.AppliedDoorTemplateId;

            // A supplied door provider replaces the locator lookup; passing null falls back to the
            // registered IDoorProvider.
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _doorTemplateProvider = Locator.Current.GetService<IDoorTemplateProvider>();
            _timeScheduleProvider = Locator.Current.GetService<ITimeScheduleProvider>();
            _calendarProvider = Locator.Current.GetService<ICalendarProvider>();
            _locationProvider = Locator.Current.GetService<ILocationProvider>();
            _dialogManager = Locator.Current.GetService<ICustomDialogManager>();
            _doorGroupProvider = Locator.Current.GetService<IDoorGroupProvider>();
            _doorStateProvider = Locator.Current.GetService<IDoorStateProvider>();
            _controllerProvider = Locator.Current.GetService<IControllerProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

            // Created before any command so handlers registered by the view exist for the object's
            // whole lifetime.
            _saveConfirmation = new Interaction<string, bool>();
            _errorMessage = new Interaction<string, bool>();
            _clearLogsAfterPullPrompt = new Interaction<string, bool>();

            // For a new door (DoorId 0) the first breadcrumb is the localized "Doors" text rather
            // than the door's name, which is still empty; a saved door shows its own name.
            _title = Core.Properties.Resources.ResourceManager.GetString("General", Core.Localization.TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2) { door.DoorId != 0 ? door.Name : Core.Properties.Resources.ResourceManager.GetString("Doors", Core.Localization.TranslationSource.Instance.CurrentCulture), _title };

            TimeSchedules = new CustomObservableCollection<TimeSchedule>();
            Calendars = new CustomObservableCollection<SimpleKeyValuePair>();
            DoorTemplates = new CustomObservableCollection<SimpleStringKeyValuePair>();
            LockTypeOptions = new SelectLockTypeDialogViewModel(screen).BuildLockTypesList();

            // The option editors wrap the door's own settings, so editing them edits the door.
            ButtonToggleEnabledVM = new BoolWithDefaultViewModel(door.ButtonToggleEnabled);
            ButtonLockdownEnabledVM = new BoolWithDefaultViewModel(door.ButtonLockdownEnabled);
            ButtonCancelsLockdownEnabledVM = new BoolWithDefaultViewModel(door.ButtonCancelsLockdownEnabled);
            LockdownRequiresHandleVM = new BoolWithDefaultViewModel(door.LockdownRequiresHandle);
            LockdownGestureTimerVM = new IntegerWithDefaultViewModel(door.LockdownGestureTimer);
            DeadboltEnablesLockdownVM = new BoolWithDefaultViewModel(door.DeadboltEnablesLockdown);
            DeadboltCancelsLockdownVM = new BoolWithDefaultViewModel(door.DeadboltCancelsLockdown);
            RelayOptionVM = new RelayOptionWithDefaultViewModel(door.RelayOption);
            DoorPositionSwitchOptionVM = new DoorPostionSwitchOptionWithDefaultViewModel(door.DoorPositionSwitchOption);
            RequestToExitOptionVM = new RequestToExitOptionWithDefaultViewModel(door.RequestToExitOption);
            MotorEnabledVM = new BoolWithDefaultViewModel(door.MotorEnabled);
            EncryptReaderCommunicationsVM = new BoolWithDefaultViewModel(door.EncryptReaderCommunications);
            UnlockTimeVM = new IntegerWithDefaultViewModel(door.UnlockTime);
            UnlockTimeExtentedVM = new IntegerWithDefaultViewModel(door.UnlockTimeExtended);
            DoorHeldOpenDetectTimeVM = new IntegerWithDefaultViewModel(door.DoorHeldOpenDetectTime);
            DoorHeldOpenDetectTimeExtendedVM = new IntegerWithDefaultViewModel(door.DoorHeldOpenDetectTimeExtended);
            FirstPersonInVM = new BoolWithDefaultViewModel(door.FirstPersonIn);
            // Only office and storeroom modes are offered as choices for the lock mode editor.
            LockModeVM = new LockModeWithDefaultViewModel(door.LockMode, new List<LockMode> { LockMode.OfficeMode, LockMode.StoreroomMode });
            // Receives one snapshot of TimeZones taken here.
            TimeZoneVM = new StringComboWithDefaultViewModel(door.TimeZone, TimeZones);
            DoorHeldOpenAlarmVM = new DoorAlarmOptionsWithDefaultViewModel(door.DoorHeldOpenAlarmSetting);
            DoorForcedOpenAlarmVM = new DoorAlarmOptionsWithDefaultViewModel(door.DoorForcedOpenAlarmSetting);

            // The source list is owned by this view model and disposed with it; Bind marshals
            // changes onto the main thread so the bound Locations collection is only touched
            // there.
            var locations = new SourceList<Location>().DisposeWith(Disposables);
            locations.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out _locations).Subscribe().DisposeWith(Disposables);
            // Drops the pseudo-organization whose guid is the "all organizations" filter before
            // binding, so it is never offered as a choice for the door.
            _organizationProvider.AssignedOrganizations.Connect()
                .Filter(x => x.OrganizationGuid != SytaroConstants.AllOrganizationFilterGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _availableOrganizations)
                .Subscribe()
                .DisposeWith(Disposables);
            // WhenAnyValue follows the path through the provider, so later changes reach
            // EnableOrganizations only if the provider raises property change notifications.
            _enableOrganizations = this.WhenAnyValue(x => x._clientStateProvider.EnableOrganizations).ToProperty(this, x => x.EnableOrganizations);
            _hasParentOrg = this.WhenAnyValue(x => x.Door.OrganizationGuid).Select(IsMasterOrganization).ToProperty(this, x => x.HasParentOrg);

            // Validation and the flags that show or hide parts of the door's settings.
            _validName = this.WhenAnyValue(x => x.Door.Name, name => !string.IsNullOrWhiteSpace(name)).ToProperty(this, x => x.HasValidName);
            // A location id must be positive, while a calendar id of 0 passes HasValidCalendar but
            // not HasHolidayCalendar; for example CalendarId 0 is valid with no holiday calendar,
            // and -1 fails both.
            _validLocation = this.WhenAnyValue(x => x.Door.LocationId, id => id > 0).ToProperty(this, x => x.HasValidLocation);
            _validCalendar = this.WhenAnyValue(x => x.Door.CalendarId, id => id >= 0).ToProperty(this, x => x.HasValidCalendar);
            _hasHolidayCalendar = this.WhenAnyValue(x => x.Door.CalendarId, id => id > 0).ToProperty(this, x => x.HasHolidayCalendar);
            _unlockSchedule = this.WhenAnyValue(x => x.Door.UnlockTimeScheduleId, id => id > 0).ToProperty(this, x => x.HasUnlockSchedule);
            _allowToggleSchedule = this.WhenAnyValue(x => x.Door.ToggleEnableTimeScheduleId, id => id > 0).ToProperty(this, x => x.HasAllowToggleSchedule);
            // Always false; no door property feeds it.
            _cardOnlySchedule = Observable.Return(false).ToProperty(this, x => x.HasCardOnlySchedule);
            // Follows the unlock schedule: first-person-in settings show only when
            // UnlockTimeScheduleId is positive.
            _firstPersonIn = this.WhenAnyValue(x => x.Door.UnlockTimeScheduleId, id => id > 0).ToProperty(this, x => x.HasFirstPersonIn);
            // Each select on these observables makes its own subscription, and each emits the
            // current value at once, so every flag has a value right after construction.
            var lockType = this.WhenAnyValue(x => x.Door.LockType);
            var variant = this.WhenAnyValue(x => x.Door.HardwareVariant);
            _isSwitchTech = lockType.Select(t => t == Sytaro.Core.Enums.LockType.SwitchTechCore).ToProperty(this, x => x.IsSwitchTech);
            _hasControllerProperties = lockType.Select(t => t == Sytaro.Core.Enums.LockType.Controller).ToProperty(this, x => x.HasControllerProperties);
            // Mortise properties cover both Mortise and MortiseDPS, but the variant section below
            // only lists Mortise and Mini_IQ, so a MortiseDPS door gets mortise properties without
            // a variant choice.
            _hasMortiseProperties = lockType.Select(t => t == Sytaro.Core.Enums.LockType.Mortise || t == Sytaro.Core.Enums.LockType.MortiseDPS).ToProperty(this, x => x.HasMortiseProperties);
            _hasHardwareVariantProperties = lockType.Select(t => t == Sytaro.Core.Enums.LockType.Mortise || t == Sytaro.Core.Enums.LockType.Mini_IQ).ToProperty(this, x => x.HasHardwareVariantProperties);
            // True only for a Mortise or MortiseDPS lock whose variant is Deadbolt; the next line
            // is the same test for Button.
            _hasMortiseDeadboltProperties = this.WhenAnyValue(x => x.HasMortiseProperties, x => x.Door.HardwareVariant, (m, v) => m && v == HardwareVariant.Deadbolt).ToProperty(this, x => x.HasMortiseDeadboltProperties);
            _hasMortiseButtonProperties = this.WhenAnyValue(x => x.HasMortiseProperties, x => x.Door.HardwareVariant, (m, v) => m && v == HardwareVariant.Button).ToProperty(this, x => x.HasMortiseButtonProperties);
            // For example, a Cylindrical lock shows interior button settings with any variant, a
            // Mortise lock only with the Button variant, and Controller or Unassigned never.
            _hasInteriorButtonProperties = this.WhenAnyValue(x => x.Door.LockType, x => x.Door.HardwareVariant, (t, v) => t != Sytaro.Core.Enums.LockType.Controller && t != Sytaro.Core.Enums.LockType.Unassigned && (v == HardwareVariant.Button || t == Sytaro.Core.Enums.LockType.Cylindrical)).ToProperty(this, x => x.HasInteriorButtonProperties);
            _hasButtonLockdownProperties = this.WhenAnyValue(x => x.HasInteriorButtonProperties).ToProperty(this, x => x.HasButtonLockdownProperties);
            // The selector ignores the emitted values and rereads Door.ButtonLockdownEnabled;
            // LocalValue and IsDefault are both watched so toggling either one recomputes the
            // flag.
            _isButtonLockdownEnabled = this.WhenAnyValue(x => x.Door.ButtonLockdownEnabled.LocalValue, x => x.Door.ButtonLockdownEnabled.IsDefault, x => x.HasButtonLockdownProperties, (_, __, has) => ButtonLockdown(Door.ButtonLockdownEnabled, has)).ToProperty(this, x => x.IsButtonLockdownEnabled);
            _hasButtonCancelsLockdownProperties = this.WhenAnyValue(x => x.Door.ButtonCancelsLockdownEnabled.LocalValue, x => x.Door.ButtonCancelsLockdownEnabled.IsDefault, x => x.HasButtonLockdownProperties, (_, __, has) => ButtonCancelsLockdown(Door.ButtonCancelsLockdownEnabled, has)).ToProperty(this, x => x.HasButtonCancelsLockdownProperties);
            // Passes a new WithDefault built from the door's current LocalValue, IsDefault and
            // DefaultValue rather than the door's own object.
            _isMortiseDeadboltLockdownEnabled = this.WhenAnyValue(x => x.Door.DeadboltEnablesLockdown.LocalValue, x => x.Door.DeadboltEnablesLockdown.IsDefault, x => x.HasMortiseDeadboltProperties,
                (_, __, has) => DeadboltLockdown(new WithDefault<bool?, bool, bool> { LocalValue = Door.DeadboltEnablesLockdown.LocalValue, IsDefault = Door.DeadboltEnablesLockdown.IsDefault, DefaultValue = Door.DeadboltEnablesLockdown.DefaultValue }, has)).ToProperty(this, x => x.IsMortiseDeadboltLockdownEnabled);
            // Lockdown shows when either the button path or the mortise deadbolt path enables it.
            _hasLockdown = this.WhenAnyValue(x => x.IsButtonLockdownEnabled, x => x.IsMortiseDeadboltLockdownEnabled, (b, d) => b || d).ToProperty(this, x => x.HasLockdown);
            // Door position, request-to-exit and relay outputs all mirror HasControllerProperties,
            // so they appear and disappear together.
            _hasDoorPositionProperties = this.WhenAnyValue(x => x.HasControllerProperties).ToProperty(this, x => x.HasDoorPositionProperties);
            _hasREXProperties = this.WhenAnyValue(x => x.HasControllerProperties).ToProperty(this, x => x.HasREXProperties);
            _hasRelayOutProperties = this.WhenAnyValue(x => x.HasControllerProperties).ToProperty(this, x => x.HasRelayOutProperties);
            _showDPSConfig = lockType.Select(t => t == Sytaro.Core.Enums.LockType.Mortise || t == Sytaro.Core.Enums.LockType.Cylindrical || t == Sytaro.Core.Enums.LockType.Mini_IQ).ToProperty(this, x => x.ShowDPSConfig);
            // Held-open settings show when the lock has DPS enabled or the door is a controller,
            // regardless of lock type otherwise.
            _doorHeldOpen = this.WhenAnyValue(x => x.Door.EnableDPS, x => x.HasControllerProperties, (dps, controller) => dps || controller).ToProperty(this, x => x.HasDoorHeldOpen);
            // Each of the seven merged sources emits its current value on subscription, so each
            // warning below is computed right away and then again after any of these settings
            // changes, always from the door's current values.
            var settingsChanged = Observable.Merge(
                    this.WhenAnyValue(x => x.Door.LockType).Select(_ => Unit.Default),
                    this.WhenAnyValue(x => x.Door.HardwareVariant).Select(_ => Unit.Default),
                    this.WhenAnyValue(x => x.Door.EnableDPS).Select(_ => Unit.Default),
                    this.WhenAnyValue(x => x.Door.RequestToExitOption.LocalValue, x => x.Door.RequestToExitOption.IsDefault).Select(_ => Unit.Default),
                    this.WhenAnyValue(x => x.Door.DoorPositionSwitchOption.LocalValue, x => x.Door.DoorPositionSwitchOption.IsDefault).Select(_ => Unit.Default),
                    this.WhenAnyValue(x => x.Door.DoorForcedOpenAlarmSetting.LocalValue, x => x.Door.DoorForcedOpenAlarmSetting.IsDefault).Select(_ => Unit.Default),
                    this.WhenAnyValue(x => x.Door.DoorHeldOpenAlarmSetting.LocalValue, x => x.Door.DoorHeldOpenAlarmSetting.IsDefault).Select(_ => Unit.Default));
            // Each option's effective value is DefaultValue when IsDefault is set, otherwise
            // LocalValue, with a null LocalValue falling back to the enum's zero value.
            _showForcedOpenConfigWarning = settingsChanged
                .Select(_ => CheckRexSetting(Door.LockType, Door.HardwareVariant, Door.RequestToExitOption.IsDefault ? Door.RequestToExitOption.DefaultValue : Door.RequestToExitOption.LocalValue.GetValueOrDefault(),
                    Door.DoorPositionSwitchOption.IsDefault ? Door.DoorPositionSwitchOption.DefaultValue : Door.DoorPositionSwitchOption.LocalValue.GetValueOrDefault(), Door.EnableDPS,
                    Door.DoorForcedOpenAlarmSetting.IsDefault ? Door.DoorForcedOpenAlarmSetting.DefaultValue : Door.DoorForcedOpenAlarmSetting.LocalValue.GetValueOrDefault()))
                .ToProperty(this, x => x.ShowForcedOpenConfigWarning);
            _showDPSConfigWarning = settingsChanged
                .Select(_ => CheckDoorHeldSetting(Door.LockType, Door.DoorPositionSwitchOption.IsDefault ? Door.DoorPositionSwitchOption.DefaultValue : Door.DoorPositionSwitchOption.LocalValue.GetValueOrDefault(), Door.EnableDPS,
                    Door.DoorHeldOpenAlarmSetting.IsDefault ? Door.DoorHeldOpenAlarmSetting.DefaultValue : Door.DoorHeldOpenAlarmSetting.LocalValue.GetValueOrDefault()))
                .ToProperty(this, x => x.ShowDPSConfigWarning);
            // Evaluated a single time through Observable.Return, so a licence or feature change
            // after construction does not update HasAdvancedDoorFeatures.
            _hasAdvancedDoorFeatures = Observable.Return(Unit.Default).Select(CanUseAdvancedDoorFeatures).ToProperty(this, x => x.HasAdvancedDoorFeatures);
            // Templates show only for a saved door (non-zero DoorId) when advanced door features
            // are available.
            _showDoorTemplate = this.WhenAnyValue(x => x.HasAdvancedDoorFeatures, x => x.Door.DoorId, (a, id) => a && id != 0).ToProperty(this, x => x.ShowDoorTemplate);
            // Every lock type except Controller and Unassigned has battery properties.
            _hasBatteryPropertiesObservable = lockType.Select(t => t != Sytaro.Core.Enums.LockType.Controller && t != Sytaro.Core.Enums.LockType.Unassigned).ToProperty(this, x => x.HasBatteryProperties);
            // HasUpdatesChange runs as a side effect on every UpdateRequired value, including the
            // first, before the value reaches EnableHasUpdates.
            _hasUpdatesObservable = this.WhenAnyValue(x => x.Door.UpdateRequired).Do(HasUpdatesChange).ToProperty(this, x => x.EnableHasUpdates);
            // ToLocalTime treats a DateTime of unspecified kind as UTC, so stored times are shown
            // converted to the machine's time zone.
            _lastModifiedStatus = this.WhenAnyValue(x => x.Door.ModifiedDateTime, d => d == default(DateTime) ? string.Empty : d.ToLocalTime().ToString()).ToProperty(this, x => x.LastModifiedStatus);
            // LockTypeUpdate runs for the initial lock type as well as every later change.
            lockType.Subscribe(LockTypeUpdate).DisposeWith(Disposables);
            // Because && binds tighter than ||, None is always kept; otherwise Mini_IQ drops
            // Deadbolt and Button and Mortise drops OnboardPIR, so a Mortise lock offers every
            // variant except OnboardPIR.
            lockType.Select(t => Enum.GetValues(typeof(HardwareVariant)).Cast<HardwareVariant>()
                    .Where(v => v == HardwareVariant.None || !(t == Sytaro.Core.Enums.LockType.Mini_IQ && (v == HardwareVariant.Deadbolt || v == HardwareVariant.Button)) && !(t == Sytaro.Core.Enums.LockType.Mortise && v == HardwareVariant.OnboardPIR)).ToArray())
                .Subscribe(HardwareVariantOptionUpdate).DisposeWith(Disposables);

            // Lists the door's settings pick from.
            LoadTimeSchedules = ReactiveCommand.CreateFromTask(() => _timeScheduleProvider.GetAvailableTimeSchedulesAsync());
            // LoadDataForDoor receives the schedules on the main thread.
            LoadTimeSchedules.ObserveOn(RxApp.MainThreadScheduler).Subscribe(LoadDataForDoor);
            LoadTimeSchedules.ThrownExceptions.Subscribe(OnLoadTimeSchedulesError);
            LoadCalendars = ReactiveCommand.CreateFromTask(() => _calendarProvider.GetCalendarsAsKeyValuePairAsync());
            // A null result leaves Calendars empty instead of throwing.
            LoadCalendars.ObserveOn(RxApp.MainThreadScheduler).Subscribe(calendars => { Calendars.Clear(); foreach (var c in calendars ?? Enumerable.Empty<SimpleKeyValuePair>()) Calendars.Add(c); });
            LoadCalendars.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading calendars", ex));
            LoadDoorTemplates = ReactiveCommand.CreateFromTask(async () =>
            {
                // Caches the full template objects for FindDoorTemplateById; a null result from
                // the provider becomes an empty list.
                _availableDoorTemplates = (await _doorTemplateProvider.GetAvailableDoorTemplatesAsync())?.ToList() ?? new List<DoorTemplate>();
                return _availableDoorTemplates.Select(t => new SimpleStringKeyValuePair(t.TemplateId, t.DisplayName)).ToList();
            });
            // Replaces the collection rather than editing it, so a view bound to the old instance
            // keeps stale items.
            LoadDoorTemplates.ObserveOn(RxApp.MainThreadScheduler).Subscribe(templates => DoorTemplates = new CustomObservableCollection<SimpleStringKeyValuePair>(templates));
            LoadDoorTemplates.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading door templates", ex));
            LoadLocations = ReactiveCommand.CreateFromTask(() => _locationProvider.GetLocationsAsync());
            // Edits the source list on whatever thread the command completes on; the pipeline
            // bound above moves the change onto the main thread before Locations sees it.
            LoadLocations.Subscribe(items => locations.Edit(l => { l.Clear(); l.AddRange(items ?? Enumerable.Empty<Location>()); }));
            LoadLocations.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading locations", ex));
            // Starts loading locations for every door, new or saved.
            LoadLocations.Execute().Subscribe();

            NavigateToCalendarCommand = ReactiveCommand.CreateFromTask(OnAddNewCalendar);
            NavigateToCalendarCommand.ThrownExceptions.Subscribe(OnNavigateToCalendarError);
            NavigateToUnlockTimeScheduleCommand = ReactiveCommand.CreateFromTask(NavigateToUnlockTimeScheduleAsync);
            NavigateToUnlockTimeScheduleCommand.ThrownExceptions.Subscribe(OnNavigateToUnlockTimeScheduleError);
            NavigateToToggleTimeScheduleCommand = ReactiveCommand.CreateFromTask(NavigateToToggleTimeScheduleAsync);
            NavigateToToggleTimeScheduleCommand.ThrownExceptions.Subscribe(OnNavigateToToggleTimeScheduleError);

            NewLocationCommand = ReactiveCommand.CreateFromTask(OnAddNewLocation);
            // A returned id of 0 skips both steps; any other id is set on the door through
            // SetDoorLocation before the locations are reloaded, so the new location is in the
            // list.
            NewLocationCommand.Where(id => id != 0).Do(SetDoorLocation).Select(_ => Unit.Default).InvokeCommand(LoadLocations);
            NewLocationCommand.ThrownExceptions.Subscribe(OnCreateLocationError);
            EditLocationCommand = ReactiveCommand.CreateFromTask(OnEditLocation);
            // Locations reload after every edit, whatever id the edit returns.
            EditLocationCommand.Select(_ => Unit.Default).InvokeCommand(LoadLocations);
            EditLocationCommand.ThrownExceptions.Subscribe(OnEditLocationError);

            // The door's state on the lock, read only for a saved door.
            GetDoorExtendedProperties = ReactiveCommand.CreateFromTask(LoadDoorExtendedPropertiesAsync);
            GetDoorExtendedProperties.ThrownExceptions.Subscribe(OnGetDoorExtendedPropertiesError);
            // DoorExtendedProperties takes each new result of the command, and stays null until
            // the first run finishes.
            _doorExtendedProperties = GetDoorExtendedProperties.ToProperty(this, x => x.DoorExtendedProperties);
            // Empty until extended properties arrive or when BatteryStatusLastUpdated is null.
            _batteryStatus = this.WhenAnyValue(x => x.DoorExtendedProperties).Select(p => p?.BatteryStatusLastUpdated?.ToLocalTime().ToString() ?? string.Empty).ToProperty(this, x => x.BatteryStatus);
            GetControllerCommand = ReactiveCommand.CreateFromTask(LoadAssignedControllerAsync);
            GetControllerCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error getting the door's controller", ex));
            _assignedController = GetControllerCommand.ToProperty(this, x => x.AssignedController);
            // Navigation to the controller is enabled only while AssignedController is non-null.
            NavigateToControllerCommand = ReactiveCommand.CreateFromObservable(NavigateToAssignedController, this.WhenAnyValue(x => x.AssignedController).Select(c => c != null));
            GetDoorBundleVersionInfo = ReactiveCommand.CreateFromTask(LoadDoorBundleVersionInfoAsync);
            GetDoorBundleVersionInfo.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error getting the door's bundle version", ex));
            _doorBundleVersionInfo = GetDoorBundleVersionInfo.ToProperty(this, x => x.DoorBundleVersionInfo);
            // The status text is the version info's ToString, or null while no info has loaded.
            _bundleStatusText = this.WhenAnyValue(x => x.DoorBundleVersionInfo).Select(v => v?.ToString()).ToProperty(this, x => x.BundleStatusText);

            // CombineLatest waits for both sides to emit, and both emit at once through
            // WhenAnyValue; CanAssignDoor then decides from door type, controller id, bridge
            // availability, extended properties and permissions.
            _canAssignController = this.WhenAnyValue(x => x.Door.DoorType, x => x.Door.ControllerId, x => x.IsBridgeAvailable, x => x.DoorExtendedProperties, (a, b, c, d) => (a, b, c, d))
                .CombineLatest(this.WhenAnyValue(x => x.HasManagementPermissions), CanAssignDoor)
                .ToProperty(this, x => x.CanAssignController);
            // Assigning from the door follows CanAssignController; reassigning below needs
            // management permissions only.
            AssignControllerFromDoorCommand = ReactiveCommand.CreateFromTask(DoAssignControllerFromDoor, this.WhenAnyValue(x => x.CanAssignController));
            AssignControllerFromDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error assigning the door's controller", ex));
            ReassignControllerCommand = ReactiveCommand.CreateFromTask(OnAssignDoorController, this.WhenAnyValue(x => x.HasManagementPermissions));
            ReassignControllerCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error reassigning the door's controller", ex));

            // Every remote lock command requires both an available bridge and management
            // permissions.
            var canSendToLock = this.WhenAnyValue(x => x.IsBridgeAvailable, x => x.HasManagementPermissions, (b, p) => b && p);
            RemoteUpdateDoor = ReactiveCommand.CreateFromTask(OnRemoteDoorUpdate, canSendToLock);
            // RefreshDoorBundleVersionInfo receives the bool result of each remote update.
            RemoteUpdateDoor.Subscribe(RefreshDoorBundleVersionInfo);
            RemoteUpdateDoor.ThrownExceptions.Subscribe(OnRemoteDoorUpdateError);
            RemotePullLogs = ReactiveCommand.CreateFromTask(OnPullLogs, canSendToLock);
            RemotePullLogs.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error pulling the door's logs", ex));
            // Each execution sends a fresh Guid with the message.
            RemoteUpdateFirmware = ReactiveCommand.CreateFromTask(() => _doorProvider.SendRemoteUpdateFirmwareMessageAsync(Door.DoorId, Guid.NewGuid(), 0), canSendToLock);
            RemoteUpdateFirmware.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error updating the door's firmware", ex));

            GetDoorStateNotificationsCommand = ReactiveCommand.CreateFromTask(LoadDoorStateNotificationsAsync);
            GetDoorStateNotificationsCommand.ThrownExceptions.Subscribe(OnGetDoorStateNotificationError);
            GetDoorReaderStateNotificationsCommand = ReactiveCommand.CreateFromTask(LoadDoorReaderStateNotificationsAsync);
            GetDoorReaderStateNotificationsCommand.ThrownExceptions.Subscribe(OnGetDoorReaderStateNotificationError);

            // Enabled only while a template is selected and the user has management permissions.
            ApplyDoorTemplate = ReactiveCommand.CreateFromTask(OnApplyTemplate, this.WhenAnyValue(x => x.SelectedDoorTemplate, x => x.HasManagementPermissions, (t, p) => t != null && p));
            // Each Door returned from applying a template is merged into the edited door.
            ApplyDoorTemplate.Subscribe(MergeDoor);
            ApplyDoorTemplate.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error applying the door template", ex));

            // A door needs a name and a location to be saved.
            var canSave = this.WhenAnyValue(x => x.HasValidName, x => x.HasValidLocation, x => x.HasManagementPermissions, (n, l, p) => n && l && p);
            SaveCommand = ReactiveCommand.CreateFromTask(SaveDoor, canSave);
            // RefreshDoorsAfterSave receives true only when the save result and its SavedObject
            // are both non-null.
            SaveCommand.Select(result => result?.SavedObject != null).Subscribe(RefreshDoorsAfterSave);
            SaveCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving door", ex));

            // The tab's header offers a single Save button bound to SaveCommand, so it follows the
            // same canExecute.
            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper { Content = Core.Properties.Resources.ResourceManager.GetString("Save", Core.Localization.TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
            };

            // Only a door that already exists can be queried; the controller is fetched only when
            // ControllerId is positive.
            if (door.DoorId != 0)
            {
                GetDoorExtendedProperties.Execute().Subscribe();
                GetDoorBundleVersionInfo.Execute().Subscribe();
                if (door.ControllerId > 0)
                    GetControllerCommand.Execute().Subscribe();
            }

            // Runs last, after every command and property it may rely on exists.
            OnActivated(Disposables, _doorProvider, door);
        }

        /// <summary>
        /// Field initializers run before the constructor body, so FindDoorTemplateById can search
        /// this list before any templates have loaded.
        /// </summary>
        private List<DoorTemplate> _availableDoorTemplates = new List<DoorTemplate>();

        /// <summary>
        /// ReactiveUI routing uses this segment to identify the view model.
        /// </summary>
        public string UrlPathSegment => "editdoorgeneral";

        /// <summary>
        /// Releases everything registered with DisposeWith, including the locations source list and
        /// its binding.
        /// </summary>
        public void Dispose()
        {
            Disposables.Dispose();
        }

        /// <summary>
        /// Whether the forced-open warning shows: a forced-open alarm needs the door position
        /// switch, and on a controller also the request-to-exit input, or every egress counts as
        /// forced.
        /// </summary>
        private static bool RexSettingCheck(Sytaro.Core.Enums.LockType type, HardwareVariant variant, REX_Options rex, DPS_Options dps, bool enableDPS, DoorAlarmOptions alarm)
        {
            // A disabled forced-open alarm never warns, whatever the other settings.
            if (alarm == DoorAlarmOptions.Disabled)
                return false;
            // For example, a controller with DPS enabled but REX disabled warns; with both enabled
            // it does not.
            if (type == Sytaro.Core.Enums.LockType.Controller)
                return dps == DPS_Options.Disabled || rex == REX_Options.Disabled;
            // Other lock types warn exactly when EnableDPS is false.
            return !enableDPS;
        }

        /// <summary>
        /// Whether the held-open warning shows: a held-open alarm without a door position switch.
        /// </summary>
        private static bool DoorHeldSettingCheck(Sytaro.Core.Enums.LockType type, DPS_Options dps, bool enableDPS, DoorAlarmOptions alarm)
        {
            // As with the forced-open check, a disabled alarm never warns.
            if (alarm == DoorAlarmOptions.Disabled)
                return false;
            // A controller warns when its DPS option is Disabled; any other lock type warns when
            // EnableDPS is false.
            return type == Sytaro.Core.Enums.LockType.Controller ? dps == DPS_Options.Disabled : !enableDPS;
        }

        /// <summary>
        /// Both a valid licence and the advanced door features switch are required.
        /// </summary>
        private bool HasAdvancedDoorFeaturesLicense() => _clientStateProvider.HasValidLicense && _clientStateProvider.EnableAdvancedDoorFeatures;

        /// <summary>
        /// A Bluetooth address is valid for assignment when it is set and not all zeros.
        /// </summary>
        private static bool HasValidBluetoothAddressForAssignment(DoorExtendedProperties extendedProperties)
        {
            // For example "00:00:00:00:00:00" has no letter or digit other than '0' and fails,
            // while an address containing any other letter or digit passes.
            var address = extendedProperties?.BluetoothAddress;
            return !string.IsNullOrWhiteSpace(address) && address.Any(c => char.IsLetterOrDigit(c) && c != '0');
        }

        /// <summary>
        /// Forwards the schedule id to DoSelectTimeSchedule.
        /// </summary>
        private Task NavigateToTimeScheduleAsync(int? timeScheduleId) => DoSelectTimeSchedule(timeScheduleId);

        /// <summary>
        /// Returns null when the id is unknown or templates have not loaded yet, and the first
        /// match when ids repeat.
        /// </summary>
        private DoorTemplate FindDoorTemplateById(string templateId) =>
            _availableDoorTemplates.FirstOrDefault(t => t.TemplateId == templateId);

        /// <summary>
        /// Selects whatever template matches the door's current AppliedDoorTemplateId.
        /// </summary>
        private void UpdateSelectedDoorTemplateFromAppliedId() => SelectAppliedDoorTemplate(Door.AppliedDoorTemplateId);

        /// <summary>
        /// A null or empty applied id always counts as unchanged; for example the original "A" and
        /// current "B" is a change, while original "A" and current empty is not.
        /// </summary>
        private bool HasAppliedDoorTemplateIdChanged() =>
            !string.IsNullOrEmpty(Door.AppliedDoorTemplateId) && Door.AppliedDoorTemplateId != _originalAppliedDoorTemplateId;

        /// <summary>
        /// Takes the settings a template wrote to the stored door onto the door being edited.
        /// </summary>
        private void MergeDoor(Door savedDoor)
        {
            // A null result from applying a template leaves the edited door untouched.
            if (savedDoor != null)
                UpdateChangedDoorProperties(savedDoor);
        }

        /// <summary>
        /// Adds a newly saved door to the auto-enrol door groups it is not yet in.
        /// </summary>
        private async Task AutoEnrollDoorToDoorGroupsAsync(Door door)
        {
            // Reads the groups the door is already in so only missing auto-enrol groups are added.
            var assigned = await _doorGroupProvider.GetDoorsDoorGroupIdsAsync(door.DoorId, false);
            // Adds run one after another; an exception from any add stops the remaining ones.
            foreach (var doorGroup in (await _doorGroupProvider.GetDoorGroupsAsync()).Where(g => g.AutoEnroll && !assigned.Contains(g.DoorGroupId)))
                await _doorGroupProvider.AddDoorGroupToDoorAsync(doorGroup.DoorGroupId, door.DoorId);
        }
    }
}
