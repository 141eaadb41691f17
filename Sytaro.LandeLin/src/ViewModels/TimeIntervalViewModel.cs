/*
 * Backs an editor for one time interval of a time schedule. The user picks a start from a list
 * that begins with two default entries (TimeInMinutes -2 and -1) followed by clock times every
 * TimeIntervalTime minutes, then picks an end from a list whose TimeInMinutes values are offsets
 * from that start. Selections are written back into the TimeInterval entity as StartTimeMinutes
 * and Duration, where the pairs 0/1440 and 0/0 stand for the -1 and -2 entries, and Save hands
 * that same entity to the schedule provider. Option lists are built on load, for a new interval,
 * and again whenever the optional minutes source raises the grid step, which first rounds the
 * stored times onto the new grid. Removal is allowed only while the provider's cache holds more
 * than one interval for the same schedule.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Aggregation;
using DynamicData.Binding;
using NodaTime;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;
using static Sytaro.LandeLin.Support.TimeIntervalRounding;

namespace Sytaro.LandeLin.ViewModels
{
    public class TimeIntervalViewModel : DisposableReactiveObject, IEnableLogger
    {
        #region Fields

        /// <summary>
        /// Start choices; replaced with a new collection on load and by the default builders, but
        /// cleared and refilled in place when the grid step changes.
        /// </summary>
        private DynamicData.Binding.ObservableCollectionExtended<TimeItem> _startTimeOptions;
        /// <summary>
        /// End choices whose TimeInMinutes values are offsets from the selected start, so they
        /// compare directly with Duration.
        /// </summary>
        private DynamicData.Binding.ObservableCollectionExtended<TimeItem> _endTimeOptions;
        /// <summary>
        /// The entity being edited; the selection handlers change its StartTimeMinutes and Duration
        /// directly.
        /// </summary>
        private TimeInterval _timeInterval;
        private TimeItem _selectedStartTimeOption;
        private TimeItem _selectedEndTimeOption;
        private readonly ObservableAsPropertyHelper<bool> _enableEndTimeOption;
        private bool _isEditing;
        /// <summary>
        /// Live count of intervals sharing this interval's schedule; it decides whether removal is
        /// allowed.
        /// </summary>
        private ObservableAsPropertyHelper<int> _intervalCount;
        private ITimeScheduleProvider _timeScheduleProvider;
        
        #endregion

        #region ViewModel Properties

        public DynamicData.Binding.ObservableCollectionExtended<TimeItem> StartTimeOptions
        {
            get => _startTimeOptions;
            set => this.RaiseAndSetIfChanged(ref _startTimeOptions, value);
        }

        public DynamicData.Binding.ObservableCollectionExtended<TimeItem> EndTimeOptions
        {
            get => _endTimeOptions;
            set => this.RaiseAndSetIfChanged(ref _endTimeOptions, value);
        }

        public TimeInterval TimeInterval
        {
            get => _timeInterval;
            set => this.RaiseAndSetIfChanged(ref _timeInterval, value);
        }

        public TimeItem SelectedStartTimeOption
        {
            get => _selectedStartTimeOption;
            set => this.RaiseAndSetIfChanged(ref _selectedStartTimeOption, value);
        }

        public TimeItem SelectedEndTimeOption
        {
            get => _selectedEndTimeOption;
            set => this.RaiseAndSetIfChanged(ref _selectedEndTimeOption, value);
        }

        /// <summary>
        /// True only when the selected start is a clock time, not one of the two default entries.
        /// </summary>
        public bool EnableEndTimeOption => _enableEndTimeOption.Value;

        public bool IsEditing
        {
            get => _isEditing;
            set => this.RaiseAndSetIfChanged(ref _isEditing, value);
        }

        /// <summary>
        /// Grid step in minutes. The constructor can write this field directly through TryParse,
        /// which bypasses change notification.
        /// </summary>
        private int _timeIntervalTime = 15;

        protected int TimeIntervalTime
        {
            get => _timeIntervalTime;
            set => this.RaiseAndSetIfChanged(ref _timeIntervalTime, value);
        }

        public int IntervalCount => _intervalCount.Value;

        #endregion

        #region Commands

        /// <summary>
        /// Enabled only while IntervalCount is above 1, so a schedule's last interval cannot be
        /// deleted here.
        /// </summary>
        public ReactiveCommand<Unit, Unit> RemoveTimeIntervalFromTimeSchedule { get; set; }

        public ReactiveCommand<Unit, Unit> BuildDefaultTimeOptions { get; set; }

        public ReactiveCommand<Unit, Unit> Save { get; set; }

        /// <summary>
        /// Runs BuildEndTimeOptions for the start option passed in; it is invoked on every change
        /// of SelectedStartTimeOption.
        /// </summary>
        public ReactiveCommand<TimeItem, Unit> BuildEndTimeOptionsCommand { get; }

        #endregion

        #region Constructors
        public TimeIntervalViewModel(TimeInterval timeInterval, bool editMode
            , ITimeScheduleProvider timeScheduleProvider = null
            , IObservable<int> timeIntervalMinutesSource = null
            )
        {
            this.Log().Debug("TimeIntervalViewModel constructor");
            // An injected provider takes precedence over the one registered with the Splat
            // locator.
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            TimeInterval = timeInterval;
            
            IsEditing = editMode;
            StartTimeOptions = new DynamicData.Binding.ObservableCollectionExtended<TimeItem>();
            EndTimeOptions = new DynamicData.Binding.ObservableCollectionExtended<TimeItem>();

            BuildEndTimeOptionsCommand = ReactiveCommand.Create<TimeItem>(BuildEndTimeOptions);

            // Counts the provider's cached intervals whose TimeScheduleId matches, updating as the
            // cache changes; the filter reads the constructor argument, so it stays bound to that
            // schedule.
            var intervalCountObservable = _timeScheduleProvider.AllTimeIntervalCache
                .Connect().Filter(x => x.TimeScheduleId == timeInterval.TimeScheduleId)
                                            .Count();

            intervalCountObservable.Subscribe(x => { this.Log().Debug($"inner interval count {x}"); }).DisposeWith(Disposables);

            // IntervalCount updates are delivered on the UI thread; canRemove below reads this
            // property.
            _intervalCount = intervalCountObservable.ObserveOn(RxApp.MainThreadScheduler)
                                                    .ToProperty(this, x => x.IntervalCount).DisposeWith(Disposables);

            if (timeIntervalMinutesSource == null)
            {
                // With no step source, the step comes from app settings. A missing or non-numeric
                // setting makes TryParse store 0, which the next check turns into 15; a setting of
                // "30" gives a 30-minute grid.
                Int32.TryParse(ConfigurationManager.AppSettings["CustomTimeIntervalTime"], out _timeIntervalTime);
                if (_timeIntervalTime == 0)
                    TimeIntervalTime = 15;
            }
            else
            {
                // Captured by the subscription to tell the first emitted step apart from later
                // ones; starting at 0 means the first value never counts as a swap.
                var previousInterval = 0;
                timeIntervalMinutesSource
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(newInterval =>
                    {
                        // Remember whether this was a real swap, not just the first value.
                        var wasGranularitySwap =
                            previousInterval > 0 && newInterval > previousInterval;
                        previousInterval = newInterval;

                        // Set before the rebuild because GetOptionsStep reads TimeIntervalTime.
                        TimeIntervalTime = newInterval;

                        // Re-snap this interval's own stored values to the new grid.
                        // Skipped on the first value, so loading alone never modifies stored times.
                        if (wasGranularitySwap &&
                            TimeInterval != null &&
                            TimeInterval.Duration != 0 &&
                            TimeInterval.Duration != 1440)
                        {
                            // Duration 0 and 1440 are excluded above because they encode the two
                            // default entries and must stay exact. The end is derived before
                            // rounding so start and end snap to the grid independently, and the
                            // new Duration is their difference.
                            var originalStart = TimeInterval.StartTimeMinutes;
                            var originalEnd = originalStart + TimeInterval.Duration;

                            var roundedStart = TimeIntervalRounding.RoundToNearest(originalStart, newInterval);
                            var roundedEnd = TimeIntervalRounding.RoundToNearest(originalEnd, newInterval);

                            TimeInterval.StartTimeMinutes = roundedStart;
                            TimeInterval.Duration = roundedEnd - roundedStart;
                            // A rounded end earlier than the rounded start means the span crosses
                            // midnight, so 1440 is added to keep Duration a forward length.
                            if (TimeInterval.Duration < 0)
                                TimeInterval.Duration += 1440;
                        }

                        // Runs for every emitted step, including the first, so the lists follow
                        // the current grid.
                        RebuildTimeOptionsForCurrentInterval();
                    }).DisposeWith(Disposables);
            }

            _timeInterval = timeInterval;

            // Sends the current TimeInterval, which already carries whatever StartTimeMinutes and
            // Duration the selection handlers wrote into it.
            Save = ReactiveCommand.CreateFromTask(() => { return _timeScheduleProvider.UpdateTimeIntervalAsync(TimeInterval); });

            Save.Subscribe(_ => { this.Log().Debug("Time interval saved"); });

            // IntervalCount > 1

            var canRemove = this.WhenAnyValue(x => x.IntervalCount, c => c > 1);

            // Execution is gated by canRemove and results are delivered on the UI scheduler.
            RemoveTimeIntervalFromTimeSchedule = ReactiveCommand.CreateFromTask(async _ => {

                await _timeScheduleProvider.DeleteTimeIntervalAsync(TimeInterval.TimeIntervalId);
                return await Task.Run(() =>
                {
                    return Unit.Default;
                });
            }, canRemove, RxApp.MainThreadScheduler
            );

            RemoveTimeIntervalFromTimeSchedule.ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => {
                this.Log().Info("Removed Time Interval");
            });
            // ReactiveCommand reports failures through ThrownExceptions; a failed delete is only
            // logged here.
            RemoveTimeIntervalFromTimeSchedule.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing time interval", ex));

            // Used for intervals that are not stored yet. It installs a fresh start list at the
            // configured step, default entries first.
            BuildDefaultTimeOptions = ReactiveCommand.CreateFromTask(_ => {
                StartTimeOptions = new DynamicData.Binding.ObservableCollectionExtended<TimeItem>();
                var options = GetTimeOptions(LocalTime.Midnight, LocalTime.Midnight, TimeIntervalTime, true);
                foreach (var option in options)
                {
                    StartTimeOptions.Add(option);
                }
                // Assigns the backing field, so no change notification is raised: the end-option
                // builder and EnableEndTimeOption do not react to this preselection of the -2
                // entry.
                _selectedStartTimeOption = StartTimeOptions.FirstOrDefault(o => o.TimeInMinutes == -2);

                return Task.Run(() => { return Unit.Default; });
            });

            // WhenAnyValue emits the current value at subscription and on each later assignment
            // through the property; the initial null is skipped by BuildEndTimeOptions.
            this.WhenAnyValue(x => x.SelectedStartTimeOption)
                .InvokeCommand(this, x => x.BuildEndTimeOptionsCommand);

            this.WhenAnyValue(x => x.SelectedStartTimeOption)
                .Subscribe(x =>
                {
                    Console.WriteLine("SelectedStartTimeOption Changed");
                }).DisposeWith(Disposables);


            // Reacts only when the EndTimeOptions property is reassigned, not to Add or Clear on
            // the same collection, and only if the assigned collection already holds items at that
            // moment.
            this.WhenAnyValue(x => x.EndTimeOptions)
                .Where(x => x != null && x.Count > 0)
                .Subscribe((options) =>
                {
                    // Duration is folded modulo 1440 because end options are offsets in [0, 1440):
                    // a full 1440 maps to 0, the first end option, which lies at the start time
                    // itself.
                    var timeOption = (TimeInterval.Duration) % 1440;

                    if (TimeInterval.Duration > 0)
                    {

                        var filteredOptions = options.Where(x => x != null).ToList();
                        if (filteredOptions.Count == 0)
                            return;
                        var option = filteredOptions.FirstOrDefault(x => x.TimeInMinutes == timeOption);
                        if (option != null)
                        {
                            SelectedEndTimeOption = option;
                            Console.WriteLine($"Found End Option {SelectedEndTimeOption.TimeInMinutes}");
                        }
                        else
                        {
                            // With no exact match the closest offset wins; for a 50-minute
                            // duration on a 15-minute grid, offsets 45 and 60 are 5 and 10 away,
                            // so 45 is chosen.
                            var nearestOption = filteredOptions
                                .OrderBy(o => Math.Abs(o.TimeInMinutes - timeOption))
                                .FirstOrDefault();

                            SelectedEndTimeOption = nearestOption ?? filteredOptions.Last();
                            Console.WriteLine($"Nearest End Option {SelectedEndTimeOption.TimeInMinutes}");
                        }

                        Console.WriteLine($"SelectedEndTimeOption.TimeInMinutes {SelectedEndTimeOption.TimeInMinutes}");
                    }
                }).DisposeWith(Disposables);

            // Fires for a stored interval (positive id), including at once during construction
            // since WhenAnyValue emits the current value. It rebuilds both lists and maps the
            // stored StartTimeMinutes and Duration back onto options.
            this.WhenAnyValue(x => x.TimeInterval.TimeIntervalId)
                .Where(x => x > 0)
                .Subscribe(x =>
                {
                    Console.WriteLine("TimeInterval Loaded...");

                    // Use 1-minute granularity for the options where the rounding rule requires it.
                    var startTimeOptionsInterval = GetOptionsStep();
                    
                    StartTimeOptions = new DynamicData.Binding.ObservableCollectionExtended<TimeItem>();
                    var options = GetTimeOptions(LocalTime.Midnight, LocalTime.Midnight, startTimeOptionsInterval, true);

                    foreach (var option in options)
                    {
                        if (option != null)
                            StartTimeOptions.Add(option);
                    }

                    // The pairs 0/1440 and 0/0 are the stored forms of the -1 and -2 default
                    // entries, which have no end option.
                    if (TimeInterval.StartTimeMinutes == 0 && TimeInterval.Duration == 1440)
                    {
                        SelectedStartTimeOption = StartTimeOptions.FirstOrDefault(o => o.TimeInMinutes == -1); // "Always"
                    }
                    else if (TimeInterval.StartTimeMinutes == 0 && TimeInterval.Duration == 0)
                    {
                        SelectedStartTimeOption = StartTimeOptions.FirstOrDefault(o => o.TimeInMinutes == -2);
                    }
                    else
                    {
                        var filteredStartTimeOptions = StartTimeOptions.Where(o => o != null).ToList();

                        var option = filteredStartTimeOptions.FirstOrDefault(o => o.TimeInMinutes == TimeInterval.StartTimeMinutes);

                        if (option == null)
                        {
                            // A stored start off the grid selects the nearest option; on a
                            // 15-minute grid, 130 is 10 from 120 and 5 from 135, so 135 is chosen.
                            // Ties keep the earlier option because OrderBy is stable.
                            option = filteredStartTimeOptions
                                .OrderBy(o => Math.Abs(o.TimeInMinutes - TimeInterval.StartTimeMinutes)).FirstOrDefault();
                        }

                        // Assigning here also triggers BuildEndTimeOptionsCommand through the
                        // earlier subscription; the block below then replaces EndTimeOptions with
                        // a list built from the stored start.
                        SelectedStartTimeOption = option;
                        Console.WriteLine($"TimeInterval Loaded: SelectedStartTimeOption TimeInMinutes {SelectedStartTimeOption?.TimeInMinutes}");
                        EndTimeOptions = new DynamicData.Binding.ObservableCollectionExtended<TimeItem>();
                        // Offsets are taken from the stored StartTimeMinutes, so each
                        // TimeInMinutes is a duration comparable with TimeInterval.Duration.
                        options = GetTimeOptions(TimeInterval.StartTimeMinutes, startTimeOptionsInterval);

                        foreach (var endOption in options)
                        {
                            if (endOption != null)
                                EndTimeOptions.Add(endOption);
                        }

                        if (EndTimeOptions.Count > 0)
                        {
                            var filteredEndOptions = EndTimeOptions.Where(o => o != null).ToList();

                            SelectedEndTimeOption = filteredEndOptions
                                .OrderBy(o => Math.Abs(o.TimeInMinutes - TimeInterval.Duration)).FirstOrDefault() ?? filteredEndOptions.FirstOrDefault();
                        }
                        else
                        {
                            Console.WriteLine("ERROR: EndTimeOptions is empty!");
                        }
                    }
                }).DisposeWith(Disposables);
            //Force reload
            this.WhenAnyValue(x => x.TimeInterval)
                .Skip(1)
                .Where(x => x == null)
                .Subscribe(x =>
                {
                    // Runs only when TimeInterval is later set to null, skipping the initial
                    // value, and restores the default start list at the configured step.
                    StartTimeOptions = new DynamicData.Binding.ObservableCollectionExtended<TimeItem>();
                    var options = GetTimeOptions(LocalTime.Midnight, LocalTime.Midnight, TimeIntervalTime, true);
                    foreach (var option in options)
                    {
                        StartTimeOptions.Add(option);
                    }
                    // Assigns the backing field without notification, so the -1 entry is
                    // preselected without running the end-option builder.
                    _selectedStartTimeOption = StartTimeOptions.FirstOrDefault(o => o.TimeInMinutes == -1); // "Always" as default

                });

            // Every clock-time end selection writes the span back, into the timeInterval object
            // passed to the constructor. Because WhenAnyValue emits on subscribe, an end option
            // already chosen during loading is written back at once.
            this.WhenAnyValue(x => x.SelectedEndTimeOption)
                .Where(x => x != null && x.IsDefault == false)
                .Subscribe(x =>
                {
                    // Period.Between on two LocalTime values is negative when the end is earlier
                    // in the day, so 1440 is added: start 22:00 and end 01:30 give -1230, stored
                    // as 210. Equal times give 0, stored as 1440, a full day.
                    var duration = Period.Between(SelectedStartTimeOption.LocalTime, SelectedEndTimeOption.LocalTime, PeriodUnits.Minutes);
                    if (duration.Minutes > 0)
                        timeInterval.Duration = (int)duration.Minutes;
                    else
                        timeInterval.Duration = (int)duration.Minutes + 1440;

                    // The start is re-derived from the selected option's clock time, so a snapped
                    // start replaces the stored one.
                    var startTime = Period.Between(LocalTime.Midnight, SelectedStartTimeOption.LocalTime, PeriodUnits.Minutes);

                    timeInterval.StartTimeMinutes = (int)startTime.Minutes;
                });

            // Gates the end-time drop-down.
            _enableEndTimeOption = this.WhenAnyValue(x => x.SelectedStartTimeOption,
                (t) => t != null && t.IsDefault == false) //Enables drop down of end time options
                .ToProperty(this, x => x.EnableEndTimeOption);

            // Ids below 1 mark an interval not yet stored, which the load subscription filters
            // out, so the default start list is built here. Execute returns an observable that
            // must be subscribed for the command to run.
            if (timeInterval.TimeIntervalId < 1)
            {
                BuildDefaultTimeOptions.Execute().Subscribe();
            }
        }

        /// <summary>
        /// Clears and refills the existing collections in place rather than replacing them. It
        /// uses the same step as on load, including the 1-minute case.
        /// </summary>
        private void RebuildTimeOptionsForCurrentInterval()
        {
            // With no interval there is nothing to map, and both lists keep their current items.
            if (TimeInterval == null) return;

            // Rebuild StartTimeOptions for the new granularity.
            var step = GetOptionsStep();
            // Clearing keeps the same collection instances bound to the view, and the
            // EndTimeOptions reassignment handler stays silent.
            StartTimeOptions.Clear();
            var options = GetTimeOptions(LocalTime.Midnight, LocalTime.Midnight, step, true);
            // Defensive filter: guarantees no null item ever reaches the binding.
            var filteredStartOptions = options?.Where(t => t != null).ToList() ?? new List<TimeItem>();
            foreach (var o in filteredStartOptions) StartTimeOptions.Add(o);

            // Same default mappings as on load, except the end selection is cleared explicitly
            // since the defaults have no end.
            if (TimeInterval.StartTimeMinutes == 0 && TimeInterval.Duration == 1440)
            {
                SelectedStartTimeOption = filteredStartOptions.FirstOrDefault(o => o.TimeInMinutes == -1); // "Always"
                SelectedEndTimeOption = null;
            }
            else if (TimeInterval.StartTimeMinutes == 0 && TimeInterval.Duration == 0)
            {
                SelectedStartTimeOption = filteredStartOptions.FirstOrDefault(o => o.TimeInMinutes == -2); // "Time Schedule Display Name"
                SelectedEndTimeOption = null;
            }
            else
            {
                // Re-target the persisted StartTimeMinutes onto the new grid.
                SelectedStartTimeOption =
                    filteredStartOptions.FirstOrDefault(o => o.TimeInMinutes == TimeInterval.StartTimeMinutes)
                    ?? filteredStartOptions.OrderBy(o => Math.Abs(o.TimeInMinutes - TimeInterval.StartTimeMinutes)).FirstOrDefault();

                // Rebuild EndTimeOptions relative to that new start.
                EndTimeOptions.Clear();
                // End offsets again start at the stored StartTimeMinutes and use the same step as
                // the start list.
                var endOptions = GetTimeOptions(TimeInterval.StartTimeMinutes, step);
                var filteredEndOptions = endOptions?.Where(t => t != null).ToList() ?? new List<TimeItem>();
                foreach (var o in filteredEndOptions) EndTimeOptions.Add(o);

                if (filteredEndOptions.Count > 0)
                {
                    // Re-target the persisted Duration onto the new grid.
                    SelectedEndTimeOption = filteredEndOptions
                        .OrderBy(o => Math.Abs(o.TimeInMinutes - TimeInterval.Duration)).FirstOrDefault()
                           ?? filteredEndOptions.FirstOrDefault();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns 1 for a real span (Duration neither 0 nor 1440) when
        /// ShouldUseOneMinuteGranularity accepts the interval, otherwise the grid step; the two
        /// default encodings always get the grid step.
        /// </summary>
        private int GetOptionsStep()
        {
            return (TimeInterval != null && TimeInterval.Duration != 0 && TimeInterval.Duration != 1440 &&
                    ShouldUseOneMinuteGranularity(new TimeInterval[] { TimeInterval }))
                ? 1 : TimeIntervalTime;
        }

        /// <summary>
        /// Builds options over a full day beginning startTimeInMinutes after midnight. Adding 24
        /// hours to a LocalTime wraps to the same time of day, so start and end are equal and the
        /// loop below runs only because it is a do-while.
        /// </summary>
        private static System.Collections.Generic.List<TimeItem> GetTimeOptions(int startTimeInMinutes, int timeIntervalTime, bool showDefaults = false)
        {
            var startTime = LocalTime.Midnight.Plus(Period.FromMinutes(startTimeInMinutes));
            var endTime = startTime.Plus(Period.FromHours(24));

            return GetTimeOptions(startTime, endTime, timeIntervalTime, showDefaults);
        }
        
        /// <summary>
        /// Emits one item per step from startTime until stepping lands exactly on endTime; with
        /// equal start and end the step has to divide 1440 for the loop to finish. A 15-minute step
        /// gives 96 clock items, plus the two default entries when showDefaults is set.
        /// </summary>
        private static System.Collections.Generic.List<TimeItem> GetTimeOptions(LocalTime startTime, LocalTime endTime, int timeIntervalTime, bool showDefaults = false)
        {
            var cultureInfo = TranslationSource.Instance.CurrentCulture;
            var options = new System.Collections.Generic.List<TimeItem>();
            if (showDefaults)
            {
                // Default entries come first, -2 before -1, and carry IsDefault so the handlers
                // treat them as markers instead of clock times.
                options.Add(new TimeItem()
                {
                    DisplayName = Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeScheduleDisplayName__", TranslationSource.Instance.CurrentCulture),
                    TimeInMinutes = -2,
                    IsDefault = true
                });

                options.Add(new TimeItem()
                {
                    DisplayName = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Always", TranslationSource.Instance.CurrentCulture),
                    TimeInMinutes = -1,
                    IsDefault = true
                });
            }

            var localTime = startTime;

            do
            {
                // Offset from the start time, folded into [0, 1440).
                var timeInMinutes = (int)Period.Between(startTime, localTime, PeriodUnits.Minutes).Minutes;
                if (timeInMinutes < 0) timeInMinutes += 1440;

                var timeItem = new TimeItem
                {
                    DisplayName = localTime.ToString(@"HH:mm", cultureInfo),
                    TimeInMinutes = timeInMinutes,
                    LocalTime = localTime,
                    IsDefault = false
                };

                // Midnight and noon get a translated label; other times get their 12-hour form in
                // parentheses, such as "14:30 (02:30 PM)" in an English culture.
                if (localTime == LocalTime.Midnight)
                    timeItem.DisplayName += $" {Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeScheduleMidnight", TranslationSource.Instance.CurrentCulture)}";
                else if (localTime == LocalTime.Noon)
                    timeItem.DisplayName += $" {Sytaro.Core.Properties.Resources.ResourceManager.GetString("TimeScheduleNoon", TranslationSource.Instance.CurrentCulture)}";
                else
                    timeItem.DisplayName += localTime.ToString(" (hh:mm tt)", cultureInfo);

                options.Add(timeItem);
                
                localTime = localTime.Plus(Period.FromMinutes(timeIntervalTime));
            } while (localTime != endTime);

            return options;
        }

        /// <summary>
        /// Derives the end time options from the selected start time option and the current interval.
        /// </summary>
        private void BuildEndTimeOptions(TimeItem selectedOption)
        {
            // A null start, such as the initial WhenAnyValue emission, leaves the lists and the
            // interval untouched.
            if (selectedOption == null)
            {
                Console.WriteLine($"Building end options... SelectedStartTimeOption is Empty. Skipping...");
                return;
            }

            Console.WriteLine($"Building end options... SelectedStartTimeOption.TimeInMinutes {selectedOption.TimeInMinutes}");
            // Cleared in place, so the EndTimeOptions reassignment handler is not triggered.
            EndTimeOptions.Clear();

            // Choosing a default entry writes its encoding into the interval directly and leaves
            // the end list empty.
            if (selectedOption.IsDefault)
            {
                SelectedEndTimeOption = null;

                if (selectedOption.TimeInMinutes == -1) // "Always" — a full 24h span.
                {
                    TimeInterval.StartTimeMinutes = 0;
                    TimeInterval.Duration = 1440;
                }
                else if (selectedOption.TimeInMinutes == -2)
                {
                    TimeInterval.StartTimeMinutes = 0;
                    TimeInterval.Duration = 0;
                }
                return;
            }

            Console.WriteLine($"   adding EndTimeOptions");
            // Defensive filter: skip any null End time options (same pattern as StartTimeOptions).
            var options = GetTimeOptions(selectedOption.LocalTime, selectedOption.LocalTime.PlusHours(24), GetOptionsStep());
            {
                foreach (var option in options)
                {
                    if (option != null)
                        EndTimeOptions.Add(option);
                }
                if(EndTimeOptions.Count() > 0) 
                {
                    var filtered = EndTimeOptions.Where(o => o != null).ToList();
                    // Keeps the stored Duration if the grid contains it, else the nearest offset:
                    // Duration 90 from an 08:00 start on a 15-minute grid selects 09:30. This
                    // assignment triggers the write-back handler that recomputes Duration and
                    // StartTimeMinutes.
                    SelectedEndTimeOption = filtered
                        .OrderBy(o => Math.Abs(o.TimeInMinutes - TimeInterval.Duration)).FirstOrDefault()
                            ?? filtered.FirstOrDefault();
                }
            }
        }

       
        #endregion

        #region Dispose
        /// <summary>
        /// Delegates to the base class, from which the Disposables container used by the
        /// constructor's DisposeWith calls is inherited.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {}
        }
        #endregion
    }
}
