/*
 * Implements IManageTimeSchedulesViewModel in two modes. The parameterless constructor fills
 * TimeSchedules with five fixed schedules wrapped in TimeScheduleViewModel and creates no
 * commands. The other constructor takes a screen, resolves the shell and ITimeScheduleProvider
 * from Splat's Locator when they are not passed, and wires the commands. In that mode, loading
 * replaces the list from the provider, the toggle flips IsNewFormVisible, create saves a
 * one-interval schedule through a child view model, and remove goes through
 * RemoveTimeScheduleWithConfirmAsync. GetTimeOptions builds the 15-minute choices for the start
 * and end pickers.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using ReactiveUI;
using Sytaro.Core.UI;
using Sytaro.Security;
using Splat;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Presentation.Wpf;
using Sytaro.Client.Entities;
using NodaTime;
using System.Globalization;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels.DesignTimeModels
{
    public class D_ManageTimeScheduleViewModel : ReactiveObject, IManageTimeSchedulesViewModel
    {
        /// <summary>
        /// These two fields are set only by the constructor that takes a screen; after the
        /// parameterless constructor they are null.
        /// </summary>
        ITimeScheduleProvider _timeScheduleProvider;
        ShellViewModel _shellViewModel;

        /// <summary>
        /// This is created only in the constructor that takes a screen, so it is null after the
        /// parameterless one.
        /// </summary>
        private readonly Interaction<string, bool> _confirmRemove;
        public Interaction<string, bool> ConfirmRemove { get { return _confirmRemove; } }

        public HeaderViewModel Header
        {
            get;
            set;
        }

        public string Title
        {
            get { return "Time Schedules"; }
        }

        public IEnumerable<string> Breadcrumbs
        {
            get { return new List<string>() { Title }; }
        }

        private ReactiveList<TimeScheduleViewModel> _timeSchedules;
        public ReactiveList<TimeScheduleViewModel> TimeSchedules
        {
            get { return _timeSchedules; }
            // RaiseAndSetIfChanged notifies only when the new reference differs from the old. Both
            // constructors write the field directly, so their initial list raises no change.
            set { this.RaiseAndSetIfChanged(ref _timeSchedules, value); }
        }

        /// <summary>
        /// Nothing in this class assigns TimeZones, so it stays null.
        /// </summary>
        public List<string> TimeZones { get; set; }

        /// <summary>
        /// Each read builds a new list from midnight up to, but not including, noon. That gives 48
        /// items, "00:00 (Midnight)" through "11:45", with TimeInMinutes 0 through 705.
        /// EndTimeOptions returns the same range.
        /// </summary>
        public List<TimeItem> StartTimeOptions { get { return GetTimeOptions(LocalTime.Midnight, LocalTime.Noon); } }
        public List<TimeItem> EndTimeOptions { get { return GetTimeOptions(LocalTime.Midnight, LocalTime.Noon); } }


        private string _newTimeScheduleName;
        public string NewTimeScheduleName
        {
            get { return _newTimeScheduleName; }
            set { this.RaiseAndSetIfChanged(ref _newTimeScheduleName, value); }
        }


        private bool _isNewFormVisible;
        public bool IsNewFormVisible
        {
            get { return _isNewFormVisible; }
            set { this.RaiseAndSetIfChanged(ref _isNewFormVisible, value); }
        }

        /// <summary>
        /// These commands are assigned only in the constructor that takes a screen; the
        /// parameterless constructor leaves them null.
        /// </summary>
        public ReactiveCommand<IEnumerable<TimeSchedule>> LoadTimeSchedules { get; private set; }
        public ReactiveCommand<object> ToggleNewTimeScheduleForm { get; private set; }
        public ReactiveCommand<TimeSchedule> CreateNewTimeSchedule { get; private set; }
        public ReactiveCommand<string> RemoveTimeSchedule { get; private set; }
        public ReactiveCommand<Unit> ReloadTimeSchedules { get; private set; }

        public D_ManageTimeScheduleViewModel()
        {
            _timeSchedules = new ReactiveList<TimeScheduleViewModel>();
            // Start 0 plus duration 1440 minutes covers the whole day, with only Wednesday
            // flagged.
            TimeInterval i1 = new TimeInterval() { StartTimeMinutes = 0, Duration = 1440, Wednesday = true }; // all day
            TimeSchedule ts1 = new TimeSchedule() { Name = "Always Open", Notes = "read only", TimeIntervals = new ReactiveList<TimeInterval>() { i1 }, IsDefault = false };
            var model1 = new TimeScheduleViewModel(ts1, this);
            _timeSchedules.Add(model1);

            TimeInterval i2 = new TimeInterval() { StartTimeMinutes = 0, Duration = 1440, Wednesday = true }; //  all day
            // "Never Open" uses the same whole-day Wednesday interval as the first entry, so only
            // the name tells them apart.
            TimeSchedule ts2 = new TimeSchedule() { Name = "Never Open", Notes = "read only", TimeIntervals = new ReactiveList<TimeInterval>() { i2 }, IsDefault = false };
            var model2 = new TimeScheduleViewModel(ts2, this);
            _timeSchedules.Add(model2);
            TimeInterval i3 = new TimeInterval() { StartTimeMinutes = 60, Duration = 120, Wednesday = true };
            TimeSchedule ts3 = new TimeSchedule() { Name = "Test #1", Notes = "Some Notes", TimeIntervals = new ReactiveList<TimeInterval>() { i3 }, IsDefault = false };
            var model3 = new TimeScheduleViewModel(ts3, this);
            _timeSchedules.Add(model3);

            // "Test #2" holds three intervals: 60 to 180 minutes (01:00 to 03:00), 0 to 120 (00:00
            // to 02:00), and 480 to 600 (08:00 to 10:00). The first two overlap from 01:00 to
            // 02:00.
            TimeInterval i4 = new TimeInterval() { StartTimeMinutes = 60, Duration = 120, Wednesday = true };
            TimeInterval i5 = new TimeInterval() { StartTimeMinutes = 0, Duration = 120, Wednesday = true };
            TimeInterval i6 = new TimeInterval() { StartTimeMinutes = 480, Duration = 120, Wednesday = true };
            TimeSchedule ts4 = new TimeSchedule() { Name = "Test #2", Notes = "Some Notes", TimeIntervals = new ReactiveList<TimeInterval>() { i4, i5, i6 }, IsDefault = false };
            var model4 = new TimeScheduleViewModel(ts4, this);
            // This entry starts in editing mode, so the list shows one schedule open for edit.
            model4.IsEditing = true;
            _timeSchedules.Add(model4);

            TimeInterval i7 = new TimeInterval() { StartTimeMinutes = 60, Duration = 120, Wednesday = true };
            TimeSchedule ts5 = new TimeSchedule() { Name = "Test #3", Notes = "Some Notes", TimeIntervals = new ReactiveList<TimeInterval>() { i7 }, IsDefault = false };
            var model5 = new TimeScheduleViewModel(ts5, this);
            _timeSchedules.Add(model5);
        }

        /// <summary>
        /// The screen is stored as HostScreen. When the shell or provider is not passed, it is
        /// resolved from Splat's Locator at construction time, so the registrations must already
        /// exist by then.
        /// </summary>
        public D_ManageTimeScheduleViewModel(IScreen screen, ShellViewModel shell = null, ITimeScheduleProvider timeScheduleProvider = null)
        {
            HostScreen = screen;
            _shellViewModel = shell ?? Locator.Current.GetService<ShellViewModel>();
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            IsNewFormVisible = false;
            _timeSchedules = new ReactiveList<TimeScheduleViewModel>();

            LoadTimeSchedules = ReactiveCommand.CreateAsyncTask(async _ =>
            {
                var timeSchedules = await _timeScheduleProvider.GetTimeSchedulesAsync();
                return timeSchedules;
            });

            // Each load result clears the list first and then wraps every returned schedule with
            // this object as its parent. A second load therefore replaces entries instead of
            // appending.
            LoadTimeSchedules.Subscribe(result =>
            {
                TimeSchedules.Clear();
                foreach (var timeSchedule in result)
                {
                    TimeSchedules.Add(new TimeScheduleViewModel(timeSchedule, this));
                }
            });

            // Any load failure is rethrown from this subscriber rather than handled here.
            LoadTimeSchedules.ThrownExceptions.Subscribe(ex =>
            {
                throw ex;
            });


            ToggleNewTimeScheduleForm = ReactiveCommand.Create();
            ToggleNewTimeScheduleForm.Subscribe(a => { IsNewFormVisible = !IsNewFormVisible; });

            // The new schedule takes its name from NewTimeScheduleName and gets one default
            // TimeInterval. The Task from the child's SaveTimeSchedule becomes this command's
            // result, so the command finishes when the save finishes.
            CreateNewTimeSchedule = ReactiveCommand.CreateAsyncTask(a =>
                {
                    TimeSchedule ts = new TimeSchedule() { Name = NewTimeScheduleName };
                    ts.TimeIntervals = new ReactiveList<TimeInterval>();
                    ts.TimeIntervals.Add(new TimeInterval());
                    TimeScheduleViewModel t = new TimeScheduleViewModel(ts, this);
                    return t.SaveTimeSchedule.ExecuteAsyncTask(ts);
                });

            CreateNewTimeSchedule.Subscribe(timeSchedule =>
            {
            });

            // Any create failure is rethrown from this subscriber rather than handled here.
            CreateNewTimeSchedule.ThrownExceptions.Subscribe(ex =>
            {
                throw ex;
            });

            _confirmRemove = new Interaction<string, bool>();

            // The argument is cast with "as", so anything other than a TimeScheduleViewModel
            // arrives as null. The dereference inside RemoveTimeScheduleWithConfirmAsync then
            // throws, and the failure surfaces on ThrownExceptions, whose empty subscriber below
            // absorbs it.
            RemoveTimeSchedule = ReactiveCommand.CreateAsyncTask(async (item) =>
            {

                TimeScheduleViewModel timeScheduleVMItem = item as TimeScheduleViewModel;
                var removedName =
                    await RemoveTimeScheduleWithConfirmAsync(timeScheduleVMItem);

                return removedName;
            }

                );

            RemoveTimeSchedule.Subscribe(a =>
                {
                });

            RemoveTimeSchedule.ThrownExceptions.Subscribe(ex =>
            {
            });
        }


        #region IRoutableViewModel Members
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment
        {
            get
            {
                return "managetimeschedules";
            }
        }
        #endregion

        #region IAttachedSelector Members
        public string SearchText
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
        #endregion

        /// <summary>
        /// Calling this only creates the disposable; the four commands are disposed when that
        /// returned object is itself disposed.
        /// </summary>
        IDisposable Dispose()
        {
            return Disposable.Create(OnDispose);
        }

        void OnDispose()
        {
            LoadTimeSchedules.Dispose();
            ToggleNewTimeScheduleForm.Dispose();
            CreateNewTimeSchedule.Dispose();
            RemoveTimeSchedule.Dispose();
        }


        /// <summary>
        /// The loop starts at startTime and steps 15 minutes until t equals endTime, so endTime
        /// must be reachable in 15-minute steps or the loop does not end. TimeInMinutes is the
        /// offset from startTime in minutes. For example, from midnight, 00:15 gives 15 and 11:45
        /// gives 705.
        /// </summary>
        private List<TimeItem> GetTimeOptions(LocalTime startTime, LocalTime endTime, bool showDefaults = false)
        {
            // A fixed en-US culture keeps the "HH:mm" labels independent of the machine's culture
            // settings.
            IFormatProvider culture = new CultureInfo("EN-us", false);

            List<TimeItem> _times = new List<TimeItem>();
            // The showDefaults flag puts "----" (-1) and "Always" (0) ahead of the times; neither
            // property in this class passes it.
            if (showDefaults)
            {
                _times.Add(new TimeItem() { DisplayName = "----", TimeInMinutes = -1 });
                _times.Add(new TimeItem() { DisplayName = "Always", TimeInMinutes = 0 });
            }
            LocalTime t = startTime;
            do
            {
                TimeItem i = new TimeItem();
                i.DisplayName = t.ToString("HH:mm", culture);
                i.TimeInMinutes = Period.Between(startTime, t, PeriodUnits.Minutes).Minutes;

                // Only the exact midnight and noon entries get a suffix, so only the first item of
                // a list starting at midnight is labeled.
                if (t == LocalTime.Midnight)
                    i.DisplayName = i.DisplayName + " (Midnight)";
                else if (t == LocalTime.Noon)
                    i.DisplayName = i.DisplayName + " (Noon)";

                _times.Add(i);
                t = LocalTime.Add(t, Period.FromMinutes(15));

            } while (t != endTime);

            return _times;
        }


        /// <summary>
        /// The name is read from the wrapped TimeSchedule first. Since remove is set to false, the
        /// provider call is not made and String.Empty is returned; the stored name comes back only
        /// on the branch that calls RemoveTimeScheduleAsync.
        /// </summary>
        public async System.Threading.Tasks.Task<string> RemoveTimeScheduleWithConfirmAsync(TimeScheduleViewModel timeScheduleVM)
        {
            var removedName = timeScheduleVM.TimeSchedule.Name;
            var remove = false;

            if (remove)
            {
                await _timeScheduleProvider.RemoveTimeScheduleAsync(timeScheduleVM.TimeSchedule.TimeScheduleId);
            }
            else
            {
                removedName = String.Empty;
            }

            return removedName;
        }

    }
}
