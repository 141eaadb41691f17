/*
 * Backs a dialog that builds or edits a door-group privilege, letting the user pick a door group
 * and a time schedule from lists limited to one organization. The constructor resolves providers,
 * binds both lists from the provider caches through an organization filter, and derives the OK
 * button's enabled state from the chosen ids. It also derives availability flags that keep
 * Lockdown apart from FirstPersonIn, Toggle and PassThrough. The OK command closes with the edited
 * item and the cancel command closes with null, which is the dialog's result.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions.Dialogs;
using ReactiveUI;
using Splat;
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;


namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The dialog's result type is PrivilegeItem; the value handed to Close is what the caller
    /// receives.
    /// </summary>
    public class BuildDoorGroupPrivilegeDialogViewModel : CustomDialogViewModel<PrivilegeItem>, IRoutableViewModel, IEnableLogger
    {

        /// <summary>
        /// The cancel command
        /// </summary>
        public ReactiveCommand<Unit, Unit> CancelCommand;

        /// <summary>
        /// The OK command
        /// </summary>
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        ///    Collection of door groups from DB
        /// </summary>
        private readonly ReadOnlyObservableCollection<DoorGroup> _doorGroups;

        /// <summary>
        ///    Collection of time schedules from DB
        /// </summary>
        private readonly ReadOnlyObservableCollection<TimeSchedule> _timeSchedules;

        /// <summary>
        ///    Door groups filtered by organization
        /// </summary>
        public ReadOnlyObservableCollection<DoorGroup> DoorGroups => _doorGroups;

        /// <summary>
        ///    Time schedules filtered by organization
        /// </summary>
        public ReadOnlyObservableCollection<TimeSchedule> TimeSchedules => _timeSchedules;

        /// <summary>
        /// The title
        /// </summary>
        private string _title;

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _title, value);
            }
        }
    
        /// <summary>
        /// Assigned directly in the constructor, so no change notification is raised for the
        /// initial item.
        /// </summary>
        private PrivilegeItem _currentDoorGroupPrivilege;

        public PrivilegeItem CurrentDoorGroupPrivilege
        {
            get
            {
                return _currentDoorGroupPrivilege;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _currentDoorGroupPrivilege, value);
            }
        }

        /// <summary>
        /// True only while FirstPersonIn, Toggle and PassThrough are all false; computed from the
        /// current item in the constructor.
        /// </summary>
        ObservableAsPropertyHelper<bool> _canBeLockdown;
        public bool CanBeLockdown
        {
            get
            {
                return _canBeLockdown.Value;
            }
        }

        /// <summary>
        /// Each of these three flags is the negation of Lockdown, so setting Lockdown disables them
        /// and setting any of them disables Lockdown.
        /// </summary>
        ObservableAsPropertyHelper<bool> _canBeFirstPersonIn;
        public bool CanBeFirstPersonIn
        {
            get
            {
                return _canBeFirstPersonIn.Value;
            }
        }

        ObservableAsPropertyHelper<bool> _canBeToggle;
        public bool CanBeToggle
        {
            get
            {
                return _canBeToggle.Value;
            }
        }

        ObservableAsPropertyHelper<bool> _canBePassThrough;
        public bool CanBePassThrough
        {
            get
            {
                return _canBePassThrough.Value;
            }
        }

        /// <summary>
        /// Copied from the constructor argument; when true, OK also requires a time schedule.
        /// </summary>
        public bool ShowAllForm { get; set; }

        #region Constructors

        IDoorGroupProvider _doorGroupProvider;
        IDoorProvider _doorProvider;
        ITimeScheduleProvider _timeScheduleProvider;
        IClientStateProvider _clientStateProvider;
        IOrganizationProvider _organizationProvider;

        /// <summary>
        /// Provider arguments are concrete types; when one is null, the matching interface is
        /// resolved from the Splat locator instead.
        /// </summary>
        public BuildDoorGroupPrivilegeDialogViewModel(
            Guid organizationFilterGuid,
            IScreen screen = null,
            PrivilegeItem doorGroupPrivilege = null,
            DoorProvider doorProvider = null,
            DoorGroupProvider doorGroupProvider = null,
            TimeScheduleProvider timeScheduleProvider = null,
            bool showAllForm = true,
            string customTitle = ""
            )
        {
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();

            //set current screen or assign a new one
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            //new model if not passed in
            if (doorGroupPrivilege == null)
            {
                // A fresh item is typed as a door-group privilege so its ItemId refers to a door
                // group.
                doorGroupPrivilege = new PrivilegeItem();
                doorGroupPrivilege.ItemType = Core.Enums.PrivilegeItemType.DoorGroup;
            }

            //set local property
            _currentDoorGroupPrivilege = doorGroupPrivilege;
         
            #region set up door groups

            //creata an observable collection based on the door groups cache
            var doorGroups = _doorGroupProvider.All.Connect();

            // Used by both filters: a master-organization filter shows every entry; otherwise an
            // entry shows if it belongs to the filter organization, or belongs to the master and
            // is shared with children. For a child filter, a shared master group appears but a
            // sibling organization's group does not. Door groups are sorted by name with null
            // names treated as empty, so they come first; time schedules keep cache order. Both
            // lists are bound on the main-thread scheduler.
            var masterOrgGuid = _organizationProvider.GetMasterOrgGuid();

            //Door group list 
            _ = doorGroups
            .Filter(x=> (organizationFilterGuid == masterOrgGuid) || (x.OrganizationGuid == organizationFilterGuid || (x.OrganizationGuid == masterOrgGuid && x.ShareWithChildrenOrgs)))
            .Sort(SortExpressionComparer<DoorGroup>.Ascending(t => t.DoorGroupName == null ? "" : t.DoorGroupName))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _doorGroups)
            .DisposeMany().Subscribe();
            #endregion

            #region set up time schedules

            //creata an observable collection based on the time schedules cache
            var timeSchedules = _timeScheduleProvider.All.Connect();

            //Time schedule list 
            _ = timeSchedules
            .Filter(x => (organizationFilterGuid == masterOrgGuid) || (x.OrganizationGuid == organizationFilterGuid || (x.OrganizationGuid == masterOrgGuid && x.ShareWithChildrenOrgs)))
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _timeSchedules)
            .DisposeMany().Subscribe();
            #endregion

            //enable screen to take some action based in input condition
            IObservable<bool> okCommandCanExecute;

            // With the full form, TimeScheduleId 0 and ItemId 5 leave OK disabled; without it,
            // ItemId 5 alone enables OK.
            if (showAllForm)
                okCommandCanExecute = this.WhenAnyValue(
                    x => x.CurrentDoorGroupPrivilege.TimeScheduleId,
                    x => x.CurrentDoorGroupPrivilege.ItemId,
                    (ts, dg) => ts > 0 && dg > 0);
            else
                okCommandCanExecute = this.WhenAnyValue(
                    x => x.CurrentDoorGroupPrivilege.ItemId,
                    (dg) => dg > 0);


            // A null or empty custom title falls back to the localized resource string for the
            // current culture.
            _title = String.IsNullOrEmpty(customTitle) ? Resources.ResourceManager.GetString("DoorGroupPrivelegeAssignment", TranslationSource.Instance.CurrentCulture) : customTitle;

            ShowAllForm = showAllForm;
        

            // OK button handler
            OkCommand = ReactiveCommand.Create(() =>
            {
                // Closes with the same instance that was edited, so a caller that passed an item
                // gets that object back with its changes.
                Close(CurrentDoorGroupPrivilege);
            }, okCommandCanExecute);
            OkCommand.Subscribe();

            // Cancel button handler
            CancelCommand = ReactiveCommand.Create(() =>
            {
                // A null result tells the caller the dialog was cancelled.
                Close(null);
            });
            CancelCommand.Subscribe();

            // Errors from the cancel handler are logged and then rethrown.
            CancelCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Cancel Error", ex);
                throw ex;
            });


            // Example: once FirstPersonIn becomes true, CanBeLockdown turns false.
            _ = this.WhenAnyValue(
                f => f.CurrentDoorGroupPrivilege.FirstPersonIn,
                t => t.CurrentDoorGroupPrivilege.Toggle,
                p => p.CurrentDoorGroupPrivilege.PassThrough,
                (f, t, p) => f == false && t == false && p == false
            )
           .ToProperty(this, x => x.CanBeLockdown, out _canBeLockdown);

            // Tracks the chained path, so replacing CurrentDoorGroupPrivilege re-evaluates the
            // flag as well.
            _ = this.WhenAnyValue(x => x.CurrentDoorGroupPrivilege.Lockdown)
                .Select(x => !x)
                 .ToProperty(this, x => x.CanBeFirstPersonIn, out _canBeFirstPersonIn);

            _ = this.WhenAnyValue(x => x.CurrentDoorGroupPrivilege.Lockdown)
                .Select(x => !x)
             .ToProperty(this, x => x.CanBeToggle, out _canBeToggle);

            _ = this.WhenAnyValue(x => x.CurrentDoorGroupPrivilege.Lockdown)
                .Select(x => !x).ToProperty(this, x => x.CanBePassThrough, out _canBePassThrough);

            _ = this.WhenAnyValue(x => x.CurrentDoorGroupPrivilege.Lockdown)
                .Select(x => !x).ToProperty(this, x => x.CanBePassThrough, out _canBePassThrough);

        }


        #endregion Constructors

        /// <summary>
        /// Set in the constructor from the screen argument, or from the locator when none is
        /// passed.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// A fixed segment that identifies this view model for routing.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                return "builddoorprivilegedialog";
            }
        }
    }
}
