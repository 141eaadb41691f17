/*
 * Sets or clears the client-only property-name lock on every custom-field definition held by a
 * CustomFieldSettings. A lazy iterator walks the seven definition groups in a fixed order. Null
 * settings, null groups and null entries are skipped without error, so a partially filled settings
 * object is handled.
 */
using System.Collections.Generic;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Manages the <see cref="CustomFieldDefinition.IsPropertyNameLocked"/> state of all
    /// custom field definitions inside a <see cref="CustomFieldSettings"/>.
    /// </summary>
    public static class CustomFieldDefinitionLockHelper
    {
        /// <summary>
        /// Sets every custom-field definition's <see cref="CustomFieldDefinition.IsPropertyNameLocked"/>
        /// to the given value. Use <c>true</c> to lock all (normal), <c>false</c> to allow editing.
        /// </summary>
        public static void MarkAllPropertyNamesLocked(CustomFieldSettings settings, bool locked)
        {
            // Null settings is a no-op rather than an exception.
            if (settings is null)
                return;

            foreach (var definition in EnumerateDefinitions(settings))
            {
                // Null entries inside a group are tolerated and left alone.
                if (definition is not null)
                    definition.IsPropertyNameLocked = locked;
            }
        }

        /// <summary>
        /// A lazy iterator, so each group is read only when enumeration reaches it. The order is
        /// system, organization, user, user group, credential, door, then door group.
        /// </summary>
        private static IEnumerable<CustomFieldDefinition> EnumerateDefinitions(CustomFieldSettings s)
        {
            if (s.CustomSystemFieldDefinitions is not null)
                foreach (var x in s.CustomSystemFieldDefinitions) yield return x;
            if (s.CustomOrganizationFieldDefinitions is not null)
                foreach (var x in s.CustomOrganizationFieldDefinitions) yield return x;
            if (s.CustomUserFieldDefinitions is not null)
                foreach (var x in s.CustomUserFieldDefinitions) yield return x;
            if (s.CustomUserGroupFieldDefinitions is not null)
                foreach (var x in s.CustomUserGroupFieldDefinitions) yield return x;
            if (s.CustomCredentialFieldDefinitions is not null)
                foreach (var x in s.CustomCredentialFieldDefinitions) yield return x;
            if (s.CustomDoorFieldDefinitions is not null)
                foreach (var x in s.CustomDoorFieldDefinitions) yield return x;
            if (s.CustomDoorGroupFieldDefinitions is not null)
                foreach (var x in s.CustomDoorGroupFieldDefinitions) yield return x;
        }
    }
}
