/*
 * Validates custom-field property names one definition group at a time and reports only the first
 * group that fails, as a single localized message. Each group's list goes to
 * CustomFieldPropertyNameValidator.TryValidateDefinitions on its own, so a name repeated in two
 * different groups is not a duplicate here. Null settings and null groups count as valid.
 */
using System.Linq;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Checks that every <see cref="CustomFieldDefinition"/> of the settings has a valid, unique
    /// <see cref="CustomFieldDefinition.PropertyName"/> per group.
    /// </summary>
    public static class CustomFieldSettingsValidation
    {
        /// <summary>
        /// Validates <paramref name="settings"/>; <paramref name="errorMessage"/> is null when valid.
        /// </summary>
        public static bool TryValidatePropertyNames(CustomFieldSettings settings, out string errorMessage)
        {
            // Set before any early return, so every successful path leaves the message null.
            errorMessage = null;

            if (settings == null)
            {
                return true;
            }

            // This array's order decides which group is reported when several fail. Here user
            // group fields come last, unlike the enumeration order in
            // CustomFieldDefinitionLockHelper.
            var groups = new[]
            {
                (Resources.CustomFieldSettings_CustomSystemFields, settings.CustomSystemFieldDefinitions),
                (Resources.CustomFieldSettings_CustomOrganizationFields, settings.CustomOrganizationFieldDefinitions),
                (Resources.CustomFieldSettings_CustomUserFields, settings.CustomUserFieldDefinitions),
                (Resources.CustomFieldSettings_CustomCredentialFields, settings.CustomCredentialFieldDefinitions),
                (Resources.CustomFieldSettings_CustomDoorFields, settings.CustomDoorFieldDefinitions),
                (Resources.CustomFieldSettings_CustomDoorGroupFields, settings.CustomDoorGroupFieldDefinitions),
                (Resources.CustomFieldSettings_CustomUserGroupFields, settings.CustomUserGroupFieldDefinitions)
            };

            foreach (var group in groups)
            {
                var groupName = group.Item1;
                var definitions = group.Item2;
                if (definitions == null)
                {
                    continue;
                }

                // Copies the group into a list of the interface type that the shared validator
                // expects.
                var forValidation = definitions.Cast<ICustomFieldDefinition>().ToList();
                // Only the first issue the validator reports is used, and the third out value is
                // discarded.
                if (CustomFieldPropertyNameValidator.TryValidateDefinitions(forValidation, out CustomFieldPropertyNameIssue issue, out _))
                {
                    continue;
                }

                var culture = TranslationSource.Instance.CurrentCulture;
                string reason;
                switch (issue)
                {
                    case CustomFieldPropertyNameIssue.Empty:
                        reason = Resources.ResourceManager.GetString("EditCustomField_PropertyName_Validation_Empty", culture);
                        break;
                    case CustomFieldPropertyNameIssue.InvalidFormat:
                        reason = Resources.ResourceManager.GetString("EditCustomField_PropertyName_Validation_InvalidFormat", culture);
                        break;
                    case CustomFieldPropertyNameIssue.Duplicate:
                        reason = Resources.ResourceManager.GetString("EditCustomField_PropertyName_Validation_Duplicate", culture);
                        break;
                    default:
                        // An unexpected issue value still produces a message, just with an empty
                        // reason.
                        reason = string.Empty;
                        break;
                }

                // The format resource receives the group name as argument 0 and the reason as
                // argument 1. If the lookup returned null, string.Format would throw an
                // ArgumentNullException.
                var prefix = Resources.ResourceManager.GetString("Settings_CustomField_Validation_ErrorFormat", culture);
                errorMessage = string.Format(prefix, groupName, reason);
                // Later groups are not checked once one fails.
                return false;
            }

            return true;
        }
    }
}
