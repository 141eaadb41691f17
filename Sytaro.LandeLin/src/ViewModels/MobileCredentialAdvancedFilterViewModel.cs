/*
 * Backs one row of a mobile-credential advanced filter by wrapping an AdvancedFilter and keeping
 * its SearchValue and SelectedRule in step with the inputs the view shows. Changes to the filter's
 * SearchProperty drive most of the behaviour. The property's PropertySearchType attribute decides
 * which using rules are offered and whether the drop-down, the text box, the date picker or none
 * of them is visible. The date picker and the drop-down selection write their values back into
 * SearchValue. Users come from the user provider through LoadUsersCommand, which runs whenever
 * Filter is set, and removing the row is handed to the owning group view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class MobileCredentialAdvancedFilterViewModel : ReactiveObject
    {
        private ITimeScheduleProvider _timeScheduleProvider;
        private ICalendarProvider _calendarProvider;
        private IUserProvider _userProvider;

        private MobileCredentialAdvancedFilterGroupViewModel _mobileCredentialAdvancedFilterGroupVM;
        private CustomObservableCollection<SimpleKeyValuePair> _timeSchedules;
        private CustomObservableCollection<SimpleKeyValuePair> _calendars;
        private CustomObservableCollection<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;
        private CustomObservableCollection<Tuple<string, UsingRule>> _availableUsingRules;
        private AdvancedFilter<CredentialSearchableProperties, UsingRule, string> _filter;
        private DateTime? _selectedDate;
        private CustomObservableCollection<SimpleKeyValuePair> _users;
        /// <summary>
        /// The property-type handlers set ShowDropDown, ShowTextBox and ShowDatePicker together, so
        /// at most one of them is true at a time.
        /// </summary>
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;
        public MobileCredentialAdvancedFilterGroupViewModel MobileCredentialAdvancedFilterGroupVM
        {
            get => _mobileCredentialAdvancedFilterGroupVM;
            set => this.RaiseAndSetIfChanged(ref _mobileCredentialAdvancedFilterGroupVM, value);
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

        public CustomObservableCollection<SimpleKeyValuePair> Users
        {
            get => _users;
            set => this.RaiseAndSetIfChanged(ref _users, value);
        }

        public ReactiveCommand<Unit, Unit> RemoveFilter { get; private set; }
        
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadUsersCommand { get; private set; }

        public MobileCredentialAdvancedFilterViewModel(
            AdvancedFilter<CredentialSearchableProperties, UsingRule, string> filter,
            MobileCredentialAdvancedFilterGroupViewModel credentialAdvancedFilterGroupViewModel,
            IUserProvider userProvider = null)
        {
            // When no provider is passed, the IUserProvider registered in Splat's locator is used,
            // and LoadUsersCommand reads users from it.
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            Filter = filter;
            MobileCredentialAdvancedFilterGroupVM = credentialAdvancedFilterGroupViewModel;
            // The collections are created before any subscription because the handlers below run
            // at once with the current SearchProperty and fill them.
            SelectedPropertyValueOptions = new CustomObservableCollection<SimpleKeyValuePair>();
            AvailableUsingRules = new CustomObservableCollection<Tuple<string, UsingRule>>();
            Users = new CustomObservableCollection<SimpleKeyValuePair>();
            
            // WhenAnyValue emits the current value on subscribe, and Skip(1) ignores that first
            // value. A saved filter therefore keeps its value when the row opens, and only a later
            // change of property clears the value and the date.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Skip(1).Subscribe(x =>
            {
                Filter.SearchValue = string.Empty;
                SelectedDate = null;
            });

            // A picked date is stored as its short-date string in the current culture. Clearing
            // the date to null leaves SearchValue as it is.
            this.WhenAnyValue(x => x.SelectedDate).Where(x => x.HasValue).Subscribe(x =>
            {
                Filter.SearchValue = x.Value.ToShortDateString();
            });
            
            // Each of these handlers runs when the property's attribute lists its type, so a
            // property whose attribute lists several types runs more than one of them.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.Text, x)).Subscribe(x =>
            {
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Text);
                ShowDropDown = false;
                ShowDatePicker = false;
                ShowTextBox = true;
            });
            
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.Number, x)).Subscribe(x =>
            {
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Number);
                ShowDropDown = false;
                ShowDatePicker = false;
                ShowTextBox = true;
            });
            
            // Bool properties show no value input, and only the rule is chosen.
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.Bool, x)).Subscribe(x =>
            {
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Bool);
                ShowDropDown = false;
                ShowTextBox = false;
                ShowDatePicker = false;
            });
            
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.DateTime, x)).Subscribe(x =>
            {
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.DateTime);
                
                // Opening a saved date filter parses its text back into SelectedDate. That
                // assignment fires the SelectedDate handler, which rewrites SearchValue as a short
                // date string. Text that fails to parse leaves the date empty.
                if (Filter.SearchValue != null && Filter.SearchValue != string.Empty)
                {
                    var result = DateTime.TryParse(Filter.SearchValue, out var dt);

                    if (result)
                    {
                        SelectedDate = dt;
                    }
                }
                ShowDropDown = false;
                ShowTextBox = false;
                ShowDatePicker = true;
            });
            
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.User, x)).Subscribe(x =>
            {
                // Unlike the other types, the user type always resets the rule to the first one
                // offered, even for a saved filter.
                LoadAvailableUsingRules(PropertySearchType.User);

                if (AvailableUsingRules != null) Filter.SelectedRule = AvailableUsingRules[0].Item2;

                if (Users == null)
                {
                    LoadUsersCommand.Execute(Unit.Default);
                }

                // At construction this runs before any users are loaded, so the options start
                // empty. The LoadUsersCommand handler refills them when the load finishes.
                SelectedPropertyValueOptions.Clear();
                foreach (var user in Users)
                {
                    SelectedPropertyValueOptions.Add(user);
                }
                ShowDropDown = true;
                ShowTextBox = false;
                ShowDatePicker = false;
            });
            
            // Choosing an entry stores its key as text in SearchValue, and a null selection is
            // ignored.
            this.WhenAnyValue(x => x.SelectedPropertyValueOption).Where(x => x != null).Subscribe(x =>
            {
                Filter.SearchValue = (x.Key).ToString();
            });

            // Returns the provider's users as key/value pairs, which the handler below copies into
            // Users.
            LoadUsersCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _userProvider.GetUsersAsKeyValuePairAsync();
            });
            LoadUsersCommand.Subscribe(result =>
            {
                // A null or empty result keeps the users that are already loaded.
                if (result != null && result.Count() > 0)
                {
                    Users.Clear();
                    foreach (var usr in result)
                    {
                        Users.Add(usr);
                    }

                    // A user-type row shows the users that have just been loaded.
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
            // A failed load is only logged, and Users and the options stay as they were.
            LoadUsersCommand.ThrownExceptions.Subscribe(ex =>
            {
                LogHost.Log(this).ErrorException("Error loading users for Credential Advanced Filter", ex);
            });
            
            RemoveFilter = ReactiveCommand.Create(() =>
            {
                // Execute returns an observable that does its work on subscription, so this
                // Subscribe is what asks the group to remove this filter.
                MobileCredentialAdvancedFilterGroupVM.RemoveFilter.Execute(Filter).Subscribe();
            });
            RemoveFilter.Subscribe();

            // WhenAnyValue fires immediately with the current Filter. Users therefore load once at
            // construction and again whenever Filter is replaced.
            this.WhenAnyValue(x => x.Filter)
                .Select(a => Unit.Default)
                .InvokeCommand(this, x => x.LoadUsersCommand);
        }
        
        /// <summary>
        /// Loads the using rules of the property type and keeps the filter's rule when it is one of
        /// them, as a saved filter opens; otherwise the first rule becomes the filter's rule.
        /// </summary>
        private void LoadAvailableUsingRulesKeepingTheRule(PropertySearchType searchType)
        {
            // The rule is read before reloading because the reload clears AvailableUsingRules but
            // leaves Filter.SelectedRule to be compared afterwards.
            var savedRule = Filter.SelectedRule;
            LoadAvailableUsingRules(searchType);
            if (AvailableUsingRules != null && !AvailableUsingRules.Any(r => Equals(r.Item2, savedRule)))
                Filter.SelectedRule = AvailableUsingRules[0].Item2;
        }

        /// <summary>
        /// Rebuilds AvailableUsingRules from each UsingRule whose PropertySearchType attribute
        /// lists the given type, in the order Enum.GetValues returns them. Each pair holds the
        /// rule's display text and the rule itself.
        /// </summary>
        private void LoadAvailableUsingRules(PropertySearchType searchType)
        {
            AvailableUsingRules.Clear();
            foreach (UsingRule r in Enum.GetValues(typeof(UsingRule)))
            {
                var attrib = Sytaro.Core.Enums.AdvancedFilter.EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(r);
                // A rule without the attribute is skipped.
                if (attrib == null) continue;
                foreach (var se in attrib.PropertySearchType)
                {
                    if (se == searchType)
                    {
                        // The display text is the rule's description, produced by
                        // EnumDescriptionTypeConverter.
                        var conv = new EnumDescriptionTypeConverter(typeof(UsingRule));
                        var str = (string) conv.ConvertTo(r, typeof(string));
                        AvailableUsingRules.Add(new Tuple<string, UsingRule>(str, r));
                    }
                }
            }
        }
        
        /// <summary>
        /// True when the property's PropertySearchType attribute lists the expected type. Because
        /// an attribute can list several types, more than one check can be true for the same
        /// property.
        /// </summary>
        private bool IsPropertyType(PropertySearchType expectedType, CredentialSearchableProperties property)
        {
            var attrib = Sytaro.Core.Enums.AdvancedFilter.EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(property);
            return attrib.PropertySearchType.Contains(expectedType);
        }
    }
}
