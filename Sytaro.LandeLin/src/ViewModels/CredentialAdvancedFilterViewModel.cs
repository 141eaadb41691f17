/*
 * Backs one row of a credential advanced filter: it edits an AdvancedFilter's search property,
 * rule and value, and decides which value editor the view shows. When Filter.SearchProperty
 * changes, handlers chosen by that property's PropertySearchTypeAttribute reload the rules allowed
 * for its type, settle the selected rule and switch on at most one of the text box, date picker or
 * drop-down. Picks from the date picker or drop-down are written back into Filter.SearchValue as
 * strings. Users are fetched asynchronously through an IUserProvider and copied into the drop-down
 * options while a User property is chosen. Removal of the row is handed to the owning group view
 * model.
 */
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Windows.Controls;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    public class CredentialAdvancedFilterViewModel : ReactiveObject
    {
        private ITimeScheduleProvider _timeScheduleProvider;
        private ICalendarProvider _calendarProvider;
        private IUserProvider _userProvider;
        private CredentialAdvancedFilterGroupViewModel _credentialAdvancedFilterGroupVM;

        private CustomObservableCollection<SimpleKeyValuePair> _timeSchedules;
        private CustomObservableCollection<SimpleKeyValuePair> _calendars;
        /// <summary>
        /// Source list for the drop-down editor; the chosen entry's Key, turned into a string,
        /// becomes Filter.SearchValue.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;
        private CustomObservableCollection<Tuple<string, UsingRule>> _availableUsingRules;
        private AdvancedFilter<CredentialSearchableProperties, UsingRule, string> _filter;
        private DateTime? _selectedDate;
        /// <summary>
        /// Cache of users filled by LoadUsersCommand and kept across property changes, so switching
        /// back to a User property reuses it when it is not empty.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _users;
        /// <summary>
        /// The three Show flags select the value editor; each handler below sets all three, and
        /// Bool properties leave every one off.
        /// </summary>
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;
        public CredentialAdvancedFilterGroupViewModel CredentialAdvancedFilterGroupVM
        {
            get => _credentialAdvancedFilterGroupVM;
            set => this.RaiseAndSetIfChanged(ref _credentialAdvancedFilterGroupVM, value);
        }

        public CustomObservableCollection<SimpleKeyValuePair> TimeSchedules
        {
            get => _timeSchedules;
            set => this.RaiseAndSetIfChanged(ref _timeSchedules, value);
        }
        public CustomObservableCollection<SimpleKeyValuePair> Calendars
        {
            get => _calendars;
            set => this.RaiseAndSetIfChanged(ref _calendars, value);
        }

        public CustomObservableCollection<SimpleKeyValuePair> SelectedPropertyValueOptions
        {
            get => _selectedPropertyValueOptions;
            set => this.RaiseAndSetIfChanged(ref _selectedPropertyValueOptions, value);
        }

        public SimpleKeyValuePair SelectedPropertyValueOption
        {
            get => _selectedPropertyValueOption;
            set => this.RaiseAndSetIfChanged(ref _selectedPropertyValueOption, value);
        }

        public CustomObservableCollection<Tuple<string, UsingRule>> AvailableUsingRules
        {
            get => _availableUsingRules;
            set => this.RaiseAndSetIfChanged(ref _availableUsingRules, value);
        }

        public AdvancedFilter<CredentialSearchableProperties, UsingRule, string> Filter
        {
            get => _filter;
            set => this.RaiseAndSetIfChanged(ref _filter, value);
        }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set => this.RaiseAndSetIfChanged(ref _selectedDate, value);
        }

        public CustomObservableCollection<SimpleKeyValuePair> Users
        {
            get => _users;
            set => this.RaiseAndSetIfChanged(ref _users, value);
        }

        public bool ShowDropDown
        {
            get => _showDropDown;
            set => this.RaiseAndSetIfChanged(ref _showDropDown, value);
        }

        public bool ShowTextBox
        {
            get => _showTextBox;
            set => this.RaiseAndSetIfChanged(ref _showTextBox, value);
        }

        public bool ShowDatePicker
        {
            get => _showDatePicker;
            set => this.RaiseAndSetIfChanged(ref _showDatePicker, value);
        }


        #region Commands

        public ReactiveCommand<Unit, Unit> RemoveFilter { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadUsersCommand { get; private set; }
        
        #endregion

        /// <summary>
        /// Subscriptions run in the order written, and each WhenAnyValue fires once at once with
        /// the current value, so the collections must exist before the first subscription.
        /// </summary>
        public CredentialAdvancedFilterViewModel(AdvancedFilter<CredentialSearchableProperties, UsingRule, string> filter, CredentialAdvancedFilterGroupViewModel credentialAdvancedFilterGroupViewModel, IUserProvider userProvider = null)
        {
            // An injected provider wins; with null the Splat locator is asked, and if that yields
            // nothing the later load throws, which surfaces through ThrownExceptions and is
            // logged.
            _userProvider = userProvider
                            ?? Locator.Current.GetService<IUserProvider>();

            Filter = filter;
            CredentialAdvancedFilterGroupVM = credentialAdvancedFilterGroupViewModel;
            SelectedPropertyValueOptions = new CustomObservableCollection<SimpleKeyValuePair>();
            AvailableUsingRules = new CustomObservableCollection<Tuple<string, UsingRule>>(); 
            Users = new CustomObservableCollection<SimpleKeyValuePair>();

            // Skip(1) drops the value present at construction, so a saved filter keeps its
            // SearchValue and date; only later property changes clear them.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Skip(1)
                .Subscribe(x =>
                {
                    Filter.SearchValue = string.Empty;
                    SelectedDate = null;
                });
                
            // Null dates are ignored, so clearing SelectedDate on a property change does not
            // overwrite SearchValue; a picked date is stored in the current culture's short date
            // form.
            this.WhenAnyValue(x => x.SelectedDate)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    Filter.SearchValue = x.Value.ToShortDateString();
                });

            // Because WhenAnyValue emits the current property at subscription, the matching
            // handler here also runs once during construction and sets up the editors for the
            // filter as it arrives.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Text, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Text);
                    ShowDropDown = false;
                    ShowDatePicker = false;
                    ShowTextBox = true;
                });

            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Number, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Number);
                    ShowDropDown = false;
                    ShowDatePicker = false;
                    ShowTextBox = true;
                });

            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Bool, x))
                .Subscribe(x =>
                {
                    // Bool properties need no value input, so all editors are hidden and only the
                    // rule carries the condition.
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Bool);
                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = false;
                });

            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.DateTime, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.DateTime);

                    if (Filter.SearchValue != null && Filter.SearchValue != string.Empty)
                    {
                        if (DateTime.TryParse(Filter.SearchValue, out var date))
                        {
                            SelectedDate = date;
                        }
                    }
                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = true;
                });


            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.User, x))
                .Subscribe(x =>
                {
                    // User properties do not keep a previous rule: the first allowed rule is
                    // always selected.
                    LoadAvailableUsingRules(PropertySearchType.User);
                    if (AvailableUsingRules != null) Filter.SelectedRule = AvailableUsingRules[0].Item2;

                    // During construction this handler runs before LoadUsersCommand is assigned
                    // below, so the null check skips the load then; the initial load comes from
                    // the Filter trigger at the end of the constructor.
                    if (Users.Count == 0 && LoadUsersCommand != null)
                    {
                        LoadUsersCommand.Execute().Subscribe();
                    }

                    // Copies whatever users are cached now; if a load is still running, its result
                    // handler refills these options when it completes.
                    SelectedPropertyValueOptions.Clear();
                    foreach (var cal in Users)
                    {
                        SelectedPropertyValueOptions.Add(cal);
                    }
                    ShowDropDown = true;
                    ShowTextBox = false;
                    ShowDatePicker = false;

                });

            // Null is skipped so clearing the drop-down selection leaves the last SearchValue in
            // place.
            this.WhenAnyValue(x => x.SelectedPropertyValueOption)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    Filter.SearchValue = x.Key.ToString();
                });

            #region Commands Initialization

            // Yields the users as key/value pairs; results go to the Subscribe handler below and
            // failures to ThrownExceptions.
            LoadUsersCommand = ReactiveCommand.CreateFromTask(
                    async (_) => await _userProvider.GetUsersAsKeyValuePairAsync());
            LoadUsersCommand.Subscribe((result) =>
            {
                // A null or empty result keeps the previously cached users instead of wiping them.
                if (result != null && result.Count() > 0)
                {
                    Users.Clear();
                    foreach (var calendar in result)
                    {
                        Users.Add(calendar);
                    }
                    // The property may have changed while the load was running, so the options are
                    // refilled only if a User property is still selected.
                    if (IsPropertyType(PropertySearchType.User, Filter.SearchProperty))
                    {
                        SelectedPropertyValueOptions.Clear();
                        foreach (var user in Users)
                        {
                            SelectedPropertyValueOptions.Add(user);
                        }
                    }
                }
            });

            // Observing ThrownExceptions keeps ReactiveUI from passing load failures to its
            // default handler; they are logged instead.
            LoadUsersCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading users for Credential Advanced Filter", ex);
            });

            // Passes this row's Filter to the group view model's RemoveFilter command, which
            // receives the filter to remove.
            RemoveFilter = ReactiveCommand.Create(() =>
            {
                CredentialAdvancedFilterGroupVM.RemoveFilter.Execute(Filter).Subscribe();

            });

            RemoveFilter.Subscribe();


            // Emits once for the current Filter and again whenever Filter is replaced, each time
            // starting a user load; InvokeCommand runs it only when the command can execute, so
            // not while a previous load is still running.
            this.WhenAnyValue(x => x.Filter)
                .Select(a => Unit.Default) // dummy trigger
                .InvokeCommand(this, x => x.LoadUsersCommand);

            #endregion



        }



        /// <summary>
        /// Loads the using rules of the property type and keeps the filter's rule when it is one of
        /// them, as a saved filter opens; otherwise the first rule becomes the filter's rule.
        /// </summary>
        private void LoadAvailableUsingRulesKeepingTheRule(PropertySearchType searchType)
        {
            // Read before reloading so the check compares against the rule the filter had on
            // entry; for example, switching from a Text to a Number property keeps the rule when
            // Number also allows it, otherwise the first Number rule is chosen.
            var savedRule = Filter.SelectedRule;
            LoadAvailableUsingRules(searchType);
            if (AvailableUsingRules != null && !AvailableUsingRules.Any(r => Equals(r.Item2, savedRule)))
                Filter.SelectedRule = AvailableUsingRules[0].Item2;
        }

        private void LoadAvailableUsingRules(PropertySearchType searchType)
        {
            // Rules are rebuilt from scratch on each call, in enum declaration order, so index 0
            // is the first declared rule allowed for the type.
            AvailableUsingRules.Clear();
            foreach (UsingRule usingRule in Enum.GetValues(typeof(UsingRule)))
            {
                PropertySearchTypeAttribute filterRuleAttribute = usingRule.GetAttributeOfType<PropertySearchTypeAttribute>();
                // Enumeration stops at the first rule without the attribute, so no rule declared
                // after it can be offered.
                if (filterRuleAttribute == null)
                {
                    break;
                }
                foreach (var type in filterRuleAttribute.PropertySearchType)
                {
                    if (type == searchType)
                    {
                        // The display text is the rule's description as produced by
                        // EnumDescriptionTypeConverter, paired with the rule value the filter
                        // stores.
                        EnumDescriptionTypeConverter d = new EnumDescriptionTypeConverter(typeof(UsingRule));
                        string name = (string)d.ConvertTo(usingRule, typeof(string));
                        AvailableUsingRules.Add(new Tuple<string, UsingRule>(name, usingRule));
                    }
                }
            }
        }


        /// <summary>
        /// True when the property's PropertySearchTypeAttribute lists the expected type; a property
        /// may list several types and then match several handlers above.
        /// </summary>
        private bool IsPropertyType(PropertySearchType expectedType, CredentialSearchableProperties property)
        {
            PropertySearchTypeAttribute filterRuleAttribute =
                property.GetAttributeOfType<PropertySearchTypeAttribute>();
            return filterRuleAttribute.PropertySearchType.Contains(expectedType);
        }

    }
}
