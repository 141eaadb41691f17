using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Represents a single, modifiable property filter in the advanced filter UI.
    /// </summary>
    public class AuditLogAdvancedFilterViewModel : ReactiveObject
    {
        #region Private Fields
        private DynamicData.Binding.ObservableCollectionExtended<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;
        private DynamicData.Binding.ObservableCollectionExtended<Tuple<string, UsingRule>> _availableUsingRules;
        public AdvancedFilter<AuditLogSearchableProperties, UsingRule, string> _filter;
        private DateTime? _selectedDate;
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;
        #endregion

        #region Commands
        public ReactiveCommand<Unit, Unit> RemoveFilter { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadCalendars { get; private set; }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadTimeSchedules { get; private set; }
        #endregion

        #region Public Properties
        public DynamicData.Binding.ObservableCollectionExtended<SimpleKeyValuePair> SelectedPropertyValueOptions
        {
            get => _selectedPropertyValueOptions;
            set => this.RaiseAndSetIfChanged(ref _selectedPropertyValueOptions, value);
        }

        public SimpleKeyValuePair SelectedPropertyValueOption
        {
            get => _selectedPropertyValueOption;
            set => this.RaiseAndSetIfChanged(ref _selectedPropertyValueOption, value);
        }

        public DynamicData.Binding.ObservableCollectionExtended<Tuple<string, UsingRule>> AvailableUsingRules
        {
            get => _availableUsingRules;
            set => this.RaiseAndSetIfChanged(ref _availableUsingRules, value);
        }

        public AdvancedFilter<AuditLogSearchableProperties, UsingRule, string> Filter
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
        #endregion

        /// <summary>
        /// The subscriptions are registered in a fixed order. The reset handler runs before the
        /// type handlers on each property change, so a value from the previous property is cleared
        /// before a type handler reads it. Only the first emission is skipped, so a filter loaded
        /// with a saved value keeps it.
        /// </summary>
        public AuditLogAdvancedFilterViewModel(AdvancedFilter<AuditLogSearchableProperties, UsingRule, string> filter, AuditLogAdvancedFilterGroupViewModel parentFilterGroupVM)
        {
            // These collections must exist before the subscriptions below. WhenAnyValue emits the
            // current value as soon as it is subscribed, so the handler for the filter's current
            // property runs during construction and fills them.
            SelectedPropertyValueOptions = new DynamicData.Binding.ObservableCollectionExtended<SimpleKeyValuePair>();
            AvailableUsingRules = new DynamicData.Binding.ObservableCollectionExtended<Tuple<string, UsingRule>>();
            Filter = filter;

            // When the type of the search property is changed by the user, reset the filter's stored search value.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Skip(1)
                .Subscribe(x => { Filter.SearchValue = string.Empty; SelectedDate = null; });

            // When the user changes the selected date through the UI, set the filter's stored search value accordingly.
            this.WhenAnyValue(x => x.SelectedDate)
                .Where(x => x.HasValue)
                .Subscribe(x => { Filter.SearchValue = x.Value.ToShortDateString(); });

            // When the search property is changed to an option which requires the use of a text box,
            // toggle the necessary UI elements so that it can be used.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Text, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Text);
                    ShowDropDown = false;
                    ShowDatePicker = false;
                    ShowTextBox = true;
                });

            // When the search property is changed to an option which has a bool based search type,
            // toggle the necessary UI elements so that they can be used.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Bool, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Bool);
                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = false;
                });

            // When the search property is changed to an option which has a date based search type,
            // toggle the necessary UI elements so that they can be used.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.DateTime, x))
                .Subscribe(x =>
                {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.DateTime);
                    // The saved value is parsed with the current culture. This matches the
                    // ToShortDateString format written when a date is picked, so a stored date
                    // round-trips.
                    if (Filter.SearchValue != null && Filter.SearchValue != string.Empty)
                    {
                        var isSuccess = DateTime.TryParse(Filter.SearchValue, out DateTime parsedDate);
                        if (isSuccess)
                        {
                            // Setting the date fires the date subscription, which rewrites the
                            // search value in short-date form.
                            SelectedDate = parsedDate;
                        }
                    }
                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = true;
                });

            // When the search property is changed to an option which has an enum based search type (i.e. a user readable value in the select UI
            // pointing to a non user readable enum stored only as its underlying integer value), then toggle the necessary UI elements so that
            // they can be used.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Enum, x))
                .Subscribe(x =>
                {
                    // The rule is captured before the rule list is rebuilt, so the check below
                    // compares against the rule the filter held when the property changed.
                    var savedRule = Filter.SelectedRule;

                    LoadAvailableUsingRules(PropertySearchType.Enum);
                    // If there are any searchable rules for this property type, ensure the filter's selected rule is one of the available rules,
                    // or default to the first one in the list.
                    if (AvailableUsingRules != null && AvailableUsingRules.Count > 0)
                    {
                        var bIsAvailableUsingRule = AvailableUsingRules.Any(r => Equals(r.Item2, savedRule));

                        // A saved rule is kept only when there is also a saved value and the rule
                        // fits enum properties. A new row, or a row whose value was just reset,
                        // gets the first listed rule.
                        if (string.IsNullOrWhiteSpace(Filter.SearchValue) || !bIsAvailableUsingRule)
                            Filter.SelectedRule = AvailableUsingRules[0].Item2;
                    }

                    // This also restores the selected entry from the saved value. After a user
                    // change the value has already been cleared, so nothing is preselected.
                    BindDropDownToPropertyType(x);

                    ShowDropDown = true;
                    ShowDatePicker = false;
                    ShowTextBox = false;
                });

            // The key is stored as text and turned back into an int when the drop-down is rebuilt.
            this.WhenAnyValue(x => x.SelectedPropertyValueOption)
                .Where(x => x != null)
                .Subscribe(x => { Filter.SearchValue = x.Key.ToString(); });


            RemoveFilter = ReactiveCommand.Create(() =>
            {
                // Execute returns an observable that does nothing until subscribed. The Subscribe
                // call is what makes the parent remove this filter.
                parentFilterGroupVM.RemoveFilter.Execute(Filter).Subscribe();
            });

            RemoveFilter.Subscribe();
        }

        /// <summary>
        /// Loads the using rules of the property type and keeps the filter's rule when it is one of
        /// them, as a saved filter opens; otherwise the first rule becomes the filter's rule.
        /// </summary>
        private void LoadAvailableUsingRulesKeepingTheRule(PropertySearchType searchType)
        {
            var savedRule = Filter.SelectedRule;
            LoadAvailableUsingRules(searchType);
            if (AvailableUsingRules != null && !AvailableUsingRules.Any(r => Equals(r.Item2, savedRule)))
                Filter.SelectedRule = AvailableUsingRules[0].Item2;
        }

        /// <summary>
        /// Adds the appropriate using rules (and their associated representation in text)
        /// for the specified property type based upon the PropertySearchTypeAttribute provided in the
        /// using rules themselves.
        /// 
        /// This allows for much easier maintenance of availble using rules as this is defined outside of the code
        /// which consumes it and applied via attributes to the using rules themselves.
        /// </summary>
        /// <param name="searchType">The property type for which to build a list of available using rules.</param>
        private void LoadAvailableUsingRules(PropertySearchType searchType)
        {
            // The same collection is cleared and refilled rather than replaced, so bound views
            // keep their reference.
            AvailableUsingRules.Clear();

            foreach (UsingRule rule in Enum.GetValues(typeof(UsingRule)))
            {
                var searchTypeOptionsAttribute = rule.GetAttributeOfType<PropertySearchTypeAttribute>();

                // If an attribute for the UsingRule wasn't found, break out entirely (stop processing, go home).
                if (searchTypeOptionsAttribute == null)
                {
                    // This stops the whole scan, not just this rule. Enum.GetValues returns rules
                    // sorted by value, so any rule after the first one without the attribute is
                    // never offered.
                    break;
                }

                // Otherwise, check the attribute to see if this UsingRule is applicable for the property being filtered upon.
                foreach (PropertySearchType type in searchTypeOptionsAttribute.PropertySearchType)
                {
                    // If so, add it to the list of available using rules.
                    if (type == searchType)
                    {
                        // The converter gives the rule's display text, and that text is shown in
                        // the rule selector.
                        var ruleDescriptionConverter = new EnumDescriptionTypeConverter(typeof(UsingRule));
                        var ruleDescription = (string)ruleDescriptionConverter.ConvertTo(rule, typeof(string));
                        AvailableUsingRules.Add(new Tuple<string, UsingRule>(ruleDescription, rule));
                    }
                }
            }
        }

        /// <summary>
        /// Checks the Sytaro.Core.Enums.AdvancedFilter.PropertySearchTypeAttribute
        /// attached to the provided property (an AdvancedFilter Searchable Property)
        /// to see if it matches the expected PropertySearchType. This is used to
        /// determine how a given property should be used in searching by consumers of
        /// this library.
        /// </summary>
        /// <param name="expectedType">The PropertySearchType to check the PropertySearchTypeAttribute of the provided property enum value against.</param>
        /// <param name="property">The property value to retrieve the PropertySearchTypeAttribute value from and check against the expectedType.</param>
        /// <returns>A boolean value representing whether or not the property's PropertySearchTypeAttribute contains the expected PropertySearchType.</returns>
        private bool IsPropertyType(PropertySearchType expectedType, AuditLogSearchableProperties property)
        {
            var searchTypeAttribute = property.GetAttributeOfType<PropertySearchTypeAttribute>();
            // Every searchable property must carry PropertySearchTypeAttribute, or this throws
            // NullReferenceException. A property whose attribute lists several search types
            // matches more than one handler. Those handlers then run in registration order, and
            // the last one decides which input is shown.
            return searchTypeAttribute.PropertySearchType.Contains(expectedType);
        }

        /// <summary>
        /// Binds the ViewModel drop down options to the appropriate data type.
        /// </summary>
        /// <param name="property">An AdvancedFilter searchable property whose value will determine the bound data type.</param>
        private void BindDropDownToPropertyType(AuditLogSearchableProperties property)
        {
            // Properties not listed in the switch leave this null, so the options are only
            // cleared.
            IEnumerable<SimpleKeyValuePair> dropDownValues = null;

            switch (property)
            {
                case AuditLogSearchableProperties.EventCode:
                    dropDownValues = ConvertEventCodesToDictionary();
                    break;
                case AuditLogSearchableProperties.EventCodeType:
                    dropDownValues = ConvertEnumToSimpleKeyValuePair<EventCodeType>();
                    break;
                case AuditLogSearchableProperties.EventSourceType:
                    dropDownValues = ConvertEnumToSimpleKeyValuePair<EventSourceType>();
                    break;
                default:
                    break;
            }

            // Options are cleared even when there are no new values, so entries from the previous
            // property never remain.
            SelectedPropertyValueOptions.Clear();

            if (dropDownValues != null)
            {
                foreach (var dropDownValue in dropDownValues)
                {
                    SelectedPropertyValueOptions.Add(dropDownValue);
                }

                // If no option matches the saved key, FirstOrDefault gives null. The null is
                // ignored by the option subscription, so the stored value stays as it was.
                if (!string.IsNullOrWhiteSpace(Filter.SearchValue) && int.TryParse(Filter.SearchValue, out int savedKey))
                {
                    // A match fires the option subscription, which writes the same key back to the
                    // search value.
                    SelectedPropertyValueOption = SelectedPropertyValueOptions.FirstOrDefault(x => x.Key == savedKey);
                }
            }
        }

        /// <summary>
        /// Converts the provided Enum type into a Dictionary where the Key is the enum's integral value
        /// for a given enumerable and the Value is the string (customer readable) representation of that enum value.
        /// </summary>
        /// <typeparam name="T">Any enum type.</typeparam>
        /// <returns>
        ///  A Dictionary where the Key is the enum's integral value for a given enumerable and the
        ///  Value is the string (customer readable) representation of that enum value.
        ///  
        ///  If an enum is not provided as the type argument, an exception will be thrown.
        /// </returns>
        private IEnumerable<SimpleKeyValuePair> ConvertEnumToSimpleKeyValuePair<T>()
        {
            // BaseType is System.Enum only for enum types.
            if (typeof(T).BaseType != typeof(Enum))
            {
                throw new InvalidCastException();
            }

            // Cast<int> unboxes each value, so enums whose underlying type is not int throw
            // InvalidCastException here. If two members share a value, GetName returns the same
            // name twice and ToDictionary throws ArgumentException. For a member X = 4 the pair
            // becomes Key 4, Value "X".
            var dictionary = Enum.GetValues(typeof(T)).Cast<int>()
                .ToDictionary(currentItem => Enum.GetName(typeof(T), currentItem));

            var toReturn = new List<SimpleKeyValuePair>(dictionary.Count);
            foreach (var pair in dictionary)
            {
                toReturn.Add(new SimpleKeyValuePair
                {
                    Key = pair.Value,
                    Value = pair.Key
                });
            }

            return toReturn;
        }

        /// <summary>
        /// Converts valid EventCodes into a Dictionary where the Key is the EventCode's integral
        /// value and the Value is the string (customer readable) representation of that EventCode's value.
        /// </summary>
        /// <returns>
        ///  A Dictionary where the Key is the EventCode's integral value the Value is the
        ///  string (customer readable) representation of the EventCode's value.
        /// </returns>
        private IEnumerable<SimpleKeyValuePair> ConvertEventCodesToDictionary()
        {
            // The prefix test is ordinal and case-sensitive. Only names starting with exactly
            // "UNKNOWN_" are left out of the list.
            var toReturn = EventCodeHelper.AllEventCodes
                .Where(x => !x.EventCodeName.StartsWith("UNKNOWN_", StringComparison.Ordinal))
                .Select(x => new SimpleKeyValuePair { Key = x.EventCodeId, Value = x.EventCodeName })
                .ToList();
            return toReturn;
        }
    }
}
