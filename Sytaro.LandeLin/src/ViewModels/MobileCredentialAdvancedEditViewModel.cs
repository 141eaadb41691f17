/*
 * A view model for editing a single credential property. It holds the chosen property and its
 * value as a string, and decides whether the view shows a text box, a date picker or a drop-down.
 * The constructor wires reactive subscriptions. Changing the edited property clears the value and
 * switches the visible editor to match the property's edit-type attribute. Picking a date or a
 * drop-down option writes that choice back into the value string. The user list is loaded through
 * a provider command when the view model is built and again whenever the edit object is replaced.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedEdit;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Routable screen that also carries a header, and logs through Splat's logger.
    /// </summary>
    public class MobileCredentialAdvancedEditViewModel : ReactiveObject, IRoutableViewModel, ICredentialAdvancedEditViewModel, IEnableLogger, IContainsHeader
    {
        private HeaderViewModel _header;
        /// <summary>
        /// Pairs the property being edited with its value, which is always kept as a string; dates
        /// and drop-down choices are converted into that string.
        /// </summary>
        private AdvancedEdit<CredentialEditableProperties, String> _advancedEdit;
        private ICredentialProvider _credentialProvider;
        private IUserProvider _userProvider;
        /// <summary>
        /// Mirrors the value for date-type properties; a null date is never written back to the
        /// value.
        /// </summary>
        private DateTime? _selectedDate;
        private bool _showDropDown;
        private bool _showTextBox;
        private bool _showDatePicker;
        /// <summary>
        /// Cache of all users from the provider; it is only replaced by a load that returns at
        /// least one user.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _users;
        /// <summary>
        /// Items bound to the drop-down: either a copy of the user list or the two localized
        /// boolean entries.
        /// </summary>
        private CustomObservableCollection<SimpleKeyValuePair> _selectedPropertyValueOptions;
        private SimpleKeyValuePair _selectedPropertyValueOption;
        public AdvancedEdit<CredentialEditableProperties, string> AdvancedEdit
        {
            get { return _advancedEdit; }
            set { this.RaiseAndSetIfChanged(ref _advancedEdit, value); }
        }
        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set { this.RaiseAndSetIfChanged(ref _selectedDate, value); }
        }
        public bool ShowDropDown
        {
            get { return _showDropDown; }
            set { this.RaiseAndSetIfChanged(ref _showDropDown, value); }
        }
        public bool ShowTextBox
        {
            get { return _showTextBox; }
            set { this.RaiseAndSetIfChanged(ref _showTextBox, value); }
        }
        public bool ShowDatePicker
        {
            get { return _showDatePicker; }
            set { this.RaiseAndSetIfChanged(ref _showDatePicker, value); }
        }
        public CustomObservableCollection<SimpleKeyValuePair> Users
        {
            get { return _users; }
            set { this.RaiseAndSetIfChanged(ref _users, value); }
        }
        public CustomObservableCollection<SimpleKeyValuePair> SelectedPropertyValueOptions
        {
            get { return _selectedPropertyValueOptions; }
            set { this.RaiseAndSetIfChanged(ref _selectedPropertyValueOptions, value); }
        }
        public SimpleKeyValuePair SelectedPropertyValueOption
        {
            get { return _selectedPropertyValueOption; }
            set { this.RaiseAndSetIfChanged(ref _selectedPropertyValueOption, value); }
        }

        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }
        public ReactiveCommand<System.Reactive.Unit, IEnumerable<SimpleKeyValuePair>> LoadUsersCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> RemoveEdit { get; private set; }
        public MobileCredentialAdvancedEditViewModel(IScreen screen,
           ICredentialProvider credentialProvider = null,
             IUserProvider userProvider = null)
        {
            // Explicit arguments take precedence, so tests can pass their own providers; otherwise
            // the Splat service locator supplies them.
            _credentialProvider = credentialProvider ?? Locator.Current.GetService<ICredentialProvider>();
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            HostScreen = screen;

            AdvancedEdit = new AdvancedEdit<CredentialEditableProperties, string>()
            {
                EditProperty = CredentialEditableProperties.Name,
                EditValue = ""
            };
            SelectedPropertyValueOptions = new CustomObservableCollection<SimpleKeyValuePair>();
            Users = new CustomObservableCollection<SimpleKeyValuePair>();

            // WhenAnyValue emits the current value on subscribe, so Skip(1) keeps the initial Name
            // property from wiping the value just set; only later property changes reset the value
            // and date.
            this.WhenAnyValue(x => x.AdvancedEdit.EditProperty).Skip(1).Subscribe(x =>
            {
                AdvancedEdit.EditValue = string.Empty;
                SelectedDate = null;
            });

            //If date has a value update the edit value
            this.WhenAnyValue(x => x.SelectedDate).Where(x => x.HasValue).Subscribe(x =>
            {
                // The short date format follows the current culture, so the stored string differs
                // between cultures for the same date.
                AdvancedEdit.EditValue = x.Value.ToShortDateString();
            });

            // Each of these edit-type subscriptions checks the attribute on the chosen enum
            // member. If an attribute lists several types, every matching subscription runs and
            // the last one registered decides which editor is shown.
            this.WhenAnyValue(x => x.AdvancedEdit.EditProperty).Where(x => IsPropertyType(PropertyEditType.Text, x)).Subscribe(x =>
            {
                ShowDropDown = false;
                ShowDatePicker = false;
                ShowTextBox = true;
            });

            this.WhenAnyValue(x => x.AdvancedEdit.EditProperty).Where(x => IsPropertyType(PropertyEditType.DateTime, x)).Subscribe(x =>
            {
                //Whenever this is showing the datepicker we want to check for a value to display as date that user can alter
                if (AdvancedEdit.EditValue != null && AdvancedEdit.EditValue != string.Empty)
                {
                    DateTime parsedEditValue;
                    // TryParse uses the current culture, which matches the format written by the
                    // SelectedDate subscription; an unparsable value leaves SelectedDate unchanged
                    // instead of throwing.
                    bool isValidDate = DateTime.TryParse(AdvancedEdit.EditValue, out parsedEditValue);
                    if (isValidDate)
                    {
                        // Setting the date fires the SelectedDate subscription, which rewrites the
                        // value in short-date form; for example, a time part in the parsed value
                        // is dropped.
                        SelectedDate = parsedEditValue;
                    }
                }
                ShowDropDown = false;
                ShowTextBox = false;
                ShowDatePicker = true;
            });

            this.WhenAnyValue(x => x.AdvancedEdit.EditProperty).Where(x => IsPropertyType(PropertyEditType.User, x)).Subscribe(x =>
            {

                if (Users == null)
                {
                    LoadUsersCommand.Execute();
                }
                SelectedPropertyValueOptions.Clear();
                // The options are a copy of Users taken at the moment the property is chosen.
                // Users that finish loading afterwards are copied in by LoadUsersCommand.
                foreach (SimpleKeyValuePair user in Users)
                {
                    SelectedPropertyValueOptions.Add(user);
                }
                ShowDropDown = true;
                ShowTextBox = false;
                ShowDatePicker = false;
            });

            this.WhenAnyValue(x => x.AdvancedEdit.EditProperty).Where(x => IsPropertyType(PropertyEditType.Bool, x)).Subscribe(x =>
            {
                SelectedPropertyValueOptions.Clear();
                // The keys 0 and 1 are what end up in the value string. Choosing the TRUE entry
                // stores "1", because the option subscription below writes the Key and not the
                // displayed text.
                SelectedPropertyValueOptions.Add(new SimpleKeyValuePair { Key = 0, Value = Resources.ResourceManager.GetString("FALSE", TranslationSource.Instance.CurrentCulture) });
                SelectedPropertyValueOptions.Add(new SimpleKeyValuePair { Key = 1, Value = Resources.ResourceManager.GetString("TRUE", TranslationSource.Instance.CurrentCulture) });

                ShowDropDown = true;
                ShowTextBox = false;
                ShowDatePicker = false;
            });

            // Null selections are ignored, so clearing the drop-down does not overwrite the value.
            this.WhenAnyValue(x => x.SelectedPropertyValueOption).Where(x => x != null).Subscribe(x =>
            {
                AdvancedEdit.EditValue = x.Key.ToString();
            });

            // Runs the provider call asynchronously; any exception surfaces on ThrownExceptions
            // instead of in the result stream.
            LoadUsersCommand = ReactiveCommand.CreateFromTask<IEnumerable<SimpleKeyValuePair>>(async _ =>
            {
                return await _userProvider.GetUsersAsKeyValuePairAsync();
            });
            LoadUsersCommand.Subscribe(result =>
            {
                // A null or empty result leaves the existing Users list and drop-down untouched,
                // so a failed or empty reload does not blank the choices.
                if (result != null && result.Count() > 0)
                {
                    Users.Clear();
                    foreach (SimpleKeyValuePair nextItem in result)
                    {
                        Users.Add(nextItem);
                    }

                    // A user-type edit shows the users that have just been loaded.
                    if (IsPropertyType(PropertyEditType.User, AdvancedEdit.EditProperty))
                    {
                        SelectedPropertyValueOptions.Clear();
                        foreach (SimpleKeyValuePair user in Users)
                        {
                            SelectedPropertyValueOptions.Add(user);
                        }
                    }
                }
            });
            // ReactiveUI sends command errors that have no ThrownExceptions subscriber to its
            // default exception handler; subscribing here logs them instead.
            LoadUsersCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading users for Credential Advanced Edit", ex);
            });

            // Returns the editor to its default state.
            RemoveEdit = ReactiveCommand.Create(() =>
            {
                //Close advanced edit box
                AdvancedEdit.EditProperty = CredentialEditableProperties.Name;
                // Runs after the property reset, so the value ends as null even though the
                // property-change subscription sets it to an empty string.
                AdvancedEdit.EditValue = null;
            }); 
            RemoveEdit.Subscribe();



            // WhenAnyValue fires immediately, so users load once at construction and again on each
            // AdvancedEdit replacement. InvokeCommand skips the call while a previous load is
            // still running, because the command cannot execute then.
            this.WhenAnyValue(x => x.AdvancedEdit).Select(a => Unit.Default).InvokeCommand(this, x => x.LoadUsersCommand);
        }

        
        /// <summary>
        /// Reads the PropertyEditTypeAttribute declared on the enum member; the attribute can list
        /// several edit types, and a match on any of them returns true.
        /// </summary>
        private bool IsPropertyType(PropertyEditType expectedType, CredentialEditableProperties property)
        {
            var attribute = property.GetAttributeOfType<PropertyEditTypeAttribute>();
            return attribute.PropertyEditType.Contains(expectedType);
        }

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Route segment that ReactiveUI routing uses to identify this view model.
        /// </summary>
        public string UrlPathSegment => "advancedcredentialedit";
    }
}
