/*
 * Drives one row of the door advanced filter editor. It holds an AdvancedFilter and reads the
 * PropertySearchTypeAttribute on the chosen search property to decide which rules are offered and
 * whether the value is entered in a drop-down, a text box, a date picker or not at all. Reactive
 * subscriptions set up in the constructor react to changes of the search property, the picked date
 * and the picked drop-down option, and write the result back into Filter.SearchValue and
 * Filter.SelectedRule. Two commands fetch calendars and time schedules through providers whenever
 * Filter is assigned, and they refill the drop-down options when the current property needs them.
 */
using DynamicData.Binding;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using NLog.LayoutRenderers;
using ReactiveUI;
using Splat;
using Newtonsoft.Json;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using NodaTime;

namespace Sytaro.LandeLin.ViewModels
{
    public class DoorAdvancedFilterViewModel : ReactiveObject
    {
        public ReactiveCommand<Unit, Unit> RemoveFilter { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadCalendars { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<TimeSchedule>> LoadTimeSchedules { get; private set; }

        readonly ITimeScheduleProvider _timeScheduleProvider;
        readonly ICalendarProvider _calendarProvider;
        /// <summary>
        /// Filled by LoadTimeSchedules and created here, so the time schedule handler can enumerate
        /// it, empty, before the first load completes.
        /// </summary>
        private ObservableCollectionExtended<TimeSchedule> _timeSchedules = new ObservableCollectionExtended<TimeSchedule>();
        /// <summary>
        /// Created in the constructor and filled by LoadCalendars, and copied into the drop-down
        /// options when the property is a calendar.
        /// </summary>
        private ObservableCollectionExtended<SimpleKeyValuePair> _calendars;

        /// <summary>
        /// Items shown in the drop-down: the calendars as they are, or each time schedule mapped to
        /// its TimeScheduleId and NameAndOrganizationName.
        /// </summary>
        private ObservableCollectionExtended<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;

        /// <summary>
        /// Each entry pairs the rule's description text with the rule itself, and the list is
        /// rebuilt whenever the search property's type is handled.
        /// </summary>
        private ObservableCollectionExtended<Tuple<string, UsingRule>> _availableUsingRules;
        public AdvancedFilter<DoorSearchableProperties, UsingRule, string> _filter;
        private DateTime? _selectedDate;
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;

        public ObservableCollectionExtended<TimeSchedule> TimeSchedules
        {
            get => _timeSchedules;
            set
            {
                this.RaiseAndSetIfChanged(ref _timeSchedules, value);
            }
        }

        public ObservableCollectionExtended<SimpleKeyValuePair> Calendars
        {
            get => _calendars;
            set
            {
                this.RaiseAndSetIfChanged(ref _calendars, value);
            }
        }
       

        public ObservableCollectionExtended<SimpleKeyValuePair> SelectedPropertyValueOptions
        {
            get => _selectedPropertyValueOptions;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedPropertyValueOptions, value);
            }
        }

        public SimpleKeyValuePair SelectedPropertyValueOption
        {
            get => _selectedPropertyValueOption;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedPropertyValueOption, value);
            }
        }

        public ObservableCollectionExtended<Tuple<string, UsingRule>> AvailableUsingRules
        {
            get => _availableUsingRules;
            set
            {
                this.RaiseAndSetIfChanged(ref _availableUsingRules, value);
            }
        }

        public AdvancedFilter<DoorSearchableProperties, UsingRule, string> Filter
        {
            get => _filter;
            set
            {
                this.RaiseAndSetIfChanged(ref _filter, value);
            }
        }
        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedDate, value);
            }
        }
       
        /// <summary>
        /// The three Show flags are set together by each search-type handler, so one input is
        /// visible, or none for Bool properties.
        /// </summary>
        public bool ShowDropDown
        {
            get => this._showDropDown;
            set
            {
                this.RaiseAndSetIfChanged(ref _showDropDown, value);
            }
        }
        public bool ShowTextBox
        {
            get => _showTextBox;
            set
            {
                this.RaiseAndSetIfChanged(ref _showTextBox, value);
            }
        }
        public bool ShowDatePicker
        {
            get => _showDatePicker;
            set
            {
                this.RaiseAndSetIfChanged(ref _showDatePicker, value);
            }
        }

        
        /// <summary>
        /// Providers not passed in are resolved from the Splat service locator.
        /// </summary>
        public DoorAdvancedFilterViewModel(AdvancedFilter<DoorSearchableProperties, UsingRule, string> filter, DoorAdvancedFilterGroupViewModel parentFilterGroupVM,  ITimeScheduleProvider timeScheduleProvider = null, ICalendarProvider calendarProvider = null)
        {

            _calendarProvider = calendarProvider ?? Locator.Current.GetService<ICalendarProvider>();
            _timeScheduleProvider = timeScheduleProvider ?? Locator.Current.GetService<ITimeScheduleProvider>();
            SelectedPropertyValueOptions = new ObservableCollectionExtended<SimpleKeyValuePair>();
            AvailableUsingRules = new ObservableCollectionExtended<Tuple<string, UsingRule>>();
            _calendars = new ObservableCollectionExtended<SimpleKeyValuePair>();
            Filter = filter;

            // Skip(1) drops the value WhenAnyValue emits on subscribing, so a filter opened with a
            // saved value keeps it, and only a later change of property clears the value and the
            // date. This subscription is made before the type-specific ones below.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Skip(1)
                .Subscribe(x =>
                {
                    this.Filter.SearchValue = string.Empty;
                    this.SelectedDate = null;

                });

            // Nulls, such as the reset above, are ignored, so clearing the date does not write to
            // SearchValue. A picked date is stored as text in the current culture's short date
            // format.
            this.WhenAnyValue(x => x.SelectedDate).Where(x => x.HasValue).Subscribe(x =>
            {
                this.Filter.SearchValue = x.Value.ToShortDateString();
            });

            // WhenAnyValue emits the current property at once, so this handler and the ones below
            // also run during construction for the filter's initial property. A calendar property
            // always gets the first rule offered, which replaces any saved rule, and its drop-down
            // is filled from the calendars loaded so far.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => this.IsPropertyType(PropertySearchType.Calendar, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRules(PropertySearchType.Calendar);
                    if (AvailableUsingRules != null)
                        this.Filter.SelectedRule = AvailableUsingRules[0].Item2;

                    if (_calendars == null)
                    {
                        this.LoadCalendars.Execute();
                    }
                    
                    // The options are rebuilt instead of appended to, so switching between
                    // calendar and time schedule properties does not mix their items.
                    SelectedPropertyValueOptions.Clear();
                    
                    foreach (var calendar in _calendars)
                    {
                        this.SelectedPropertyValueOptions.Add(calendar);
                    }

                    this.ShowDropDown = true;
                    this.ShowTextBox = false;
                    this.ShowDatePicker = false;
                });

            // Same as the calendar branch, except that time schedules are turned into key-value
            // pairs before they are offered.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => this.IsPropertyType(PropertySearchType.TimeSchedule, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRules(PropertySearchType.TimeSchedule);
                    if (AvailableUsingRules != null)
                        this.Filter.SelectedRule = AvailableUsingRules[0].Item2;

                    if (_timeSchedules == null)
                    {
                        this.LoadTimeSchedules.Execute();
                    }

                    SelectedPropertyValueOptions.Clear();
                    foreach (var timeSchedule in _timeSchedules)
                    {
                        this.SelectedPropertyValueOptions.Add(new SimpleKeyValuePair { Key = timeSchedule.TimeScheduleId, Value = timeSchedule.NameAndOrganizationName });
                    }

                    this.ShowDropDown = true;
                    this.ShowTextBox = false;
                    this.ShowDatePicker = false;
                });

            // Text, Bool and DateTime properties keep a saved rule if it applies to the new type,
            // unlike the drop-down types above. IsPropertyType checks whether the attribute's list
            // contains the type, so a property listing several types runs each matching handler in
            // turn.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => this.IsPropertyType(PropertySearchType.Text, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Text);

                    string searchString = this.Filter.SearchValue;

                    this.ShowDropDown = false;
                    this.ShowDatePicker = false;
                    this.ShowTextBox = true;
                });

            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => this.IsPropertyType(PropertySearchType.Bool, x))
                .Subscribe(x =>
                {
                    // Bool properties need no value input, so all three inputs are hidden.
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Bool);

                    this.ShowDropDown = false;
                    this.ShowTextBox = false;
                    this.ShowDatePicker = false;
                });

            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => this.IsPropertyType(PropertySearchType.DateTime, x))
               .Subscribe(x =>
               {
                   LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.DateTime);

                   // A saved value that parses as a date is pushed into SelectedDate. This shows
                   // it in the picker and, through the SelectedDate subscription, rewrites
                   // SearchValue in short date form. Text that does not parse is left as it is,
                   // and the picker stays empty.
                   if (this.Filter.SearchValue != null && this.Filter.SearchValue != string.Empty)
                   {
                       DateTime selectedSearchValue;
                       bool isValidDateTime = DateTime.TryParse(this.Filter.SearchValue, out selectedSearchValue);
                       if (isValidDateTime)
                       {
                           this.SelectedDate = selectedSearchValue;
                       }
                   }

                   this.ShowDropDown = false;
                   this.ShowTextBox = false;
                   this.ShowDatePicker = true;
               });

            // Choosing a drop-down item stores its Key as text; the display Value is not saved.
            this.WhenAnyValue(x => x.SelectedPropertyValueOption).Where(x => x != null)
               .Subscribe(x =>
               {
                   this.Filter.SearchValue = x.Key.ToString();
               });

            // ReactiveCommand.Execute returns a cold observable, so Subscribe is what actually
            // runs the parent's command with this row's Filter.
            this.RemoveFilter = ReactiveCommand.Create(() =>
            {
                parentFilterGroupVM.RemoveFilter.Execute(Filter).Subscribe();
            });

            this.LoadCalendars = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _calendarProvider.GetCalendarsAsKeyValuePairAsync();
            });
            this.LoadCalendars.Subscribe(result =>
            {
                // An empty or null result leaves the previously loaded calendars in place.
                // Calendars and _calendars are the same collection, so the options are copied from
                // the freshly filled list when the current property is a calendar. This covers a
                // load that completes after the property handler ran.
                if (result != null && result.Count() > 0)
                {
                    this.Calendars.Clear();
                    foreach (var ob in result)
                    {
                        this.Calendars.Add(ob);
                    }
                    if (this.IsPropertyType(PropertySearchType.Calendar, this.Filter.SearchProperty))
                    {
                        this.SelectedPropertyValueOptions.Clear();
                        foreach (var calendar in _calendars)
                        {
                            this.SelectedPropertyValueOptions.Add(calendar);
                        }
                    }
                }
            });
            // Observing ThrownExceptions keeps a failed fetch from reaching ReactiveUI's default
            // exception handler, so the error is only logged and the lists keep their contents.
            this.LoadCalendars.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading calendars for Door Advanced Filter", ex);
            });

            this.LoadTimeSchedules = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _timeScheduleProvider.GetAvailableTimeSchedulesAsync();
            });
            // Mirrors the calendar result handler: a non-empty result replaces TimeSchedules and,
            // for a time schedule property, rebuilds the options.
            this.LoadTimeSchedules.Subscribe(result =>
            {
                if (result != null && result.Count() > 0)
                {
                    this.TimeSchedules.Clear();
                    foreach ( var ob in result)
                    {
                        this.TimeSchedules.Add(ob);
                    }
                    if (this.IsPropertyType(PropertySearchType.TimeSchedule, this.Filter.SearchProperty))
                    {
                        this.SelectedPropertyValueOptions.Clear();
                        foreach (var timeSchedule in _timeSchedules)
                        {
                            this.SelectedPropertyValueOptions.Add(new SimpleKeyValuePair { Key = timeSchedule.TimeScheduleId, Value = timeSchedule.NameAndOrganizationName });
                        }
                    }
                }
            });
            this.LoadTimeSchedules.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading time schedules for Door Advanced Filter", ex);
            });
            // Each assignment of Filter starts both loads, including the assignment already made
            // above, because WhenAnyValue emits the current value. InvokeCommand skips an
            // invocation while the command cannot execute, such as while a load is still running.
            this.WhenAnyValue(x => x.Filter)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadTimeSchedules);
            this.WhenAnyValue(x => x.Filter)
                .Select(x => Unit.Default)
                .InvokeCommand(this, x => x.LoadCalendars);

        }

        /// <summary>
        /// Loads the using rules of the property type and keeps the filter's rule when it is one of
        /// them, as a saved filter opens; otherwise the first rule becomes the filter's rule.
        /// </summary>
        private void LoadAvailableUsingRulesKeepingTheRule(PropertySearchType searchType)
        {
            // The rule is read before the list is rebuilt and compared afterwards. For example, a
            // saved rule that applies to Text is kept when switching between two Text properties,
            // but it is replaced by the first DateTime rule when it does not list DateTime.
            var savedRule = Filter.SelectedRule;
            LoadAvailableUsingRules(searchType);
            if (AvailableUsingRules != null && !AvailableUsingRules.Any(r => Equals(r.Item2, savedRule)))
                Filter.SelectedRule = AvailableUsingRules[0].Item2;
        }

        /// <summary>
        /// Loads the UsingRules available for the given search type
        /// </summary>
        /// <param name="searchType">the search type whose using rules are offered</param>
        private void LoadAvailableUsingRules(PropertySearchType searchType)
        {
            // Rules are scanned in enum declaration order, so the first one added, which the
            // callers use as the default, is the earliest declared rule that lists the search
            // type.
            this.AvailableUsingRules.Clear();
            Array values = Enum.GetValues(typeof(UsingRule));
            foreach (Enum value in values)
            {
                PropertySearchTypeAttribute attribute = EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(value);
                if (attribute == null)
                {
                    // break ends the whole scan, not just this value: rules declared after the
                    // first rule without the attribute are never offered.
                    break;
                }

                // A rule that lists the same search type twice is added twice.
                foreach (PropertySearchType searchtype in attribute.PropertySearchType)
                {
                    if (searchtype == searchType)
                    {
                        // The text shown for a rule is what EnumDescriptionTypeConverter converts
                        // it to, paired with the rule value.
                        var valueConverter = new EnumDescriptionTypeConverter(typeof(UsingRule));
                        string description = (string)valueConverter.ConvertTo(value, typeof(string));

                        this.AvailableUsingRules.Add(new Tuple<string, UsingRule>(description, (UsingRule)value));
                    }

                }
            }
        }

        /// <summary>
        /// Reads the PropertySearchTypeAttribute from the property enum value and returns true when
        /// the expected type is among the types it lists, so one property can match several types.
        /// </summary>
        private bool IsPropertyType(PropertySearchType expectedType, DoorSearchableProperties property)
        {
            PropertySearchTypeAttribute attribute = EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(property);
            return attribute.PropertySearchType.Contains(expectedType);

        }



    }
}
