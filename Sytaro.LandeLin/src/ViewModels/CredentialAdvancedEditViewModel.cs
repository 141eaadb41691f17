/*
 * Builds one advanced edit for credentials, made of a chosen editable property and a string value,
 * and picks the editor from that property's edit-type attribute. The constructor wires all
 * behaviour as reactive subscriptions. Changing AdvancedEdit.EditProperty clears the value and
 * turns on one of ShowTextBox, ShowDatePicker or ShowDropDown. The date picker and the dropdown
 * selection each write back into AdvancedEdit.EditValue as text. LoadUsersCommand fetches users
 * into the cached Users list, which user-type properties copy into the shared dropdown options,
 * and RemoveEdit resets the edit.
 */
using Sytaro.LandeLin.Providers;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core;
using Sytaro.Core.ServiceModel;
using Sytaro.Core.Enums.AdvancedEdit;

namespace Sytaro.LandeLin.ViewModels
{
    public class CredentialAdvancedEditViewModel : ReactiveObject, ICredentialAdvancedEditViewModel, IEnableLogger
    {
        #region Fields

        private HeaderViewModel _header;

        // Services
        private ICredentialProvider _credentialProvider;
        private IUserProvider _userProvider;

        // Advanced Edit
        private AdvancedEdit<CredentialEditableProperties, string> _advancedEdit;
        private DateTime? _selectedDate;
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;
        /// <summary>
        /// Cache of users from the last non-empty load; user-type dropdowns copy from it instead of
        /// querying again.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _users;
        /// <summary>
        /// Dropdown options shared by user and boolean properties, rebuilt whenever either kind of
        /// property is selected.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;

        #endregion

        #region Properties

        public AdvancedEdit<CredentialEditableProperties, string> AdvancedEdit
        {
            get => _advancedEdit;
            set => this.RaiseAndSetIfChanged(ref _advancedEdit, value);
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

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValuePair>> LoadUsersCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> RemoveEdit { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Services left null are resolved from Splat's Locator, so callers can pass their own
        /// while default construction uses the registered ones.
        /// </summary>
        public CredentialAdvancedEditViewModel(
            IScreen screen,
            ICredentialProvider credentialProvider = null,
            IUserProvider userProvider = null)
        {
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            HostScreen = screen;

            // Starts on Name with an empty value; the first emission of each EditProperty watcher
            // below therefore sets the initial editor visibility.
            AdvancedEdit = new AdvancedEdit<CredentialEditableProperties, string>
            {
                EditProperty = CredentialEditableProperties.Name,
                EditValue = ""
            };

            SelectedPropertyValueOptions = new CustomObservableCollection<SimpleKeyValuePair>();
            Users = new CustomObservableCollection<SimpleKeyValuePair>();

            // watch advanced edit properties
            this
                .WhenAnyValue(x => x.AdvancedEdit.EditProperty)
                .Skip(1)
                .Subscribe(x =>
                {
                    AdvancedEdit.EditValue = string.Empty;
                    SelectedDate = null;
                });

            // Nulls are filtered so clearing the date on a property switch writes nothing back;
            // the date is formatted with the current culture's short date pattern, which
            // DateTime.TryParse below reads under the same culture.
            this
                .WhenAnyValue(x => x.SelectedDate)
                .Where(x => x.HasValue)
                .Subscribe(x =>
                {
                    AdvancedEdit.EditValue = x.Value.ToShortDateString();
                });

            // Each branch sets all three visibility flags together, so exactly one editor is
            // shown; IsPropertyType allows several edit types per property, and then every
            // matching branch runs in subscription order and the last one decides.
            this
                .WhenAnyValue(x => x.AdvancedEdit.EditProperty)
                .Where(x => IsPropertyType(PropertyEditType.Text, x))
                .Subscribe(x =>
                {
                    ShowDropDown = false;
                    ShowDatePicker = false;
                    ShowTextBox = true;
                });

            this
                .WhenAnyValue(x => x.AdvancedEdit.EditProperty)
                .Where(x => IsPropertyType(PropertyEditType.DateTime, x))
                .Subscribe(x =>
                {
                    // Restores the picker from an existing text value; text that fails to parse
                    // leaves SelectedDate unchanged.
                    if (AdvancedEdit.EditValue != null && AdvancedEdit.EditValue != string.Empty)
                    {
                        bool result = DateTime.TryParse(AdvancedEdit.EditValue, out DateTime date);
                        if (result)
                        {
                            SelectedDate = date;
                        }
                    }

                    ShowDropDown = false;
                    ShowTextBox = false;
                    ShowDatePicker = true;
                });

            this
                .WhenAnyValue(x => x.AdvancedEdit.EditProperty)
                .Where(x => IsPropertyType(PropertyEditType.User, x))
                .Subscribe(x =>
                {
                    if (Users == null)
                    {
                        LoadUsersCommand.Execute().Subscribe();
                    }

                    // Takes a snapshot of Users at the moment of the switch, so users from a later
                    // load appear only after the property is selected again.
                    SelectedPropertyValueOptions.Clear();
                    foreach (SimpleKeyValuePair item in Users)
                    {
                        SelectedPropertyValueOptions.Add(item);
                    }

                    ShowDropDown = true;
                    ShowTextBox = false;
                    ShowDatePicker = false;
                });

            this
                .WhenAnyValue(x => x.AdvancedEdit.EditProperty)
                .Where(x => IsPropertyType(PropertyEditType.Bool, x))
                .Subscribe(x =>
                {
                    // The keys become the stored text through the selection watcher, so picking
                    // "true" sets EditValue to "1", not "true".
                    SelectedPropertyValueOptions.Clear();
                    SelectedPropertyValueOptions.Add(new SimpleKeyValuePair() { Key = 0, Value = "false" });
                    SelectedPropertyValueOptions.Add(new SimpleKeyValuePair() { Key = 1, Value = "true" });

                    ShowDropDown = true;
                    ShowTextBox = false;
                    ShowDatePicker = false;
                });

            // Stores the option's Key rather than its display Value, so a user choice records the
            // user's key.
            this
                .WhenAnyValue(x => x.SelectedPropertyValueOption)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    AdvancedEdit.EditValue = x.Key.ToString();
                });

            // Created after the watchers above; the first load is triggered at the end of the
            // constructor.
            LoadUsersCommand = ReactiveCommand.CreateFromTask(
                async _ =>
                {
                    return await _userProvider.GetUsersAsKeyValuePairAsync();
                });

            LoadUsersCommand
                .Subscribe(
                result =>
                {
                    // A null or empty result keeps the previously cached users instead of wiping
                    // the list.
                    if (result != null && result.Count() > 0)
                    {
                        Users.Clear();
                        foreach (SimpleKeyValuePair item in result)
                        {
                            Users.Add(item);
                        }
                    }
                });

            // Subscribing to ThrownExceptions keeps a failed fetch from reaching ReactiveUI's
            // default exception handler; the failure is only logged and Users stays as it was.
            LoadUsersCommand.ThrownExceptions
                .Subscribe(
                    ex =>
                    {
                        this.Log().ErrorException("Error loading users for Credential Advanced Edit", ex);
                    });

            // If the property was not already Name, setting EditProperty first fires the switch
            // watcher, which clears the value to an empty string; the next line then leaves it
            // null.
            RemoveEdit = ReactiveCommand.Create(() =>
            {
                AdvancedEdit.EditProperty = CredentialEditableProperties.Name;
                AdvancedEdit.EditValue = null;
            });
            RemoveEdit.Subscribe();

            // WhenAnyValue emits the current AdvancedEdit at once, so users load during
            // construction and again whenever AdvancedEdit is replaced; InvokeCommand skips the
            // call while the command is still executing.
            this
                .WhenAnyValue(x => x.AdvancedEdit)
                .Select(a => Unit.Default)
                .InvokeCommand(this, x => x.LoadUsersCommand);
        }

        #endregion

        #region Private Helper Methods

        /// <summary>
        /// Reads the PropertyEditTypeAttribute on the enum member and checks whether its list of
        /// edit types includes the expected one; every member passed in needs that attribute.
        /// </summary>
        private bool IsPropertyType(PropertyEditType expectedType, CredentialEditableProperties property)
        {
            PropertyEditTypeAttribute attribute = property.GetAttributeOfType<PropertyEditTypeAttribute>();
            return attribute.PropertyEditType.Contains(expectedType);
        }

        #endregion

        #region IRoutableViewModel

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Route segment that ReactiveUI routing uses to identify this view model.
        /// </summary>
        public string UrlPathSegment => "advancedcredentialedit";

        #endregion
    }
}
