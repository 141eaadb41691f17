/*
 * Settings that hold an enabled flag and a collection of custom field definitions for each of six
 * scopes: system, organization, user, credential, door and door group. Each flag and its
 * collection are set independently, so a scope can hold definitions while its flag is off.
 * ICustomFieldsEntity.UpdateCustomFields takes these settings as its input.
 */
using Sytaro.Core.Contracts;
using System.Collections.Generic;

namespace Sytaro.Core.Contracts
{
    public interface ICustomFieldSettings
    {
        bool CustomSystemFieldsEnabled { get; set; }
        ICollection<Custom.CustomFieldDefinition> CustomSystemFieldDefinitions { get; set; }

        bool CustomOrganizationFieldsEnabled { get; set; }
        ICollection<Custom.CustomFieldDefinition> CustomOrganizationFieldDefinitions { get; set; }

        bool CustomUserFieldsEnabled { get; set; }
        ICollection<Custom.CustomFieldDefinition> CustomUserFieldDefinitions { get; set; }

        bool CustomCredentialFieldsEnabled { get; set; }
        ICollection<Custom.CustomFieldDefinition> CustomCredentialFieldDefinitions { get; set; }

        bool CustomDoorFieldsEnabled { get; set; }
        ICollection<Custom.CustomFieldDefinition> CustomDoorFieldDefinitions { get; set; }

        bool CustomDoorGroupFieldsEnabled { get; set; }
        ICollection<Custom.CustomFieldDefinition> CustomDoorGroupFieldDefinitions { get; set; }
    }
}
