/*
 * Turns weekday checkboxes, an all-day or specific-time choice and an interval into a seven-field
 * cron string, and parses a cron string back into those settings. The constructor sets
 * InputCronExpression first, which parses the string into the properties before any subscription
 * exists. It then wires reactive subscriptions. A change to any day, the time or the interval
 * rebuilds GeneratedCronExpression. EveryDay and the seven day flags keep each other in step, and
 * the interval type sets IntervalMax and clamps Interval. WhenAnyValue emits the current values on
 * subscribe, so each subscription also runs once against the parsed or default state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;

namespace Sytaro.LandeLin.ViewModels
{
    public class SystemScheduleCronGeneratorViewModel : ReactiveObject, Splat.IEnableLogger
    {
        private bool _editMode;
        private bool _everyDay;
        private bool _mon;
        private bool _tue;
        private bool _wed;
        private bool _thur;
        private bool _fri;
        private bool _sat;
        private bool _sun;
        private bool _allDay;
        /// <summary>
        /// Starts at midnight today; the SpecificDateTime setter keeps _specificTime equal to its
        /// time of day.
        /// </summary>
        private DateTime? _specificDateTime = DateTime.Today;
        private TimeSpan _specificTime;
        private int _interval;
        private int _intervalMax;
        private IntervalType _intervalType;

        private string _inputCronExpression;
        private string _generatedCronExpression;

        public bool EditMode
        {
            get => _editMode;
            set => this.RaiseAndSetIfChanged(ref _editMode, value);
        }

        public bool EveryDay
        {
            get => _everyDay;
            set => this.RaiseAndSetIfChanged(ref _everyDay, value);
        }

        public bool Mon
        {
            get => _mon;
            set => this.RaiseAndSetIfChanged(ref _mon, value);
        }

        public bool Tue
        {
            get => _tue;
            set => this.RaiseAndSetIfChanged(ref _tue, value);
        }

        public bool Wed
        {
            get => _wed;
            set => this.RaiseAndSetIfChanged(ref _wed, value);
        }

        public bool Thur
        {
            get => _thur;
            set => this.RaiseAndSetIfChanged(ref _thur, value);
        }

        public bool Fri
        {
            get => _fri;
            set => this.RaiseAndSetIfChanged(ref _fri, value);
        }

        public bool Sat
        {
            get => _sat;
            set => this.RaiseAndSetIfChanged(ref _sat, value);
        }

        public bool Sun
        {
            get => _sun;
            set => this.RaiseAndSetIfChanged(ref _sun, value);
        }

        public bool AllDay
        {
            get => _allDay;
            set => this.RaiseAndSetIfChanged(ref _allDay, value);
        }

        public DateTime? SpecificDateTime
        {
            get => _specificDateTime;
            set
            {
                this.RaiseAndSetIfChanged(ref _specificDateTime, value);
                // Only the time of day is kept, and null gives midnight. For example, 14:30 gives
                // a SpecificTime of 14:30, which generates "0 30 14 ? * * *".
                SpecificTime = value == null ? TimeSpan.Zero : value.Value.TimeOfDay;
            }
        }

        public TimeSpan SpecificTime
        {
            get => _specificTime;
            set => this.RaiseAndSetIfChanged(ref _specificTime, value);
        }

        public int Interval
        {
            get => _interval;
            set => this.RaiseAndSetIfChanged(ref _interval, value);
        }

        public int IntervalMax
        {
            get => _intervalMax;
            set => this.RaiseAndSetIfChanged(ref _intervalMax, value);
        }

        public ObservableCollection<IntervalType> IntervalTypeOptions { get; }

        public IntervalType SelectedIntervalType
        {
            get => _intervalType;
            set => this.RaiseAndSetIfChanged(ref _intervalType, value);
        }

        public string InputCronExpression
        {
            get => _inputCronExpression;
            set
            {
                this.RaiseAndSetIfChanged(ref _inputCronExpression, value);
                // Each new input string is parsed again into the day, time and interval
                // properties; GeneratedCronExpression is the separate output.
                HydrateFromCronExpression(value);
            }
        }

        public string GeneratedCronExpression
        {
            get => _generatedCronExpression;
            set
            {
                this.RaiseAndSetIfChanged(ref _generatedCronExpression, value);
            }
        }

        public SystemScheduleCronGeneratorViewModel(string cronExpression, bool editMode)
        {
            IntervalTypeOptions = new ObservableCollection<IntervalType>(Enum.GetValues(typeof(IntervalType)).Cast<IntervalType>());
            // Parsing happens here, before the subscriptions below exist.
            InputCronExpression = cronExpression;
            EditMode = editMode;

            // Defaults apply only to a blank expression. A non-blank string with fewer than six
            // fields leaves every property at its zero value.
            if (String.IsNullOrWhiteSpace(cronExpression))
            {
                EveryDay = true;
                AllDay = true;
                IntervalMax = 24;
                Interval = 5;
                SelectedIntervalType = IntervalType.Minutes;
            }

            var weekObservable = this.WhenAnyValue(x => x.EveryDay, x => x.Mon, x => x.Tue, x => x.Wed, x => x.Thur, x => x.Fri, x => x.Sat, x => x.Sun, (everyDay, mon, tue, wed, thur, fri, sat, sun) => Unit.Default)
                .Select(_ => Unit.Default);
            var timeObservable = this.WhenAnyValue(x => x.AllDay, x => x.SpecificTime)
                .Select(_ => Unit.Default);
            var intervalObservable = this.WhenAnyValue(x => x.Interval, x => x.SelectedIntervalType)
                .Select(_ => Unit.Default);
			// All three sources are merged so that any relevant change rebuilds the expression
			// through a single subscriber.
			Observable.Merge(weekObservable, timeObservable, intervalObservable)
                .Subscribe(_ => GeneratedCronExpression = GenerateCronExpression());

            this.WhenAnyValue(x => x.EveryDay)
				.Subscribe(isEveryDay =>
				{
					if (isEveryDay)
					{
                        // Turning EveryDay on checks all seven days. Turning it off leaves the
                        // days as they are.
                        Mon = Tue = Wed = Thur = Fri = Sat = Sun = true;
                    }
                });

            // A change to any day recomputes EveryDay, so it stays true only while all seven are
            // checked.
            this.WhenAnyValue(x => x.Mon, x => x.Tue, x => x.Wed, x => x.Thur, x => x.Fri, x => x.Sat, x => x.Sun)
                .Subscribe(_ => UpdateEveryDay());

            this.WhenAnyValue(x => x.SelectedIntervalType)
                .Subscribe(x =>
                {
                    // Seconds and Minutes cap at 59 and Hours at 24. Because this runs on
                    // subscribe, a parsed interval type also sets IntervalMax.
                    switch (x)
                    {
                        case IntervalType.Seconds:
                            IntervalMax = 59;
                            break;
                        case IntervalType.Minutes:
                            IntervalMax = 59;
                            break;
                        case IntervalType.Hours:
                            IntervalMax = 24;
                            break;
                    }
                    // This clamps Interval after a type switch. For example, moving from Minutes
                    // with 45 to Hours sets Interval to 24.
                    if (Interval > IntervalMax) Interval = IntervalMax;
                });
        }

        private void UpdateEveryDay()
        {
            EveryDay = Mon && Tue && Wed && Thur && Fri && Sat && Sun;
        }

        private string GenerateCronExpression()
        {
            // Field order is seconds, minutes, hours, "?", month, day of week, and one more field.
            // If AllDay is set and no interval branch matches, the result stays empty.
            string cron = "";

            if (AllDay)
            {
                if(SelectedIntervalType == IntervalType.Seconds)
                {
                    // A step in the seconds field fires every Interval seconds. For example, 10
                    // gives "0/10 * * ? * * *".
                    cron = $"0/{Interval} * * ? * * *";
                } 
                else if(SelectedIntervalType == IntervalType.Minutes)
                {
                    cron = $"0 0/{Interval} * ? * * *";
                }
                else if (SelectedIntervalType == IntervalType.Hours)
                {
                    cron = $"0 0 0/{Interval} ? * * *";
                }
            } else
            {
                // Seconds are fixed at 0, and the minutes and hours come from SpecificTime.
                cron = $"0 {SpecificTime.Minutes} {SpecificTime.Hours} ? * * *";
            }

            if (!EveryDay)
            {
                string week = "";
                // Days are added in Monday-to-Sunday order, each followed by a comma.
                if (Mon) week += "MON,";
                if (Tue) week += "TUE,";
                if (Wed) week += "WED,";
                if (Thur) week += "THU,";
                if (Fri) week += "FRI,";
                if (Sat) week += "SAT,";
                if (Sun) week += "SUN,";
                if (week.EndsWith(",")) week = week.TrimEnd(',');

                // This replaces the day-of-week field, the "*" after "? *". For example, Mon and
                // Wed with 14:30 give "0 30 14 ? * MON,WED *". With no day checked, the week
                // string is empty, which leaves two adjacent spaces where that field was.
                cron = cron.Replace("? * *", "? * " + week);
            }

            return cron;
        }

        private void HydrateFromCronExpression(string cronExpression)
        {
            Console.WriteLine("HydrateFromCronExpression " + cronExpression + " ");
            // The string is split on single spaces, and null is treated as an empty string.
            var cronParts = (cronExpression ?? "").Split(' ');

            if (cronParts.Length < 6) return;

            // These backing fields are written directly, so no change is raised for them.
            _allDay = false;
            _everyDay = false;
            Mon = Tue = Wed = Thur = Fri = Sat = Sun = false;

            // The first field starting with "0/" decides the interval type, checked as seconds,
            // then minutes, then hours. For example, "0 0/15 * ? * * *" gives Minutes with an
            // Interval of 15. int.Parse throws if the text after "0/" is not an integer.
            if (cronParts[0].StartsWith("0/"))
            {
                SelectedIntervalType = IntervalType.Seconds;

                Interval = int.Parse(cronParts[0].Substring(2));
                AllDay = true;
            }
            else if (cronParts[1].StartsWith("0/"))
            {
                SelectedIntervalType = IntervalType.Minutes;

                Interval = int.Parse(cronParts[1].Substring(2));
                AllDay = true;
            }
            else if (cronParts[2].StartsWith("0/"))
            {
                SelectedIntervalType = IntervalType.Hours;

                Interval = int.Parse(cronParts[2].Substring(2));
                AllDay = true;
            }
            else
            {
                // Fields 2 and 1 are hours and minutes. Seconds are dropped. A field that is not a
                // number (a wildcard or a step such as "*/15") counts as 0.
                SpecificTime = new TimeSpan(
                    int.TryParse(cronParts[2], out var hours) ? hours : 0, // hours
                    int.TryParse(cronParts[1], out var minutes) ? minutes : 0, // minutes
                    0);
                // The SpecificDateTime setter derives SpecificTime again from this value's time of
                // day, so the two stay equal.
                SpecificDateTime = new DateTime(2000, 1, 1, SpecificTime.Hours, SpecificTime.Minutes, 0);
            }

            // Only field 5 is read for days. A "*" there checks all days through the EveryDay
            // subscription, if it is active.
            if (cronParts[5] == "*")
            {
                Console.WriteLine("HydrateFromCronExpression EveryDay detected ");
                EveryDay = true;
            }
            else
            {
                EveryDay = false;
                // Day abbreviations are matched as substrings. For example, "MON,FRI" checks only
                // Mon and Fri.
                Mon = cronParts[5].Contains("MON");
                Tue = cronParts[5].Contains("TUE");
                Wed = cronParts[5].Contains("WED");
                Thur = cronParts[5].Contains("THU");
                Fri = cronParts[5].Contains("FRI");
                Sat = cronParts[5].Contains("SAT");
                Sun = cronParts[5].Contains("SUN");
            }
        }
    }
}
