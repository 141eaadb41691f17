using DynamicData;
using DynamicData.Aggregation;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Security;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The dialog result is a TimeSchedule. OK and delete close with the current schedule, and
    /// cancel closes with null.
    /// </summary>
    public class EditTimeScheduleDialogViewModel : CustomDialogViewModel<TimeSchedule>, IRoutableViewModel, IEnableLogger
    {
        public IScreen HostScreen { get; protected set; }
        public ReactiveCommand<Unit, Unit> CancelCommand;
        public ReactiveCommand<Unit, Unit> DeleteCommand;

        /// <summary>
        /// Available options field
        /// </summary>
        private readonly ReadOnlyObservableCollection<Organization> _availableOrganizations;

        /// <summary>
        /// Has Parent Org Boolean
        /// </summary>
        private ObservableAsPropertyHelper<bool> _hasParentOrg;

        /// <summary>
        /// Enable Organizations Boolean
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _enableOrganizations;

        /// <summary>
        /// Is Extended Unlock Schedules Licensed
        /// </summary>
        private bool _isExtendedUnlockSchedulesLicensed;

        /// <summary>
        /// Title of Time Schedule
        /// </summary>
        private string _title;

        /// <summary>
        /// Current Time Schedule
        /// </summary>
        private TimeSchedule _currentTimeSchedule;

        /// <summary>
        /// Time Interval View Models
        /// </summary>
        private readonly ReadOnlyObservableCollection<TimeIntervalViewModel> _timeIntervalVMs;

        #region Values displayed in calendar event dialog

        /// <summary>
        /// Selected Calendar Event Day Mode
        /// </summary>
        private CalendarEventDayMode _selectedCalendarEventDayMode;

        /// <summary>
        /// Calendar Event Month 
        /// </summary>
        private string _calendarEventMonthName;

        /// <summary>
        /// Calendar Event Year
        /// </summary>
        private int _calendarEventYear;

        /// <summary>
        /// Selected Start Day
        /// </summary>
        private int _selectedStartDay;

        /// <summary>
        /// Selected End Day
        /// </summary>
        private int _selectedEndDay;

        // Time comboboxes
        /// <summary>
        /// Start Time Options
        /// </summary>
        private CustomObservableCollection<TimeItem> _startTimeOptions;

        /// <summary>
        /// End Time Options
        /// </summary>
        private CustomObservableCollection<TimeItem> _endTimeOptions;

        /// <summary>
        /// All Day (Boolean)
        /// </summary>
        private ObservableAsPropertyHelper<bool> _allDay;

        /// <summary>
        /// Nullable Interval Count
        /// </summary>
        public int? IntervalCount2 { get; set; }

        /// <summary>
        /// Interval Count (Int)
        /// </summary>
        private ObservableAsPropertyHelper<int> _intervalCount;

        /// <summary>
        /// Selected Time Interval Minutes
        /// </summary>
        private int _selectedTimeIntervalMinutes = 15;

        /// <summary>
        /// Interval Options
        /// </summary>
        // Interval Options, i.e. 15m / 30m / 1h
        private static readonly IReadOnlyList<TimeIntervalOption> _intervalOptions = new List<TimeIntervalOption>()
        {
            new TimeIntervalOption() {Minutes = 1, DisplayName = "1 minute"},
            new TimeIntervalOption() {Minutes = 5, DisplayName = "5 minutes"},
            new TimeIntervalOption() {Minutes = 15, DisplayName = "15 minutes"},
            new TimeIntervalOption() {Minutes = 30, DisplayName = "30 minutes"},
            new TimeIntervalOption() {Minutes = 60, DisplayName = "1 hour"},
        };

        /// <summary>
        /// Gets Interval Options
        /// </summary>
        public IReadOnlyList<TimeIntervalOption> IntervalOptions => _intervalOptions;

        /// <summary>
        /// Selected Time Interval Minutes (Int)
        /// </summary>
        public int SelectedTimeIntervalMinutes
        {
            // The default of 15 matches an entry in IntervalOptions. The constructor may switch it
            // to 1 when the intervals need minute precision.
            get { return _selectedTimeIntervalMinutes; }
            set { this.RaiseAndSetIfChanged(ref _selectedTimeIntervalMinutes, value); }
        }

        /// <summary>
        /// Selected Start Time Option
        /// </summary>
        private TimeItem _selectedStartTimeOption;

        /// <summary>
        /// Selected Start Time Option Property (TimeItem)
        /// </summary>
        public TimeItem SelectedStartTimeOption
        {
            get { return _selectedStartTimeOption; }
            set { this.RaiseAndSetIfChanged(ref _selectedStartTimeOption, value); }
        }

        /// <summary>
        /// Selected End Time Option
        /// </summary>
        private TimeItem _selectedEndTimeOption;

        /// <summary>
        /// Selected End Time Option Property (TimeItem)
        /// </summary>
        public TimeItem SelectedEndTimeOption
        {
            get { return _selectedEndTimeOption; }
            set { this.RaiseAndSetIfChanged(ref _selectedEndTimeOption, value); }
        }

        /// <summary>
        /// Days In Month
        /// </summary>
        private CustomObservableCollection<int> _daysInMonth;

        /// <summary>
        /// Days In Month Property (CustomObservableCollection)
        /// </summary>
        public CustomObservableCollection<int> DaysInMonth
        {
            get { return _daysInMonth; }
            set { this.RaiseAndSetIfChanged(ref _daysInMonth, value); }
        }

        /// <summary>
        /// Days Remaining In Month
        /// </summary>
        private CustomObservableCollection<int> _daysRemainingInMonth;

        /// <summary>
        /// Days Remaining In Month Property (CustomObservableCollection)
        /// </summary>
        public CustomObservableCollection<int> DaysRemainingInMonth
        {
            get { return _daysRemainingInMonth; }
            set { this.RaiseAndSetIfChanged(ref _daysRemainingInMonth, value); }
        }

        /// <summary>
        /// Show Extended Interval Warning
        /// </summary>
        private ObservableAsPropertyHelper<bool> _showExtendedIntervalWarning;

        protected enum DefaultTimeOptions
        {
            AllDay = -1,
            EndOfDay = -2
        }
        #endregion

        // DI provider for dealing with Time Schedules
        private ITimeScheduleProvider _timeScheduleProvider;
        // DI provider for getting current organization
        private IOrganizationProvider _organizationProvider;
        // DI client state provider
        private IClientStateProvider _clientStateProvider;
        // DI dialog provider
        private ICustomDialogManager _dialogManager;

        #region Bindable Properties

        /// <summary>
        /// Gets Available Organizations
        /// </summary>
        public ReadOnlyObservableCollection<Organization> AvailableOrganizations => _availableOrganizations;

        /// <summary>
        /// True if the schedule belongs to the parent organization
        /// </summary>
        public bool HasParentOrg => _hasParentOrg.Value;

        /// <summary>
        /// True if the property is dependent on if organizations are enabled
        /// </summary>
        public bool EnableOrganizations => _enableOrganizations.Value;

        /// <summary>
        /// True if the property is dependent on if 'Extended Unlock Schedules' are licensed
        /// </summary>
        public bool IsExtendedUnlockSchedulesLicensed
        {
            // Set once from the client state in the constructor. AddExtendedTimeInterval reads it
            // each time it runs.
            get => _isExtendedUnlockSchedulesLicensed;
            set => this.RaiseAndSetIfChanged(ref _isExtendedUnlockSchedulesLicensed, value);
        }

        /// <summary>
        /// Gets the Title of Time Schedule
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { this.RaiseAndSetIfChanged(ref _title, value); }
        }

        /// <summary>
        /// Gets the Current Time Schedule
        /// </summary>
        public TimeSchedule CurrentTimeSchedule
        {
            // HasParentOrg, DeleteCommand and RemoveTimeInterval observe this property through
            // WhenAnyValue. They follow its OrganizationGuid, id and IsDefault.
            get { return _currentTimeSchedule; }
            set { this.RaiseAndSetIfChanged(ref _currentTimeSchedule, value); }
        }

        /// <summary>
        /// Gets the Time Intervals View Model
        /// </summary>
        public ReadOnlyObservableCollection<TimeIntervalViewModel> TimeIntervalVMs => _timeIntervalVMs;

        public CalendarEventDayMode SelectedCalendarEventDayMode
        {
            get { return _selectedCalendarEventDayMode; }
            set { this.RaiseAndSetIfChanged(ref _selectedCalendarEventDayMode, value); }
        }

        public string CalendarEventMonthName
        {
            get { return _calendarEventMonthName; }
            set { this.RaiseAndSetIfChanged(ref _calendarEventMonthName, value); }
        }

        public int CalendarEventYear
        {
            get { return _calendarEventYear; }
            set { this.RaiseAndSetIfChanged(ref _calendarEventYear, value); }
        }

        public int SelectedStartDay
        {
            get { return _selectedStartDay; }
            set { this.RaiseAndSetIfChanged(ref _selectedStartDay, value); }
        }

        public int SelectedEndDay
        {
            get { return _selectedEndDay; }
            set { this.RaiseAndSetIfChanged(ref _selectedEndDay, value); }
        }

        public CustomObservableCollection<TimeItem> StartTimeOptions
        {
            get { return _startTimeOptions; }
            set { this.RaiseAndSetIfChanged(ref _startTimeOptions, value); }
        }

        public CustomObservableCollection<TimeItem> EndTimeOptions
        {
            get { return _endTimeOptions; }
            set { this.RaiseAndSetIfChanged(ref _endTimeOptions, value); }
        }

        /// <summary>
        /// Gets All Day
        /// </summary>
        public bool AllDay
        {
            get { return _allDay.Value; }
        }

        /// <summary>
        /// Gets the Interval Count
        /// </summary>
        public int IntervalCount
        {
            // Drives the add limits: below 4 the normal add is enabled, and from 4 to 23 the
            // extended one is.
            get { return _intervalCount.Value; }
        }

        /// <summary>
        /// True if more than four intervals exist
        /// </summary>
        public bool ShowExtendedIntervalWarning
        {
            // True only above 4. At exactly 4 intervals no warning shows, even though further adds
            // already need the extended command.
            get { return _showExtendedIntervalWarning.Value; }
        }

        protected bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        protected bool HasReadPermissions
        {
            get { return _hasReadPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasReadPermissions, value); }
        }

        private bool _hasManagementPermissions = false;
        private bool _hasReadPermissions = false;
        #endregion

        #region Commands
        /// <summary>
        /// A Reactive Command to Save a Time Schedule
        /// </summary>
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }

        /// <summary>
        /// A Reactive Command to Add a Time Interval to a Time Schedule
        /// </summary>
        public ReactiveCommand<Unit, Unit> AddTimeInterval { get; private set; }

        /// <summary>
        /// A Reactive Command that overrides the maximum interval value
        /// </summary>
        public ReactiveCommand<Unit, Unit> AddExtendedTimeInterval { get; private set; }

        /// <summary>
        /// A Reactive Command to Remove a Time Interval from a Time Schedule
        /// </summary>
        public ReactiveCommand<TimeIntervalViewModel, Unit> RemoveTimeInterval { get; private set; }

        #endregion

        #region Privates

        // Stores the original organization guid
        private Guid _originalOrganizationGuid { get; set; }

        #endregion

        /// <summary>
        /// Edit a Time Schedule Dialog View Model containing Schedules,  controls to adjust for time and date from one screen.
        /// <see cref="EditTimeScheduleDialogViewModel"/>
        /// </summary>
        /// <param name="screen">Main screen</param>
        /// <param name="timeSchedule">Custom Time Schedule</param>
        /// <param name="timeScheduleProvider">DI provider for TimeSchedule</param>
        /// <param name="organizationProvider">DI provider for Organizations</param>
        public EditTimeScheduleDialogViewModel(IScreen screen = null, TimeSchedule timeSchedule = null, ITimeScheduleProvider timeScheduleProvider = null,
            IOrganizationProvider organizationProvider = null, bool hasManagementPermissions = false)
        {
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            _organizationProvider = organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>(); // Resolve DI
            _dialogManager = Locator.Current.GetService<ICustomDialogManager>(); // Resolve DI

            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            // This is the only place the flag is set, and it defaults to false. It gates
            // DeleteCommand and RemoveTimeInterval.
            HasManagementPermissions = hasManagementPermissions;

            // DI
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

            // Local variables
            _isExtendedUnlockSchedulesLicensed = _clientStateProvider.EnableExtendedUnlockSchedules;

            // If the time schedule is null then create a new schedule
            if (timeSchedule == null)
            {
                // A new schedule starts in the operator's default organization. The soft-added
                // interval created below uses schedule id 0.
                CurrentTimeSchedule = new TimeSchedule();

                CurrentTimeSchedule.OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid();

                // Create a new "Soft Added" TimeInterval, wait for/indirectly update view model
                _timeScheduleProvider.SoftAddNewTimeIntervalAsync(timeScheduleId: 0);
            }
            // Otherwise use the existing schedule
            else
            {
                CurrentTimeSchedule = timeSchedule;

                // Read into a list once, so the count check and the granularity check see the same
                // snapshot of the cache.
                var intervals = _timeScheduleProvider.GetCachedIntervalsForSchedule(timeSchedule.TimeScheduleId).ToList();
                // An empty list keeps the 15-minute default. The step drops to 1 minute only when
                // the existing intervals call for it.
                if (intervals.Count > 0 && TimeIntervalRounding.ShouldUseOneMinuteGranularity(intervals))
                    SelectedTimeIntervalMinutes = 1;
            }

            // Publish makes this one shared stream, and nothing flows until Connect is called
            // below, so every subscriber wired in between sees the same initial set of intervals.
            // The filter reads CurrentTimeSchedule's id each time an item is evaluated, so a
            // soft-added interval created with schedule id 0 matches only while the schedule's own
            // id is also 0.
            var timeIntervalCache = _timeScheduleProvider.AllTimeIntervalCache.Connect().Filter(x => x.TimeScheduleId == CurrentTimeSchedule.TimeScheduleId).Publish();
            // IntervalCount follows the filtered cache and is moved to the UI thread, because the
            // add gates and the warning below read it.
            _intervalCount = timeIntervalCache.Count().ObserveOn(RxApp.MainThreadScheduler).ToProperty(this, x => x.IntervalCount);

            this.WhenAnyValue(x => x.IntervalCount).Subscribe(x => this.Log().Debug($"!!There are now {x} intervals"));

            var subCount = timeIntervalCache.Count().Subscribe(x => this.Log().Debug($"There are now {x} intervals"));

            // Subscribe to the intervals belonging to this Time Schedule and put them into ViewModel (TimeIntervalVMs).
            // An interval view model is disposed when it leaves the list or the dialog closes.
            timeIntervalCache.Transform(t => new TimeIntervalViewModel(t, true,
                _timeScheduleProvider, this.WhenAnyValue(x => x.SelectedTimeIntervalMinutes))).ObserveOn(RxApp.MainThreadScheduler).Bind(
                out _timeIntervalVMs, 25).DisposeMany().Subscribe().DisposeWith(Disposables);

            // Must stay after the count, logging and binding subscriptions. A subscriber attached
            // after Connect misses the changes already emitted, so IntervalCount and
            // TimeIntervalVMs would start out short. The connection to the provider's cache is
            // released when the dialog closes.
            timeIntervalCache.Connect().DisposeWith(Disposables);

            // Repeats the granularity check once, the first time any interval is present, using
            // the bound view models. This covers intervals that arrive after construction, such as
            // the soft-added one for a new schedule. Take(1) stops later count changes from
            // forcing the step back to 1 minute after the operator has changed it.
            this.WhenAnyValue(x => x.IntervalCount).Where(c => c > 0).Take(1).ObserveOn(RxApp.MainThreadScheduler).Subscribe(
                _ =>
                {
                    var intervals = TimeIntervalVMs.Select(vm => vm.TimeInterval);
                    if (TimeIntervalRounding.ShouldUseOneMinuteGranularity(intervals))
                        SelectedTimeIntervalMinutes = 1;
                });

            // Binds the assigned organizations, leaving out the "all organizations" filter entry
            _organizationProvider.AssignedOrganizations.Connect()
                .Filter(x => x.OrganizationGuid != SytaroConstants.AllOrganizationFilterGuid)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _availableOrganizations, 25)
                .DisposeMany()
                .Subscribe()
                .DisposeWith(Disposables);

            // OAPH to determine if the Organizations exists and is a Parent Org
            _hasParentOrg = this.WhenAnyValue(x => x.CurrentTimeSchedule.OrganizationGuid).Select(x => x == _organizationProvider.GetMasterOrgGuid()).ToProperty(this, x => x.HasParentOrg);

            // OAPH to determine if Organizations are enabled or not
            _enableOrganizations = this.WhenAnyValue(vm => vm._clientStateProvider.EnableOrganizations).ToProperty(this, x => x.EnableOrganizations).DisposeWith(Disposables);

            // The dialog closes once, with its final result, and is not shown again: closing
            // releases its subscriptions to the long-lived providers.
            Result.ContinueWith(_ => Dispose(), TaskContinuationOptions.ExecuteSynchronously);

            // Set on the field, so no change notification is raised during construction.
            _title = @"Time Schedule";

            #region OK Command
            OkCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                // The schedule is saved first so that a new schedule gets its id before its
                // intervals are saved under it. A null result means the update failed, and then no
                // interval is saved.
                var updatedTimeSchedule = await _timeScheduleProvider.UpdateTimeScheduleAsync(CurrentTimeSchedule);
                if (updatedTimeSchedule != null)
                {
                    foreach (var timeIntervalVM in TimeIntervalVMs)
                    {
                        // Intervals soft-added before the schedule existed carry id 0. They are
                        // moved to the saved id before their own save.
                        if (timeIntervalVM.TimeInterval.TimeScheduleId != updatedTimeSchedule.TimeScheduleId)
                        {
                            this.Log().Debug("Need to updated assigned time schedule. New?");
                            timeIntervalVM.TimeInterval.TimeScheduleId = updatedTimeSchedule.TimeScheduleId;
                        }
                        // Each interval save is started here and not awaited, so Close below can
                        // run before the saves finish.
                        timeIntervalVM.Save.Execute().Subscribe();
                    }
                }
                else
                {
                    ShowUpdateError();
                }
                    

                // Runs on both branches, so the dialog also closes after the error message. It
                // returns the schedule passed in, not the updated one.
                Close(CurrentTimeSchedule);
            });
            OkCommand.Subscribe();
            #endregion

            #region Cancel Command
            CancelCommand = ReactiveCommand.CreateFromTask(async _ =>
                        {
                            // Soft-added intervals are discarded whether the schedule is new or
                            // already saved.
                            await _timeScheduleProvider.ClearSoftAddedTimeIntervalsAsync();

                            // Refresh Time Schedules only if this is an existing schedule
                            if (CurrentTimeSchedule?.TimeScheduleId > 0) await _timeScheduleProvider.RefreshAsync();

                            // A null result marks the dialog as cancelled.
                            Close(null);
                        });

            CancelCommand.Subscribe();

            // If an exception occurs while executing then log it
            CancelCommand.ThrownExceptions.Subscribe(ex =>
                    {
                        this.Log().ErrorException("Cancel Error", ex);
                    });
            #endregion

            #region Delete Command

            // Deleting needs a saved schedule (id above 0) and management permission. On two bools
            // the non-short-circuit & gives the same result as &&.
            var deleteCanExecute = this.WhenAnyValue(
                x => x.CurrentTimeSchedule.TimeScheduleId,
                hasPerm => hasPerm.HasManagementPermissions, (id, hasPerm) => id > 0 & hasPerm);
            DeleteCommand = ReactiveCommand.Create(() =>
            {
                // Removal is started and not awaited. Close hands the removed schedule back to the
                // caller.
                _timeScheduleProvider.RemoveTimeScheduleAsync(CurrentTimeSchedule.TimeScheduleId);
                Close(CurrentTimeSchedule);
            }, deleteCanExecute);
            DeleteCommand.Subscribe();
            #endregion

            // Only If the schedule isn't default and has modification permissions
            var addTimeIntervalCommandCanExecute = this.WhenAnyValue(x => x.CurrentTimeSchedule.IsDefault,
                y => y.HasManagementPermissions, (isDefault, hasPerm) => isDefault ? false : hasPerm);

            #region Add Time Interval

            // Command to manage addition of a time interval
            var addTimeIntervalNormalCanExecute = this.WhenAnyValue(vm => vm.IntervalCount, c => c < 4);
            // Enabled only below 4 intervals. At a count of 3, one more add reaches 4, which
            // disables this command and enables AddExtendedTimeInterval.
            AddTimeInterval = ReactiveCommand.Create(() =>
            {
                _timeScheduleProvider.SoftAddNewTimeIntervalAsync(this.CurrentTimeSchedule.TimeScheduleId);
            }, addTimeIntervalNormalCanExecute);

            AddTimeInterval.Subscribe(); // Subscribe

            // When an exception thrown, log it
            AddTimeInterval.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error adding time interval", ex);
            });
            #endregion

            #region Extended Time Interval

            // Takes over where the normal add stops. With 4 to 23 intervals this is the only
            // enabled add command, so a schedule can reach at most 24 intervals. At 24 both add
            // commands are disabled.
            var addTimeIntervalExtendedCanExec = this.WhenAnyValue(vm => vm.IntervalCount, c => c >= 4 && c < 24);
            AddExtendedTimeInterval = ReactiveCommand.Create(() =>
            {
                // The licence is checked when the command runs, not in its can-execute gate. The
                // command therefore stays enabled, and an unlicensed operator gets the licence
                // message instead of a disabled button. The early return adds no interval.
                if (!IsExtendedUnlockSchedulesLicensed)
                {
                    // Formulate licensing message
                    var licenseMessage = string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseMessage_ExtendedUnlockSchedules", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture));
                    var dialog = new LicenseMessageDialogViewModel(screen: HostScreen, message: licenseMessage);
                    // Not awaited, so the command finishes while the message dialog is still open.
                    _dialogManager.ShowDialogAsync(dialog);
                    return;
                }

                // Create a new "Soft Added" TimeInterval, wait for/indirectly update view model
                _timeScheduleProvider.SoftAddNewTimeIntervalAsync(this.CurrentTimeSchedule.TimeScheduleId);
            }, addTimeIntervalExtendedCanExec);

            // Show a warning when more than four intervals exist
            _showExtendedIntervalWarning = this.WhenAnyValue(vm => vm.IntervalCount, c => c > 4).ToProperty(this, x => x.ShowExtendedIntervalWarning);

            #endregion
            // When a Time Interval is removed from the Time Schedule
            RemoveTimeInterval = ReactiveCommand.CreateFromTask<TimeIntervalViewModel, Unit>(timeIntervalVM =>
                _timeScheduleProvider.DeleteTimeIntervalAsync(timeIntervalVM.TimeInterval.TimeIntervalId), addTimeIntervalCommandCanExecute, RxApp.MainThreadScheduler);

            // Subscribe
            RemoveTimeInterval.ObserveOn(RxApp.MainThreadScheduler).Subscribe(_ =>
                {
                });
        }

        /// <summary>
        /// The route segment ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment { get; } = "calendareventdialog";

        /// <summary>
        /// A method of its own, so the OK command's code loads the WPF message box only when it
        /// shows one (the view models also run where WPF is absent).
        /// </summary>
        private static void ShowUpdateError()
        {
            MessageBox.Show("Error updating time schedule");
        }
    }
}
