/*
 * Holds the state behind an editor for one notification: the notification trigger and its delivery
 * schedule, flags for which trigger event types and conditions are chosen, the lists offered for
 * picking triggers, actions, credentials, door groups and time schedules, and the current picks
 * among them. Recipients, device actions, aux input triggers, assistance button triggers, door
 * groups and users reach views as read-only observable collections, and three DynamicData caches
 * keyed by int hold device actions and both trigger kinds. Every settable notifying property goes
 * through ReactiveUI's RaiseAndSetIfChanged, so bound views hear only of real changes. The
 * commands and confirmation interactions are declared here as properties that only this class, or
 * for the protected ones a subclass, can assign.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;


namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditNotificationGeneralViewModel : TabReactiveObject, IEditNotificationGeneralViewModel
    {
 
#region Fields

        /// <summary>
        /// These services have no initializer and are not readonly, so each is null until something
        /// assigns it, and any code using one must run after that assignment.
        /// </summary>
        private INotificationProvider _notificationProvider;
        private ICustomDialogManager _dialogManager;
        private IMobileCredentialProvider _mobileCredentialProvider;
        private ITimeScheduleProvider _timeScheduleProvider;
        private IUserProvider _userProvider;
        private IDoorGroupProvider _doorGroupProvider;
        private IOrganizationProvider _organizationProvider;
        private IClientStateProvider _clientStateProvider;

#endregion

#region Properties

        #region public Properties

        /// <summary>
        /// Readonly, so assigned only while the object is constructed. The view model calls Handle
        /// with a message and waits for the bool answer from whatever handler the view registered;
        /// in ReactiveUI, Handle with no registered handler throws UnhandledInteractionException,
        /// so a handler must be in place before a save or remove asks for confirmation.
        /// </summary>
        private readonly Interaction<string, bool> _saveConfirmation;

        public Interaction<string, bool> SaveConfirmation { get { return _saveConfirmation; } }

        private readonly Interaction<string, bool> _confirmRemove;

        public Interaction<string, bool> ConfirmRemove { get { return _confirmRemove; } }

        /// <summary>
        /// The readonly fields fix each exposed collection instance for the whole life of the view
        /// model, so a view can bind once and keep the same reference. Callers can only read them;
        /// changes have to come from whatever feeds them inside this class.
        /// </summary>
        private readonly ReadOnlyObservableCollection<Recipient> _recipients;

        public ReadOnlyObservableCollection<Recipient> Recipients { get { return _recipients; } }

        private readonly ReadOnlyObservableCollection<DeviceAction> _deviceActions;


        public ReadOnlyObservableCollection<DeviceAction> DeviceActions { get { return _deviceActions; } }

        private readonly ReadOnlyObservableCollection<ControllerAuxInputTrigger> _controllerAuxInputTriggers;

        public ReadOnlyObservableCollection<ControllerAuxInputTrigger> ControllerAuxInputTriggers { get { return _controllerAuxInputTriggers; } }

        private readonly ReadOnlyObservableCollection<NotificationAssistanceButtonTrigger> _notificationAssistanceButtonTriggers;

        public ReadOnlyObservableCollection<NotificationAssistanceButtonTrigger> NotificationAssistanceButtonTriggers { get { return _notificationAssistanceButtonTriggers; } }

        private readonly ReadOnlyObservableCollection<NotificationDoorGroup> _notificationDoorGroups;

        public ReadOnlyObservableCollection<NotificationDoorGroup> NotificationDoorGroups { get { return _notificationDoorGroups; } }

        private readonly ReadOnlyObservableCollection<SimpleKeyValuePair> _users;

        public ReadOnlyObservableCollection<SimpleKeyValuePair> Users { get { return _users; } }

        /// <summary>
        /// Has no setter: IsEmailNotification always reports the helper's latest value, so it
        /// changes only when the observable behind the helper emits, never by assignment.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _isEmailNotification;

        public bool IsEmailNotification
        {
            get { return _isEmailNotification.Value; }
        }

        /// <summary>
        /// Replacing the whole trigger raises a change for Notification, but editing fields on the
        /// current instance goes past this setter and raises nothing here.
        /// </summary>
        private NotificationTrigger _notification;

        public NotificationTrigger Notification
        {
            get
            {
                return _notification;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _notification, value);
            }
        }

        private DeliverySchedule _deliverySchedule;

        public DeliverySchedule DeliverySchedule
        {
            get
            {
                return _deliverySchedule;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _deliverySchedule, value);
            }
        }

        /// <summary>
        /// The four trigger event type flags are stored independently; none of their setters clears
        /// or sets another, so any mix of them can be true at once.
        /// </summary>
        private bool _triggerEventTypeDoorSelected;

        public bool TriggerEventTypeDoorSelected
        {
            get
            {
                return _triggerEventTypeDoorSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _triggerEventTypeDoorSelected, value);
            }
        }

        private bool _triggerEventTypeControllerSelected;

        public bool TriggerEventTypeControllerSelected
        {
            get
            {
                return _triggerEventTypeControllerSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _triggerEventTypeControllerSelected, value);
            }
        }

        private bool _triggerEventTypeAssistanceButtonSelected;

        public bool TriggerEventTypeAssistanceButtonSelected
        {
            get
            {
                return _triggerEventTypeAssistanceButtonSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _triggerEventTypeAssistanceButtonSelected, value);
            }
        }

        private bool _triggerEventTypeUserSelected;

        public bool TriggerEventTypeUserSelected
        {
            get
            {
                return _triggerEventTypeUserSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _triggerEventTypeUserSelected, value);
            }
        }

        /// <summary>
        /// Assigning a new collection raises PropertyChanged for TriggerSources; adding to or
        /// removing from the current instance does not go through this setter. The same holds for
        /// the other collection properties below.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _triggerSources;

        public CustomObservableCollection<SimpleKeyValuePair> TriggerSources
        {
            get
            {
                return _triggerSources;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _triggerSources, value);
            }
        }

        private CustomObservableCollection<SimpleKeyValuePair> _actionTypeSources;

        public CustomObservableCollection<SimpleKeyValuePair> ActionTypeSources
        {
            get
            {
                return _actionTypeSources;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _actionTypeSources, value);
            }
        }

        /// <summary>
        /// RaiseAndSetIfChanged compares with the type's default equality, so assigning a pair
        /// equal to the current one neither stores the new instance nor raises a notification; for
        /// example, if SimpleKeyValuePair compares by value, picking another object with the same
        /// key and value leaves the old object in place.
        /// </summary>
        private SimpleKeyValuePair _selectedActionType;

        public SimpleKeyValuePair SelectedActionType
        {
            get
            {
                return _selectedActionType;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedActionType, value);
            }
        }

        private CustomObservableCollection<SimpleKeyValuePair> _actionSources;

        public CustomObservableCollection<SimpleKeyValuePair> ActionSources
        {
            get
            {
                return _actionSources;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _actionSources, value);
            }
        }

        private SimpleKeyValuePair _selectedAction;

        public SimpleKeyValuePair SelectedAction
        {
            get
            {
                return _selectedAction;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedAction, value);
            }
        }

        private CustomObservableCollection<SimpleKeyValuePair> _mobileCredentials;

        public CustomObservableCollection<SimpleKeyValuePair> MobileCredentials
        {
            get
            {
                return _mobileCredentials;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _mobileCredentials, value);
            }
        }

        private CustomObservableCollection<SimpleKeyValueWithOrganization> _doorGroups;

        public CustomObservableCollection<SimpleKeyValueWithOrganization> DoorGroups
        {
            get
            {
                return _doorGroups;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _doorGroups, value);
            }
        }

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

        private CustomObservableCollection<SimpleKeyValuePair> _expiringCredentialIntervals;

        public CustomObservableCollection<SimpleKeyValuePair> ExpiringCredentialIntervals
        {
            get
            {
                return _expiringCredentialIntervals;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _expiringCredentialIntervals, value);
            }
        }

        private CustomObservableCollection<IPrivilegeItemBase> _doorGroupsAndDoors;

        public CustomObservableCollection<IPrivilegeItemBase> DoorGroupsAndDoors
        {
            get
            {
                return _doorGroupsAndDoors;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _doorGroupsAndDoors, value);
            }
        }

        /// <summary>
        /// Both schedule ids are ints and start at 0 until assigned, so 0 is what a reader sees
        /// before any selection is made.
        /// </summary>
        private int _selectedDeliveryTimeScheduleId;

        public int SelectedDeliveryTimeScheduleId
        {
            get
            {
                return _selectedDeliveryTimeScheduleId;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedDeliveryTimeScheduleId, value);
            }
        }

        private int _selectedTriggerTimeScheduleId;

        public int SelectedTriggerTimeScheduleId
        {
            get
            {
                return _selectedTriggerTimeScheduleId;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedTriggerTimeScheduleId, value);
            }
        }

        /// <summary>
        /// The battery, expiring credential and event flags, like the trigger event type flags, are
        /// independent booleans that all start false.
        /// </summary>
        private bool _batteryTriggerSelected;

        public bool BatteryTriggerSelected
        {
            get
            {
                return _batteryTriggerSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _batteryTriggerSelected, value);
            }
        }

        private bool _expiringCredentialsSelected;

        public bool ExpiringCredentialsSelected
        {
            get
            {
                return _expiringCredentialsSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _expiringCredentialsSelected, value);
            }
        }

        private bool _eventSelected;

        public bool EventSelected
        {
            get
            {
                return _eventSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _eventSelected, value);
            }
        }

        /// <summary>
        /// Starts at 0, while IntervalSelected below starts as null; neither setter checks its
        /// value against ExpiringCredentialIntervals.
        /// </summary>
        private int _valueSelected;

        public int ValueSelected
        {
            get
            {
                return _valueSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _valueSelected, value);
            }
        }

        private string _intervalSelected;

        public string IntervalSelected
        {
            get
            {
                return _intervalSelected;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _intervalSelected, value);
            }
        }

        /// <summary>
        /// Unlike the other selections, this one cannot be cleared once set.
        /// </summary>
        private SimpleKeyValuePair _selectedTriggerSource;

        public SimpleKeyValuePair SelectedTriggerSource
        {
            get
            {
                return _selectedTriggerSource;
            }
            set
            {
                // A null assignment, such as a bound list control may push when its items are
                // replaced, is dropped, so the previous source stays selected and no change is
                // raised.
                if (value == null) return;
                this.RaiseAndSetIfChanged(ref _selectedTriggerSource, value);
            }
        }

        /// <summary>
        /// A DateTime field starts at DateTime.MinValue, so that value means nothing has been
        /// assigned yet.
        /// </summary>
        private DateTime _deliveryDateTime;

        public DateTime DeliveryDateTime
        {
            get
            {
                return _deliveryDateTime;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _deliveryDateTime, value);
            }
        }

        #endregion

        #region reactive commands

        /// <summary>
        /// Commands with private setters can be assigned only inside this class, so views and other
        /// classes can run them but not replace them. The typed parameter names the item a command
        /// acts on, for example EditRecipientCommand is executed with the Recipient to edit.
        /// </summary>
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; private set; }

        public ReactiveCommand<Unit, Recipient> NewUserRecipientCommand { get; private set; }

        public ReactiveCommand<Unit, Recipient> NewUserGroupRecipientCommand { get; private set; }

        public ReactiveCommand<Recipient, Unit> EditRecipientCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> LoadDeviceActions { get; private set; }

        public ReactiveCommand<Unit, DeviceAction> NewDeviceActionCommand { get; private set; }

        public ReactiveCommand<DeviceAction, Unit> EditDeviceActionCommand { get; private set; }

        public ReactiveCommand<DeviceAction, string> RemoveDeviceActionCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> LoadControllerAuxInputTriggers { get; private set; }

        /// <summary>
        /// These commands have protected setters, so a derived view model may assign its own
        /// command in their place.
        /// </summary>
        public ReactiveCommand<Unit, ControllerAuxInputTrigger> NewControllerAuxInputTriggerCommand { get; protected set; }

        public ReactiveCommand<ControllerAuxInputTrigger, Unit> RemoveControllerAuxInputTriggerCommand { get; protected set; }

        public ReactiveCommand<Unit, Unit> LoadNotificationAssistanceButtonTriggers { get; private set; }

        public ReactiveCommand<Unit, NotificationAssistanceButtonTrigger> NewNotificationAssistanceButtonTriggerCommand { get; protected set; }

        public ReactiveCommand<NotificationAssistanceButtonTrigger, Unit> RemoveNotificationAssistanceButtonTriggerCommand { get; protected set; }

        public ReactiveCommand<Unit, NotificationDoorGroup> NewNotificationDoorGroupCommand { get; private set; }

        public ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddUserCommand { get; protected set; }

        public ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddUserGroupCommand { get; protected set; }

        public ReactiveCommand<Unit, Unit> EditNotificationDoorGroupCommand { get; private set; }

        public ReactiveCommand<Unit, DeliverySchedule> NewDeliveryScheduleCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> EditDeliveryScheduleCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> LoadUsers { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValueWithOrganization>> LoadDoorGroups { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<TimeSchedule>> LoadTimeSchedules { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<IPrivilegeItemBase>> LoadDoorGroupsAndDoorsCommand { get; protected set; }

        public ReactiveCommand<PrivilegeItemBase, Unit> RemoveDoorDoorGroupCommand { get; protected set; }

        public ReactiveCommand<Recipient, string> RemoveRecipientCommand { get; private set; }

        public ReactiveCommand<Unit, string> RemoveNotificationDoorGroupCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> LoadRecipients { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadNotificationDoorGroups { get; private set; }

        public ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddDoorCommand { get; protected set; }

        public ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddDoorGroupCommand { get; protected set; }

        /// <summary>
        /// A plain notifying flag with a public setter; nothing in this class derives it from
        /// another value.
        /// </summary>
        private bool _isDeviceActionLicensed;

        public bool IsDeviceActionLicensed
        {
            get => _isDeviceActionLicensed;
            set => this.RaiseAndSetIfChanged(ref _isDeviceActionLicensed, value);
        }

        #endregion

        /// <summary>
        /// Implemented explicitly, so Activator is visible only through IActivatableViewModel, the
        /// interface ReactiveUI's WhenActivated uses to run and later dispose activation work.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        /// <summary>
        /// A SourceCache keeps one item per int key: adding an item whose key is already present
        /// replaces the stored item instead of adding a second one. These cache fields are not
        /// readonly, unlike the read-only collections above.
        /// </summary>
        private SourceCache<DeviceAction, int> _deviceActionCache;

        private SourceCache<ControllerAuxInputTrigger, int> _controllerAuxInputTriggerCache;

        private SourceCache<NotificationAssistanceButtonTrigger, int> _notificationAssistanceButtonTriggerCache;

        /// <summary>
        /// A plain list with no change notifications, unlike the observable collections.
        /// SelectedDoorGroupDoors hands out this same instance, so a reader that enumerates again
        /// sees later changes, but bound views are not told of them.
        /// </summary>
        private readonly List<IPrivilegeItemBase> _selectedDoorGroupDoors = new List<IPrivilegeItemBase>();

        /// <summary>
        /// The doors and door groups chosen for the notification.
        /// </summary>
        public IEnumerable<IPrivilegeItemBase> SelectedDoorGroupDoors => _selectedDoorGroupDoors;

        /// <summary>
        /// SelectedUser and SelectedDoorGroup start as null and, unlike SelectedTriggerSource,
        /// accept null, so a selection can be cleared.
        /// </summary>
        private SimpleKeyValuePair _selectedUser;

        public SimpleKeyValuePair SelectedUser
        {
            get => _selectedUser;
            set => this.RaiseAndSetIfChanged(ref _selectedUser, value);
        }

        private SimpleKeyValueWithOrganization _selectedDoorGroup;

        public SimpleKeyValueWithOrganization SelectedDoorGroup
        {
            get => _selectedDoorGroup;
            set => this.RaiseAndSetIfChanged(ref _selectedDoorGroup, value);
        }

        private bool _hasErrors;

        /// <summary>
        /// Set by ValidateData: the notification cannot be saved as it is.
        /// </summary>
        public bool HasErrors
        {
            get => _hasErrors;
            // The private setter means only this class can raise or clear the error flag; views
            // can read and bind to it but not write it.
            private set => this.RaiseAndSetIfChanged(ref _hasErrors, value);
        }

        private bool _titleCanEdit;

        public bool TitleCanEdit
        {
            get => _titleCanEdit;
            set => this.RaiseAndSetIfChanged(ref _titleCanEdit, value);
        }

        private string _statusMessage;

        /// <summary>
        /// The outcome of the last remove, or what keeps the notification from being saved.
        /// </summary>
        public string StatusMessage
        {
            get => _statusMessage;
            // Public and unchecked: any caller can overwrite the message. It stays null until the
            // first assignment.
            set => this.RaiseAndSetIfChanged(ref _statusMessage, value);
        }

        /// <summary>
        /// A fixed segment shared by every instance, used to identify this view model in ReactiveUI
        /// navigation.
        /// </summary>
        public string UrlPathSegment => "editnotificationgeneral";

#endregion
    }
}
