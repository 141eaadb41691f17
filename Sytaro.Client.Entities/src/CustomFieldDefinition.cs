/*
 * A data-contract custom-field definition whose serialized members are DisplayName, PropertyName,
 * DefaultValue, Type, Source and Id; the lock, scope and mutate flags are client-only state.
 * Property-name validity is computed on every read by CustomFieldPropertyNameValidator, which is
 * given this definition and the optional sibling collection. The localized message is then chosen
 * from the resulting issue. Changing DisplayName or PropertyName re-raises the three validation
 * properties on each member of the sibling collection, because renaming one definition can create
 * or clear a duplicate in another. Duplicate checks see other definitions only after the caller
 * assigns PropertyNameValidationSiblings.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    [DataContract]
    public class CustomFieldDefinition : ReactiveObject, ICustomFieldDefinition
    {
        #region Fields

        private string _displayName = "";
        private string _propertyName = "";
        /// <summary>
        /// Starts unlocked. CustomFieldDefinitionLockHelper sets this flag in bulk across a whole
        /// settings object.
        /// </summary>
        private bool _isPropertyNameLocked = false;
        private CustomFieldJsonEntityScope _entityJsonScope = CustomFieldJsonEntityScope.None;
        private bool _canMutateCustomFieldData = true;

        #endregion

        #region IFieldDefinition

        [DataMember]
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                this.RaiseAndSetIfChanged(ref _displayName, value);
                // Runs on every assignment, even when the value is unchanged and
                // RaiseAndSetIfChanged raised nothing.
                RaisePropertyNameValidationForGroup();
            }
        }

        [DataMember]
        public string PropertyName
        {
            get { return _propertyName; }
            set
            {
                this.RaiseAndSetIfChanged(ref _propertyName, value);
                // Refreshes the group after the new name is stored, so siblings re-evaluate
                // against the current value.
                RaisePropertyNameValidationForGroup();
            }
        }

        /// <summary>
        /// For example, PropertyName "BadgeNo" and DisplayName "Badge" give "BadgeNo | Badge".
        /// </summary>
        public string FullComboName { get { return PropertyName + " | " + DisplayName; } }

        [IgnoreDataMember]
        public bool IsPropertyNameLocked
        {
            get { return _isPropertyNameLocked; }
            set { this.RaiseAndSetIfChanged(ref _isPropertyNameLocked, value); }
        }

        [IgnoreDataMember]
        public CustomFieldJsonEntityScope EntityJsonScope
        {
            get { return _entityJsonScope; }
            set { this.RaiseAndSetIfChanged(ref _entityJsonScope, value); }
        }

        [IgnoreDataMember]
        public bool CanMutateCustomFieldData
        {
            get { return _canMutateCustomFieldData; }
            set { this.RaiseAndSetIfChanged(ref _canMutateCustomFieldData, value); }
        }

        /// <summary>
        /// Non-serialized reference to the definitions in the same group for uniqueness checks (client only).
        /// </summary>
        [IgnoreDataMember]
        public ObservableCollection<CustomFieldDefinition> PropertyNameValidationSiblings { get; set; }

        /// <summary>
        /// True when the current <see cref="PropertyName"/> is invalid (format, empty, or duplicate).
        /// </summary>
        public bool HasPropertyNameValidationError => PropertyNameValidationIssue != CustomFieldPropertyNameIssue.None;

        /// <summary>
        /// Evaluated on each read with no caching. When the siblings collection is null, the
        /// null-conditional passes null to the validator.
        /// </summary>
        public CustomFieldPropertyNameIssue PropertyNameValidationIssue =>
            CustomFieldPropertyNameValidator.GetIssue(this, PropertyNameValidationSiblings?.Cast<ICustomFieldDefinition>());

        /// <summary>
        /// The text is looked up in TranslationSource's current culture at read time. The None
        /// issue, or any other unlisted value, yields null, so no message is shown.
        /// </summary>
        public string PropertyNameValidationMessage
        {
            get
            {
                switch (PropertyNameValidationIssue)
                {
                    case CustomFieldPropertyNameIssue.Empty:
                        return Resources.ResourceManager.GetString(
                            "EditCustomField_PropertyName_Validation_Empty",
                            TranslationSource.Instance.CurrentCulture);
                    case CustomFieldPropertyNameIssue.InvalidFormat:
                        return Resources.ResourceManager.GetString(
                            "EditCustomField_PropertyName_Validation_InvalidFormat",
                            TranslationSource.Instance.CurrentCulture);
                    case CustomFieldPropertyNameIssue.Duplicate:
                        return Resources.ResourceManager.GetString(
                            "EditCustomField_PropertyName_Validation_Duplicate",
                            TranslationSource.Instance.CurrentCulture);
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Lets callers force re-evaluation without a property change, for example after the
        /// sibling collection has been assigned or edited.
        /// </summary>
        public void RefreshPropertyNameValidationDisplay() => RaisePropertyNameValidationForGroup();

        private void RaisePropertyNameValidationForGroup()
        {
            // With no group, only this instance can notify its own validation properties.
            if (PropertyNameValidationSiblings == null)
            {
                this.RaisePropertyChanged(nameof(PropertyNameValidationIssue));
                this.RaisePropertyChanged(nameof(HasPropertyNameValidationError));
                this.RaisePropertyChanged(nameof(PropertyNameValidationMessage));
                return;
            }

            // This instance is notified here only if it is itself an entry of the sibling
            // collection. Null entries are skipped by the null-conditional calls.
            foreach (var sibling in PropertyNameValidationSiblings)
            {
                sibling?.RaisePropertyChanged(nameof(PropertyNameValidationIssue));
                sibling?.RaisePropertyChanged(nameof(HasPropertyNameValidationError));
                sibling?.RaisePropertyChanged(nameof(PropertyNameValidationMessage));
            }
        }

        [DataMember]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { this.RaiseAndSetIfChanged(ref _defaultValue, value); }
        }

        [DataMember]
        public CustomFieldDefinitionType Type
        {
            get { return _type; }
            set { this.RaiseAndSetIfChanged(ref _type, value); }
        }

        [DataMember]
        public CustomFieldDefinitionSource Source
        {
            get { return _source; }
            set { this.RaiseAndSetIfChanged(ref _source, value); }
        }

        /// <summary>
        /// Each new instance gets a fresh GUID string unless a deserialized or assigned value
        /// replaces it.
        /// </summary>
        [DataMember]
        public string Id { get; set; } = Guid.NewGuid().ToString();

        private string _defaultValue = "";
        private CustomFieldDefinitionType _type = CustomFieldDefinitionType.String;
        private CustomFieldDefinitionSource _source = CustomFieldDefinitionSource.CustomFieldsJson;

        #endregion

        #region ICustomFieldDefinition

        /// <summary>
        /// Constant for every instance; it marks this definition as a custom field.
        /// </summary>
        public FieldDefinitionType DefinitionType { get { return FieldDefinitionType.CustomField; } }

        #endregion
    }
}
