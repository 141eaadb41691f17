/*
 * Drives one condition row of a notification-event advanced filter, keeping the row's editor and
 * its AdvancedFilter in step. The constructor sets up reactive subscriptions on
 * Filter.SearchProperty: the PropertySearchTypeAttribute on the chosen property decides which
 * using rules are offered and which of the drop-down, text box or date picker is shown. Editor
 * values flow back into Filter.SearchValue as strings: dates as short date text, drop-down picks
 * as their integer key. Drop-down options come either from the TriggerSource or SendState enums or
 * from notifications fetched through the provider, and removing the row is handed to the parent
 * group's command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class NotificationEventAdvancedFilterViewModel : ReactiveObject
    {
        #region Properties

        /// <summary>
        /// Taken from the constructor argument, or resolved through Splat's Locator when none is
        /// passed; only LoadNotifications uses it.
        /// </summary>
        private INotificationEventProvider _notificationEventProvider;

        public ReactiveCommand<Unit, Unit> RemoveFilter { get; private set; }

        /// <summary>
        /// Fetches notifications as key/value pairs; the subscriber set up in the constructor turns
        /// the result into drop-down options.
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadNotifications { get; private set; }

        private CustomObservableCollection<SimpleKeyValuePair> _selectedPropertyValueOptions;
        /// <summary>
        /// Options bound to the drop-down, rebuilt either from an enum by
        /// BindDropDownToPropertyType or from Notifications when LoadNotifications completes.
        /// </summary>
        public CustomObservableCollection<SimpleKeyValuePair> SelectedPropertyValueOptions
        {
            get => _selectedPropertyValueOptions;
            set => this.RaiseAndSetIfChanged(ref _selectedPropertyValueOptions, value);
        }

        private SimpleKeyValuePair _selectedPropertyValueOption;
        /// <summary>
        /// Setting a non-null option writes its Key into Filter.SearchValue; setting null leaves
        /// SearchValue as it is.
        /// </summary>
        public SimpleKeyValuePair SelectedPropertyValueOption
        {
            get => _selectedPropertyValueOption;
            set => this.RaiseAndSetIfChanged(ref _selectedPropertyValueOption, value);
        }

        private CustomObservableCollection<Tuple<string, UsingRule>> _availableUsingRules;
        /// <summary>
        /// Pairs of rule description and rule, rebuilt by LoadAvailableUsingRules for the current
        /// property's search type.
        /// </summary>
        public CustomObservableCollection<Tuple<string, UsingRule>> AvailableUsingRules
        {
            get => _availableUsingRules;
            set => this.RaiseAndSetIfChanged(ref _availableUsingRules, value);
        }

        public AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string> _filter;
        public AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string> Filter
        {
            get => _filter;
            set => this.RaiseAndSetIfChanged(ref _filter, value);
        }

        private DateTime? _selectedDate;
        public DateTime? SelectedDate
        {
            get => _selectedDate;
            set => this.RaiseAndSetIfChanged(ref _selectedDate, value);
        }

        private bool _showDropDown;
        public bool ShowDropDown
        {
            get => _showDropDown;
            set => this.RaiseAndSetIfChanged(ref _showDropDown, value);
        }

        private bool _showTextBox;
        public bool ShowTextBox
        {
            get => _showTextBox;
            set => this.RaiseAndSetIfChanged(ref _showTextBox, value);
        }

        private bool _showDatePicker;
        public bool ShowDatePicker
        {
            get => _showDatePicker;
            set => this.RaiseAndSetIfChanged(ref _showDatePicker, value);
        }

        private CustomObservableCollection<SimpleKeyValuePair> _notifications = new CustomObservableCollection<SimpleKeyValuePair>();
        /// <summary>
        /// Holds the last non-empty provider result; a null or empty result leaves the previous
        /// list in place.
        /// </summary>
        public CustomObservableCollection<SimpleKeyValuePair> Notifications
        {
            get => _notifications;
            set => this.RaiseAndSetIfChanged(ref _notifications, value);
        }

        #endregion

        /// <summary>
        /// The filter may arrive with a saved property, rule and value, which the handlers below
        /// try to restore rather than overwrite.
        /// </summary>
        public NotificationEventAdvancedFilterViewModel(AdvancedFilter<NotificationEventSearchableProperties, UsingRule, string> filter, NotificationEventAdvancedFilterGroupViewModel parentFilterGroupVM, INotificationEventProvider notificationEventProvider = null)
        {
            _notificationEventProvider = notificationEventProvider ?? Locator.Current.GetService<INotificationEventProvider>();
            SelectedPropertyValueOptions = new CustomObservableCollection<SimpleKeyValuePair>();
            AvailableUsingRules = new CustomObservableCollection<Tuple<string, UsingRule>>();

            Filter = filter;

            RemoveFilter = ReactiveCommand.Create(() =>
            {
                // ReactiveCommand's Execute returns an observable that does nothing until
                // subscribed, so this Subscribe is what runs the parent's removal of this row's
                // filter.
                parentFilterGroupVM.RemoveFilter.Execute(Filter).Subscribe();
            });
            RemoveFilter.Subscribe();

            LoadNotifications = ReactiveCommand.CreateFromTask(async () =>
            {
                return await _notificationEventProvider.GetNotificationsAsKeyValuePairAsync();
            });

            LoadNotifications.Subscribe((result) =>
            {
                // Only a non-empty result replaces the cache, but the options below are copied
                // from the cache either way, so a null or empty result still shows the
                // notifications of the previous load.
                if (result != null && result.Count() > 0)
                {
                    Notifications.Clear();
                    foreach (var device in result)
                    {
                        Notifications.Add(device);
                    }
                }

                SelectedPropertyValueOptions.Clear();
                foreach (var val in _notifications)
                {
                    SelectedPropertyValueOptions.Add(val);
                }

                // Restores a saved choice by parsing SearchValue as a notification key: "12"
                // selects the option with Key 12; if none matches, FirstOrDefault yields null,
                // which the option subscriber ignores, and non-numeric text leaves the selection
                // unchanged.
                if (!String.IsNullOrWhiteSpace(Filter.SearchValue))
                {
                    if (int.TryParse(Filter.SearchValue, out int savedKey))
                    {
                        SelectedPropertyValueOption = SelectedPropertyValueOptions.FirstOrDefault(x => x.Key == savedKey);
                    }
                }

                // For notification-trigger properties the editor switches to the drop-down only
                // here, after the load completes; until then the previous editor flags stay in
                // effect.
                ShowDropDown = true;
                ShowTextBox = false;
                ShowDatePicker = false;
            });

            LoadNotifications.ThrownExceptions.Subscribe(ex =>
            {
                // Subscribing to ThrownExceptions keeps a failed load from reaching ReactiveUI's
                // default exception handler; the error is only logged and the options keep their
                // previous contents.
                this.Log().ErrorException("Error loading notifications for Notification Event Advanced Filter", ex);
            });

            // reset value when the property changes
            this.WhenAnyValue(x => x.Filter.SearchProperty).Skip(1).Subscribe(x =>
            {
                // WhenAnyValue emits the current value when subscribed; Skip(1) drops that first
                // emission so a saved value survives opening the row, and only later property
                // changes clear the value and the date.
                Filter.SearchValue = string.Empty;
                SelectedDate = null;
            });

            // ToShortDateString uses the current culture, as does DateTime.TryParse in the date
            // handler, so the round trip holds while the culture stays the same; the null written
            // on a property change is filtered out here.
            this.WhenAnyValue(x => x.SelectedDate).Where(x => x.HasValue).Subscribe(x => { Filter.SearchValue = x.Value.ToShortDateString(); });

            // textbox
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.Text, x)).Subscribe(x =>
            {
                // Text properties keep a saved rule that is still offered and show only the text
                // box.
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Text);

                ShowDropDown = false;
                ShowDatePicker = false;
                ShowTextBox = true;
            });

            // bool
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.Bool, x)).Subscribe(x =>
            {
                // Bool properties get their rules, but every editor is hidden, so this row does
                // not edit SearchValue for them.
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.Bool);

                ShowDropDown = false;
                ShowTextBox = false;
                ShowDatePicker = false;
            });

            // datetime
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.DateTime, x)).Subscribe(x =>
            {
                LoadAvailableUsingRulesKeepingTheRule(PropertySearchType.DateTime);

                if (Filter.SearchValue != null && Filter.SearchValue != string.Empty)
                {
                    // Text that does not parse as a date leaves SelectedDate unchanged.
                    var successful = DateTime.TryParse(Filter.SearchValue, out DateTime search);
                    if (successful)
                    {
                        SelectedDate = search;
                    }
                }

                ShowDropDown = false;
                ShowTextBox = false;
                ShowDatePicker = true;
            });

            // enum
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.Enum, x)).Subscribe(x =>
            {
                // The rule is read before the list is rebuilt. Unlike
                // LoadAvailableUsingRulesKeepingTheRule, the first rule is also chosen when no
                // value is saved: a still-offered rule with SearchValue "1" is kept, while the
                // same rule with an empty SearchValue becomes AvailableUsingRules[0].
                var savedRule = Filter.SelectedRule;

                LoadAvailableUsingRules(PropertySearchType.Enum);

                if (AvailableUsingRules != null && AvailableUsingRules.Count > 0)
                {
                    var savedRuleIsValid = AvailableUsingRules.Any(r => Equals(r.Item2, savedRule));

                    if (String.IsNullOrWhiteSpace(Filter.SearchValue) || !savedRuleIsValid)
                    {
                        Filter.SelectedRule = AvailableUsingRules[0].Item2;
                    }
                }

                BindDropDownToPropertyType(x);

                ShowDropDown = true;
                ShowDatePicker = false;
                ShowTextBox = false;
            });

            // notification trigger
            this.WhenAnyValue(x => x.Filter.SearchProperty).Where(x => IsPropertyType(PropertySearchType.NotificationTrigger, x)).Subscribe(x =>
            {
                // Same rule selection as the enum case; the options and editor flags are set later
                // by the LoadNotifications subscriber rather than here.
                var savedRule = Filter.SelectedRule;

                LoadAvailableUsingRules(PropertySearchType.NotificationTrigger);

                if (AvailableUsingRules != null && AvailableUsingRules.Count > 0)
                {
                    var savedRuleIsValid = AvailableUsingRules.Any(r => Equals(r.Item2, savedRule));

                    if (String.IsNullOrWhiteSpace(Filter.SearchValue) || !savedRuleIsValid)
                    {
                        Filter.SelectedRule = AvailableUsingRules[0].Item2;
                    }
                }

                if (LoadNotifications != null)
                {
                    LoadNotifications.Execute(Unit.Default).Subscribe();
                }
            });

            // selected drop-down option
            this.WhenAnyValue(x => x.SelectedPropertyValueOption).Where(x => x != null).Subscribe(x =>
            {
                // The option's integer key is stored, not its text, so the option with Key 3 gives
                // SearchValue "3".
                Filter.SearchValue = x.Key.ToString();
            });
        }

        /// <summary>
        /// Loads the using rules of the property type and keeps the filter's rule when it is one of
        /// them, as a saved filter opens; otherwise the first rule becomes the filter's rule.
        /// </summary>
        private void LoadAvailableUsingRulesKeepingTheRule(PropertySearchType searchType)
        {
            // Read before LoadAvailableUsingRules clears the list. Unlike the enum and
            // notification-trigger handlers, an empty SearchValue alone does not reset the rule
            // here.
            var savedRule = Filter.SelectedRule;
            LoadAvailableUsingRules(searchType);
            if (AvailableUsingRules != null && !AvailableUsingRules.Any(r => Equals(r.Item2, savedRule)))
                Filter.SelectedRule = AvailableUsingRules[0].Item2;
        }

        private void LoadAvailableUsingRules(PropertySearchType searchType)
        {
            // Clearing first makes each call replace the list; rules are added in Enum.GetValues
            // order, which follows UsingRule's underlying values.
            AvailableUsingRules.Clear();

            foreach (var state in Enum.GetValues(typeof(UsingRule)))
            {
                // Rules without a PropertySearchTypeAttribute are never offered.
                var propertyAttribute = EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>((Enum)state);

                if (propertyAttribute == null)
                {
                    continue;
                }

                // A rule is added once for each entry in its attribute's list that equals
                // searchType.
                foreach (var type in propertyAttribute.PropertySearchType)
                {
                    if (type == searchType)
                    {
                        var converter = new EnumDescriptionTypeConverter(typeof(UsingRule));
                        // Item1 is the text from EnumDescriptionTypeConverter and Item2 the rule
                        // itself.
                        var description = (string)converter.ConvertTo(state, typeof(string));

                        AvailableUsingRules.Add(new Tuple<string, UsingRule>(description, (UsingRule)state));
                    }
                }
            }
        }

        /// <summary>
        /// Every searchable property must carry a PropertySearchTypeAttribute, because the result
        /// is dereferenced without a check. Since the test is Contains, a property whose attribute
        /// lists several types passes more than one of the constructor's filters, and each matching
        /// handler runs.
        /// </summary>
        private bool IsPropertyType(PropertySearchType expectedType, NotificationEventSearchableProperties property)
        {
            var propertyAttribute = EnumHelper.GetAttributeOfType<PropertySearchTypeAttribute>(property);
            return propertyAttribute.PropertySearchType.Contains(expectedType);
        }

        private void BindDropDownToPropertyType(NotificationEventSearchableProperties property)
        {
            // Only TriggerSource and SendState have option sources; any other enum property leaves
            // the drop-down empty and restores no selection.
            IEnumerable<SimpleKeyValuePair> dropDownValues = null;

            switch (property)
            {
                case NotificationEventSearchableProperties.TriggerSource:
                    dropDownValues = ConvertEnumToSimpleKeyValuePair<TriggerSource>();
                    break;
                case NotificationEventSearchableProperties.SendState:
                    dropDownValues = ConvertEnumToSimpleKeyValuePair<SendState>();
                    break;
                default:
                    break;
            }

            SelectedPropertyValueOptions.Clear();

            if (dropDownValues != null)
            {
                foreach (var val in dropDownValues)
                {
                    SelectedPropertyValueOptions.Add(val);
                }

                if (!String.IsNullOrWhiteSpace(Filter.SearchValue))
                {
                    // Same restore as after loading notifications: SearchValue "2" selects the
                    // option whose Key is 2.
                    if (int.TryParse(Filter.SearchValue, out int savedKey))
                    {
                        SelectedPropertyValueOption = SelectedPropertyValueOptions.FirstOrDefault(x => x.Key == savedKey);
                    }
                }
            }
        }

        private IEnumerable<SimpleKeyValuePair> ConvertEnumToSimpleKeyValuePair<T>()
        {
            // Only enum types pass this check; any other T throws before anything is built.
            if (typeof(T).BaseType != typeof(Enum))
                throw new InvalidCastException();

            var converter = new EnumDescriptionTypeConverter(typeof(T));
            List<SimpleKeyValuePair> pair = new List<SimpleKeyValuePair>();

            foreach (T value in Enum.GetValues(typeof(T)))
            {
                string description = converter.ConvertTo(value, typeof(string)) as string;

                // Key is the member's underlying value from Convert.ToInt32, which matches how
                // saved keys are parsed with int.TryParse; Value is the description, or the member
                // name when the description is blank.
                pair.Add
                    (new SimpleKeyValuePair
                    {
                        Key = Convert.ToInt32(value),
                        Value = string.IsNullOrWhiteSpace(description) ? value.ToString() : description
                    }
                    );
            }

            return pair;
        }
    }
}
