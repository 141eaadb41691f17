/*
 * Backs one row of a user advanced filter by wrapping an AdvancedFilter and reacting to its chosen
 * search property. The PropertySearchTypeAttribute on that property decides which input flag is
 * raised and which using rules are offered. Subscriptions set up in the constructor turn the
 * picked date or dropdown option into Filter.SearchValue as a string. Removal is handed to the
 * parent group view model, which receives this row's Filter.
 */
#region

using System;
using System.Linq;
using System.Reactive.Linq;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Client.Entities;
using ReactiveUI;
using System.Reactive;
using DynamicData.Binding;
using System.Collections.Generic;

#endregion

namespace Sytaro.LandeLin.ViewModels {
    public class UserAdvancedFilterViewModel: ReactiveObject {
        #region Reactive Commands

        public ReactiveCommand<Unit, Unit> RemoveFilter { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadCalendars { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadTimeSchedules { get; private set; }

        #endregion Reactive Commands

        #region Private Properties

        #region Observable ViewModel Collections

        private CustomObservableCollection<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;
        private ObservableCollectionExtended<Tuple<string, UsingRule>> _availableUsingRules;
        public AdvancedFilter<UserSearchableProperties, UsingRule, string> _filter;

        #endregion Observable ViewModel Collections

        #region Selected View Models

        /// <summary>
        /// Null means no date is picked; the date subscription ignores null, so clearing this
        /// leaves SearchValue alone.
        /// </summary>
        private DateTime? _selectedDate;

        #endregion Selected View Models

        #region Flags

        /// <summary>
        /// Each property-type branch in the constructor raises at most one of these three flags; a
        /// Bool property hides all of them.
        /// </summary>
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;

        #endregion Flags

        #endregion Private Properties

        #region Public Properties

        #region Observable ViewModel Collections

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

        public ObservableCollectionExtended<Tuple<string, UsingRule>> AvailableUsingRules {
            get => _availableUsingRules;
            set => this.RaiseAndSetIfChanged(ref _availableUsingRules, value);
        }

        #endregion Observable ViewModel Collections

        #region Selected View Models

        public AdvancedFilter<UserSearchableProperties, UsingRule, string> Filter
        {
            get => _filter;
            set => this.RaiseAndSetIfChanged(ref _filter, value);
        }

        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set => this.RaiseAndSetIfChanged(ref _selectedDate, value);
        }

        #endregion Selected View Model

        #region Flags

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

        #endregion Flags

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// The given filter becomes Filter before any subscription is made, because every
        /// WhenAnyValue below reads Filter.SearchProperty. The parent is used only when
        /// RemoveFilter runs.
        /// </summary>
        public UserAdvancedFilterViewModel(
                AdvancedFilter<UserSearchableProperties, UsingRule, string> filter,
                UserAdvancedFilterGroupViewModel parentFilterGroupVM)
        {
            SelectedPropertyValueOptions = new CustomObservableCollection<SimpleKeyValuePair>();
            AvailableUsingRules = new ObservableCollectionExtended<Tuple<string, UsingRule>>();

            Filter = filter;

            // Skip(1) drops the value WhenAnyValue emits on subscribing, so a filter that arrives
            // with a saved SearchValue keeps it. Only later changes of the property clear the
            // value and the date.
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Skip(1)
                .Subscribe(x => {
                    Filter.SearchValue = String.Empty;
                    SelectedDate = default;
                });

            //Datepicker
            this.WhenAnyValue(x => x.SelectedDate)
                .Where(x => x.HasValue)
                .Subscribe(x => {
                    Filter.SearchValue = x.Value.ToShortDateString();
                });

            //PropertySearchTypeAttribute -> Text
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Text, x))
                .Subscribe(x => {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Text);

                    ShowDropDown = false;
                    ShowDatePicker = false;
                    ShowTextBox = true;
                });

            //PropertySearchTypeAttribute -> Bool
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Bool, x))
                .Subscribe(x => {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Bool);

                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = false;
                });

            //PropertySearchTypeAttribute -> Number
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.Number, x))
                .Subscribe(x => {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Number);
                    
                    ShowDropDown = false;
                    ShowTextBox = true;
                    ShowDatePicker = false;
                });

            //PropertySearchTypeAttribute -> DateTime
            this.WhenAnyValue(x => x.Filter.SearchProperty)
                .Where(x => IsPropertyType(PropertySearchType.DateTime, x))
                .Subscribe(x => {
                    LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.DateTime);

                    // The empty-string check comes before TryParse, so a freshly cleared value
                    // leaves SelectedDate as it is.
                    if (Filter.SearchValue != null && Filter.SearchValue != string.Empty
                        && DateTime.TryParse(Filter.SearchValue, out var date))
                    {
                        SelectedDate = date;
                    }
                    
                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = true;
                });

            //Dropdown
            this.WhenAnyValue(x => x.SelectedPropertyValueOption)
                .Where(x => x != null)
                .Subscribe(x => {
                    Filter.SearchValue = x.Key.ToString();
                });
            
            // Execute on the parent's command returns an observable that runs only once
            // subscribed, hence the Subscribe call on it.
            RemoveFilter = ReactiveCommand.Create(() => {
                parentFilterGroupVM.RemoveFilter.Execute(Filter).Subscribe();
            });
            RemoveFilter.Subscribe();
        }

        #endregion Constructors

        #region Helpers

        /// <summary>
        /// Loads the using rules of the property type and keeps the filter's rule when it is one of
        /// them, as a saved filter opens; otherwise the first rule becomes the filter's rule.
        /// </summary>
        private void LoadAvailableUsingRulesKeepingTheRule(PropertySearchType searchType)
        {
            // The rule is read before the list is cleared and rebuilt. For example, a saved rule
            // that is still offered for the new type is kept; otherwise the first rule in the
            // rebuilt list replaces it.
            var savedRule = Filter.SelectedRule;
            LoadAvailableUsingRules(searchType);
            if (AvailableUsingRules != null && !AvailableUsingRules.Any(r => Equals(r.Item2, savedRule)))
                Filter.SelectedRule = AvailableUsingRules[0].Item2;
        }

        private void LoadAvailableUsingRules(PropertySearchType searchType)
        {
            // The same collection is cleared and refilled rather than replaced, so anything bound
            // to AvailableUsingRules sees the new items.
            AvailableUsingRules.Clear();
            // Enum.GetValues returns the rules ordered by their numeric values, so that order also
            // decides which rule comes first and becomes the default.
            foreach (var usingRuleOption in (UsingRule[])Enum.GetValues(typeof(UsingRule)))
            {
                var propertySearchTypeAttribute =
                        EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(usingRuleOption);
                if (propertySearchTypeAttribute == null)
                {
                    // A UsingRule without the attribute is skipped.
                    continue;
                }

                // An attribute may list several search types. A rule is added once for each entry
                // that equals searchType.
                foreach (var propertySearchTypeOption in propertySearchTypeAttribute.PropertySearchType)
                {
                    if (propertySearchTypeOption == searchType)
                    {
                        // The text shown for a rule comes from the converter and goes into Item1;
                        // the enum value itself goes into Item2.
                        var converter = new EnumDescriptionTypeConverter(typeof(UsingRule));
                        var description = (string)converter.ConvertTo(usingRuleOption, typeof(string));

                        AvailableUsingRules.Add(new Tuple<string, UsingRule>(description, usingRuleOption));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the PropertySearchTypeAttribute on the property and checks whether its type list
        /// contains expectedType. Each property passed here must carry that attribute.
        /// </summary>
        private bool IsPropertyType(PropertySearchType expectedType, UserSearchableProperties property)
        {
            var propertySearchTypeAttribute =
                    EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(property);

            return propertySearchTypeAttribute.PropertySearchType.Contains(expectedType);
        }

        #endregion Helpers
    }
}
