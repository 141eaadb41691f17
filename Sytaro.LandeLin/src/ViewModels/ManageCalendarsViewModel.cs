/*
 * Reactive view model for a screen that lists calendars and shows a selected calendar one year at
 * a time as twelve month view models. Activation runs LoadCalendars, which picks a calendar and
 * the current year if none is set; changes to those two properties then drive BuildYear through
 * WhenAnyValue pipelines, and BuildYear refills Months in place. Create, edit and remove commands
 * are gated by a management claim read once in the constructor. Picking a day flows from
 * SelectedDay into SelectDay, which pushes that day's event into the details view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using DynamicData;
using DynamicData.Binding;
using NodaTime;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class ManageCalendarsViewModel : DisposableReactiveObject, IManageCalendarsViewModel, IActivatableViewModel
    {
        private readonly CompositeDisposable disposables;

        /// <summary>
        /// Read once from the principal's claims in the constructor; it gates SetCalendar and
        /// RemoveCalendar and is handed to every month view model built by BuildYear.
        /// </summary>
        private bool _hasManagementPermissions = false;

        private bool _hasReadPermissions = false;
        private ICalendarProvider _calendarProvider;

        private ICustomDialogManager _dialogManager;

        private IOrganizationProvider _organizationProvider;

        private IClientStateProvider _clientStateProvider;

        private ShellViewModel _shellViewModel;

        private HeaderViewModel _header;

        private List<int> _yearValues;

        /// <summary>
        /// Zero means no year chosen yet; LoadCalendars replaces zero with the current UTC year,
        /// and any positive value triggers a throttled BuildYear.
        /// </summary>
        private int _selectedYear;

        private ObservableCollectionExtended<CalendarEvent> _selectedCalendarEvents;

        /// <summary>
        /// Filled by the provider's All pipeline in the constructor, sorted by Name with null names
        /// treated as empty strings so they sort first.
        /// </summary>
        private readonly ReadOnlyObservableCollection<Calendar> _calendars;

        private Calendar _selectedCalendar;

        private CalendarEvent _selectedCalendarEvent;

        private ObservableCollectionExtended<CalendarMonthViewModel> _months;

        private SelectedCalendarEventDetailsViewModel _selectedCalendarEventDetailsVM;

        private CalendarDayViewModel _selectedDay;

        /// <summary>
        /// Looked up on every read, so it follows the current culture; Breadcrumbs wraps it in a
        /// new list on each access.
        /// </summary>
        public string Title => Core.Properties.Resources.ResourceManager.GetString("Calendars", Core.Localization.TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public List<int> YearValues
        {
            get => _yearValues;
            set => this.RaiseAndSetIfChanged(ref _yearValues, value);
        }

        public int SelectedYear
        {
            get => _selectedYear;
            set => this.RaiseAndSetIfChanged(ref _selectedYear, value);
        }

        public ObservableCollectionExtended<CalendarEvent> SelectedCalendarEvents
        {
            get => _selectedCalendarEvents;
            set => this.RaiseAndSetIfChanged(ref _selectedCalendarEvents, value);
        }

        public ReadOnlyObservableCollection<Calendar> Calendars => _calendars;

        public Calendar SelectedCalendar
        {
            get => _selectedCalendar;
            set => this.RaiseAndSetIfChanged(ref _selectedCalendar, value);
        }

        public CalendarEvent SelectedCalendarEvent
        {
            get => _selectedCalendarEvent;
            set => this.RaiseAndSetIfChanged(ref _selectedCalendarEvent, value);
        }

        public ObservableCollectionExtended<CalendarMonthViewModel> Months
        {
            get => _months;
            set
            {
                this.RaiseAndSetIfChanged(ref _months, value);
            }
        }

        public SelectedCalendarEventDetailsViewModel SelectedCalendarEventDetailsVM
        {
            get => _selectedCalendarEventDetailsVM;
            set => this.RaiseAndSetIfChanged(ref _selectedCalendarEventDetailsVM, value);
        }

        public CalendarDayViewModel SelectedDay
        {
            get => _selectedDay;
            // The previous day is cleared before the new value is stored, so together with
            // SelectDay setting IsSelected on the new day only one day stays flagged at a time.
            set
            {
                if (_selectedDay != null)
                    _selectedDay.IsSelected = false;

                this.RaiseAndSetIfChanged(ref _selectedDay, value);
            }
        }

        protected bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        protected bool HasReadPermissions
        {
            get => _hasReadPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasReadPermissions, value);
        }
        /// <summary>
        /// Year buttons and select year dropdown
        /// </summary>
        public ReactiveCommand<Unit, Unit> NavigateYearForward { get; private set; }

        public ReactiveCommand<Unit, Unit> NavigateYearBack { get; private set; }

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Build the months of the selected year for the selected calendar.
        /// </summary>
        public ReactiveCommand<Unit, List<CalendarMonthViewModel>> BuildYear { get; private set; }

        /// <summary>
        /// Load the current list of calendars
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<Calendar>> LoadCalendars { get; private set; }

        /// <summary>
        /// Edit the supplied calendar in a dialog and save it. If null then a 
        /// new blank calendar will be supplied to the dialog.
        /// </summary>
        public ReactiveCommand<Calendar, Calendar> SetCalendar { get; private set; }

        /// <summary>
        /// Remove the calendar that is currently selected.
        /// </summary>
        public ReactiveCommand<Unit, Calendar> RemoveCalendar { get; private set; }

        /// <summary>
        /// A command to call when a user manually selects a day
        /// </summary>
        public ReactiveCommand<CalendarDayViewModel, Unit> SelectDay { get; private set; }

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        public ManageCalendarsViewModel(IScreen screen, ShellViewModel shell = null, ICalendarProvider calendarProvider = null, ICustomDialogManager dialogManager = null, string navigationSource = "Access")
        {
            var permissionService = Locator.Current.GetService<IPermissionService>() ?? null;
            // When the calendar module is disabled the constructor returns here, so Header,
            // Months, Calendars and every command remain null.
            if (!permissionService.CheckPermission(helper => helper.CalendarModuleEnabled))
                return;

            // Claims are evaluated once; a claim change later in the session does not update these
            // flags.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CalendarModuleManage.Type);
            var hasManagementPerms = this.WhenAnyValue(x => x.HasManagementPermissions);
            // Setup Read-only for when the user can still view existing events
            HasReadPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CalendarModuleRead.Type);

            disposables = new CompositeDisposable();
            HostScreen = screen;

            // Setup Header
            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = navigationSource
            };

            _shellViewModel = shell ?? Locator.Current.GetService<ShellViewModel>();
            _calendarProvider = calendarProvider ?? Locator.Current.GetService<ICalendarProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();

            // These bound year navigation: with current UTC year Y, forward is enabled while
            // SelectedYear is below Y+20 and back while it is above Y-1, so the reachable range is
            // Y-1 through Y+20.
            int maxFutureYears = 20;
            int maxPastYears = 1;

            // Mirrors the provider's calendar cache into _calendars: sorted, marshalled to the UI
            // thread before binding, with DisposeMany disposing calendars as they leave the cache.
            _calendarProvider.All
                .Connect()
                .Sort(SortExpressionComparer<Calendar>.Ascending(t => t.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _calendars)
                .DisposeMany()
                .Subscribe();

            Months = new ObservableCollectionExtended<CalendarMonthViewModel>();

            var calendarSystem = CalendarSystem.Iso;

            SelectedCalendarEventDetailsVM = new SelectedCalendarEventDetailsViewModel();

            var canNavigateYearForward = this.WhenAnyValue(x => x.SelectedYear, (x) => x < DateTime.UtcNow.Year + maxFutureYears);
            NavigateYearForward = ReactiveCommand.Create(() => { SelectedYear = SelectedYear + 1; }, canNavigateYearForward);
            NavigateYearForward.Subscribe();

            var canNavigateYearBack = this.WhenAnyValue(x => x.SelectedYear, (x) => x > DateTime.UtcNow.Year - maxPastYears);
            NavigateYearBack = ReactiveCommand.Create(() => { SelectedYear = SelectedYear - 1; }, canNavigateYearBack);
            NavigateYearBack.Subscribe();

            // Clears the event details first, then fetches the selected calendar's events for
            // SelectedYear once and passes the same list to all twelve month view models. With no
            // calendar selected it returns an empty list, which empties Months.
            BuildYear = ReactiveCommand.CreateFromTask<Unit, List<CalendarMonthViewModel>>(async _ =>
            {
                // Make sure to clear the caledarEvent
                SelectedCalendarEventDetailsVM.CalendarEvent = null;

                var result = new List<CalendarMonthViewModel>(12);
                if (SelectedCalendar != null)
                {
                    var calendarEventList = await _calendarProvider.GetCalendarEventsAsync(SelectedCalendar.CalendarId, SelectedYear);

                    for (int i = 1; i <= 12; i++)
                    {
                        // Month numbers run 1 to 12, so result holds January at index 0 through
                        // December at index 11.
                        result.Add(new CalendarMonthViewModel(this, calendarSystem, SelectedCalendar.CalendarId, SelectedYear, i, calendarEventList, _calendarProvider, _dialogManager, HasManagementPermissions));
                    }
                }
                return result;
            }, null, RxApp.MainThreadScheduler);

            BuildYear
                .Subscribe(list =>
                {
                    // Contents are replaced in place rather than assigning a new collection, so
                    // views bound to Months keep the same instance.
                    Months.Clear();
                    if (list != null)
                    {
                        foreach (var item in list)
                        {
                            Months.Add(item);
                        }
                    }
                });
            // A failed fetch is only logged; Months keeps the previous year's contents because the
            // result subscriber never runs.
            BuildYear.ThrownExceptions
                .Subscribe(ex =>
                {
                    this.Log().ErrorException("Error Loading Year", ex);
                });

            LoadCalendars = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _calendarProvider.GetCalendarsAsync();
            });

            // The returned list only signals completion; the selection is drawn from the bound
            // Calendars collection.
            LoadCalendars.Where(result => result != null)
                .Subscribe(
                result =>
                {
                    // Apply default calendar full list
                    if (SelectedCalendar == null)
                    {
                        // OrderByDescending puts IsDefault true ahead of false and is stable, so
                        // ties keep name order: for [Alpha, Beta(default), Gamma] it picks Beta,
                        // and with no default it picks Alpha.
                        SelectedCalendar = Calendars.OrderByDescending(x => x.IsDefault).FirstOrDefault();
                        if (SelectedCalendar == null)
                        {
                            this.Log().Error("Unable to find any available calendars. At least one calendar should always exist");
                        }
                    }

                    // Only an unset year is replaced, so re-activating the screen keeps the year
                    // the user navigated to.
                    if (SelectedYear == 0)
                    {
                        SelectedYear = DateTime.UtcNow.Year;
                    }
                });

            LoadCalendars.ThrownExceptions
                .Subscribe(ex =>
                {
                    this.Log().ErrorException("Error loading calendars", ex);
                });

            // setup remove calendar command execute guard
            var canRemoveCalendar = this.WhenAnyValue(
                isDefault => isDefault.SelectedCalendar.IsDefault,
                hasPerm => hasPerm.HasManagementPermissions,
                (isDefault, hasPerm) => isDefault == false && hasPerm);

            // setup set calendar command execute guard
            var canSetCalendar = this.WhenAnyValue(
                hasPerm => hasPerm.HasManagementPermissions,
                hasPerm => hasPerm == true
                );

            // A null argument creates a new calendar in the selected organization, or in the
            // master organization when none is selected. Only a confirmed dialog saves it. A
            // cancelled new calendar returns the current selection instead.
            SetCalendar = ReactiveCommand.CreateFromTask<Calendar, Calendar>(async calendar =>
            {
                // For an existing calendar a cancelled dialog returns the same instance, so the
                // subscriber reassigns the current SelectedCalendar.
                bool isNew = false;
                if (calendar == null)
                {
                    calendar = new Calendar
                    {
                        Name = string.Empty,
                        IsDefault = false,
                        OrganizationGuid = _clientStateProvider.SelectedOrganizationGuid == Guid.Empty ? _organizationProvider.GetMasterOrgGuid() : _clientStateProvider.SelectedOrganizationGuid
                    };
                    isNew = true;
                }
                var dialogVM = new CalendarDialogViewModel(screen, calendar, _calendarProvider);

                var dialogResult = await _dialogManager.ShowDialogAsync(dialogVM);
                if (dialogResult != null)
                {
                    // The calendar returned by SaveCalendar becomes the command result and then
                    // SelectedCalendar, which rebuilds the year when it is a different non-null
                    // reference.
                    calendar = _calendarProvider.SaveCalendar(calendar);
                }
                else if (isNew)
                {
                    calendar = SelectedCalendar;
                }
                return calendar;

            }, canSetCalendar);

            SetCalendar
                .Subscribe(result =>
                {
                    // Assigning SelectedCalendar here triggers the selection pipeline below, which
                    // rebuilds the months for the new calendar.
                    SelectedCalendar = result;
                });

            SetCalendar
                .ThrownExceptions
                .Subscribe(ex =>
                {
                    this.Log().ErrorException("Calendar Error", ex);
                });

            RemoveCalendar = ReactiveCommand.CreateFromTask<Calendar>(a =>
            {
                // The selection is captured on the calling thread before Task.Run, so the
                // background removal targets the calendar selected when the command ran even if
                // the selection changes meanwhile.
                var calendarToRemove = SelectedCalendar;
                return Task.Run(() =>
                {
                    _calendarProvider.RemoveCalendar(calendarToRemove);
                    return calendarToRemove;
                });
            }, canRemoveCalendar);

            RemoveCalendar.Subscribe(removedCalendar =>
            {
                // Selection falls back to the calendar flagged default; if none is flagged it
                // becomes null, which the selection pipeline filters out, so Months is not
                // rebuilt.
                SelectedCalendar = Calendars.FirstOrDefault(x => x.IsDefault);
            });

            RemoveCalendar
                .ThrownExceptions
                .Subscribe(ex =>
                {
                    this.Log().ErrorException("Calendar Error", ex);
                });

            // The initial null is filtered out and Skip(1) drops the first real selection, so that
            // first build comes from the year pipeline, because LoadCalendars sets the calendar
            // before it sets the year. Later calendar changes rebuild the year at once.
            this.WhenAnyValue(x => x.SelectedCalendar)
                .Where(x => x != null)
                .Skip(1)
                .Select(a => Unit.Default)
                .InvokeCommand(this, x => x.BuildYear);

            // Flags the day and shows its event in the details view; the SelectedDay pipeline
            // never passes null here.
            SelectDay = ReactiveCommand.Create<CalendarDayViewModel, Unit>(day =>
            {
                day.IsSelected = true;
                SelectedCalendarEventDetailsVM.CalendarEvent = day.CalendarEvent;

                return Unit.Default;
            });

            SelectDay.Subscribe();
            SelectDay.ThrownExceptions.Subscribe(ex =>
            {
                throw ex;
            });

            // Assigning SelectedDay is enough to run SelectDay; clearing it to null does nothing.
            this.WhenAnyValue(x => x.SelectedDay)
                .Where(x => x != null)
                .InvokeCommand(this, x => x.SelectDay);

            // The zero start value is skipped, and Throttle merges rapid changes: three
            // NavigateYearForward clicks within 100 ms from Y give one BuildYear, for Y+3.
            this.WhenAnyValue(x => x.SelectedYear)
                .Where(x => x > 0)
                .Throttle(TimeSpan.FromMilliseconds(100), RxApp.MainThreadScheduler)
                .Select(a => Unit.Default)
                .InvokeCommand(this, x => x.BuildYear);

            this.WhenNavigatedTo(() => Dispose());
            // Each activation reloads the calendar list; the subscription is tied to the
            // activation scope and disposed on deactivation.
            this.WhenActivated(d =>
            {
                var _ = LoadCalendars
                    .Execute()
                    .Subscribe()
                    .DisposeWith(d);
            });
        }
        
        /// <summary>
        /// Implemented explicitly, so the activator is reachable only through
        /// IActivatableViewModel.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        /// <summary>
        /// Route segment that ReactiveUI routing uses for this view model.
        /// </summary>
        public string UrlPathSegment => "managecalendars";

        public IDisposable Dispose()
        {
            return Disposable.Create(() => OnDispose());
        }

        private void OnDispose()
        {
        }

        /// <summary>
        /// Builds an inclusive, ascending range from currentYear - pastYears to currentYear +
        /// futureYears; with 20, 1 and Y it yields Y-1 through Y+20, 22 values, matching the
        /// preallocated capacity.
        /// </summary>
        private List<int> GetYears(int futureYears, int pastYears, int currentYear)
        {
            List<int> yearList = new List<int>(futureYears + pastYears + 1);

            for (int i = currentYear - pastYears; i <= currentYear + futureYears; i++)
            {
                yearList.Add(i);
            }

            return yearList;
        }
    }
}
