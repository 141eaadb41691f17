/*
 * Defines the custom field configuration: fixed built-in fields for each entity kind, serializable
 * per-entity settings with enable flags and custom definition lists, a field value holder, and the
 * request and result shapes for renaming or removing JSON property keys across entities. Both
 * definition classes expose Id and DisplayName along with a constant DefinitionType, EntityField
 * or CustomField, that tells them apart.
 */
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.Core.Custom
{
    /// <summary>
    /// Catalog of built-in, non-custom fields for each entity kind, each entry keyed by one of the
    /// ID_ constants.
    /// </summary>
    public static class EntityFieldSettings
    {                                               // Fixed for comatibility purposes when downgrading
        /// <summary>
        /// Each constant's value equals its own name, and the values serve as EntityFieldDefinition
        /// Ids, so changing a value changes the Id those definitions carry.
        /// </summary>
        public const string ID_Organization_Name = "ID_Organization_Name";
        public const string ID_Organization_Notes = "ID_Organization_Notes";
        public const string ID_User_ExternalId = "ID_User_ExternalId";
        public const string ID_User_Notes = "ID_User_Notes";
        public const string ID_Credential_ExternalId = "ID_Credential_ExternalId";
        public const string ID_Credential_Notes = "ID_Credential_Notes";
        public const string ID_Credential_StampedId = "ID_Credential_StampedId";
        public const string ID_Door_ExternalId = "ID_Door_ExternalId";
        public const string ID_Door_Notes = "ID_Door_Notes";
        public const string ID_DoorGroup_ExternalId = "ID_DoorGroup_ExternalId";
        public const string ID_DoorGroup_Notes = "ID_DoorGroup_Notes";

        /// <summary>
        /// These are static, process-wide mutable lists created once, so any Add or Remove is seen
        /// by every caller. The system list starts empty.
        /// </summary>
        public static ICollection<EntityFieldDefinition> SystemFieldDefinitions { get; } = new List<EntityFieldDefinition>();
        /// <summary>
        /// Organization fields are named Organization Name and Organization Notes, whereas the
        /// other entity kinds use External ID and Notes.
        /// </summary>
        public static ICollection<EntityFieldDefinition> OrganizationFieldDefinitions { get; } = new List<EntityFieldDefinition>()
        {
            new EntityFieldDefinition()
            {
                Id = ID_Organization_Name,
                DisplayName = "Organization Name",
            },
            new EntityFieldDefinition()
            {
                Id = ID_Organization_Notes,
                DisplayName = "Organization Notes",
            }
        };
        public static ICollection<EntityFieldDefinition> UserFieldDefinitions { get; } = new List<EntityFieldDefinition>() { 
            new EntityFieldDefinition() 
            {
                Id = ID_User_ExternalId, 
                DisplayName = "External ID", 
            }, 
            new EntityFieldDefinition() 
            { 
                Id = ID_User_Notes, 
                DisplayName = "Notes", 
            } 
        };
        /// <summary>
        /// Credentials have one extra built-in field, Stamped ID, giving three entries instead of
        /// two.
        /// </summary>
        public static ICollection<EntityFieldDefinition> CredentialFieldDefinitions { get; } = new List<EntityFieldDefinition>() { 
            new EntityFieldDefinition() 
            { 
                Id = ID_Credential_ExternalId, 
                DisplayName = "External ID", 
            }, 
            new EntityFieldDefinition() 
            { 
                Id = ID_Credential_Notes, 
                DisplayName = "Notes" 
            }, 
            new EntityFieldDefinition() 
            { 
                Id = ID_Credential_StampedId, 
                DisplayName = "Stamped ID" 
            } 
        };
        public static ICollection<EntityFieldDefinition> DoorFieldDefinitions { get; } = new List<EntityFieldDefinition>() { 
            new EntityFieldDefinition() 
            { 
                Id = ID_Door_ExternalId, 
                DisplayName = "External ID" 
            }, 
            new EntityFieldDefinition() 
            { 
                Id = ID_Door_Notes, 
                DisplayName = "Notes" 
            } 
        };
        public static ICollection<EntityFieldDefinition> DoorGroupFieldDefinitions { get; } = new List<EntityFieldDefinition>() { 
            new EntityFieldDefinition() 
            { 
                Id = ID_DoorGroup_ExternalId, 
                DisplayName = "External ID"
            }, 
            new EntityFieldDefinition() 
            { 
                Id = ID_DoorGroup_Notes, 
                DisplayName = "Notes"
            } 
        };
    }

    /// <summary>
    /// Per-entity switches plus definition lists. On a constructed instance the lists start empty
    /// rather than null, so they can be enumerated and appended to without checks.
    /// </summary>
    [DataContract]
    public class CustomFieldSettings : Contracts.ICustomFieldSettings
    {
        [DataMember]
        public bool CustomSystemFieldsEnabled { get; set; }

        [DataMember]
        public bool CustomOrganizationFieldsEnabled { get; set; }
        [DataMember]
        public bool CustomUserFieldsEnabled { get; set; }
        [DataMember]
        public bool CustomCredentialFieldsEnabled { get; set; }
        [DataMember]
        public bool CustomDoorFieldsEnabled { get; set; }
        [DataMember]
        public bool CustomDoorGroupFieldsEnabled { get; set; }

        [DataMember]
        public ICollection<CustomFieldDefinition> CustomSystemFieldDefinitions { get; set; } = new List<CustomFieldDefinition>();

        /// <summary>
        /// The entity lists are virtual so a subclass can override them; the system list is not
        /// virtual.
        /// </summary>
        [DataMember]
        public virtual ICollection<CustomFieldDefinition> CustomOrganizationFieldDefinitions { get; set; } = new List<CustomFieldDefinition>();

        [DataMember]
        public virtual ICollection<CustomFieldDefinition> CustomUserFieldDefinitions { get; set; } = new List<CustomFieldDefinition>();

        [DataMember]
        public virtual ICollection<CustomFieldDefinition> CustomCredentialFieldDefinitions { get; set; } = new List<CustomFieldDefinition>();

        [DataMember]
        public virtual ICollection<CustomFieldDefinition> CustomDoorFieldDefinitions { get; set; } = new List<CustomFieldDefinition>();

        [DataMember]
        public virtual ICollection<CustomFieldDefinition> CustomDoorGroupFieldDefinitions { get; set; } = new List<CustomFieldDefinition>();
    }

    /// <summary>
    /// DefinitionType is the computed constant EntityField. Id and DisplayName start as empty
    /// strings.
    /// </summary>
    public class EntityFieldDefinition : Contracts.IFieldDefinition
    {
        [DataMember]
        public Contracts.FieldDefinitionType DefinitionType => Contracts.FieldDefinitionType.EntityField;

        [DataMember]
        public string Id { get; set; } = "";

        [DataMember]
        public string DisplayName { get; set; } = "";
    }

    [DataContract]
    public class CustomField
    {
        [DataMember]
        public CustomFieldDefinition Definition { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }

        /// <summary>
        /// ASCII characters, maybe someday supports full characters. Max length depends on definition type (String only for now).
        /// </summary>
        [DataMember]
        public string Value { get; set; }
    }

    [DataContract]
    public class CustomFieldDefinition : Contracts.ICustomFieldDefinition
    {
        /// <summary>
        /// Computed constant CustomField with no DataMember, so it is not part of the serialized
        /// contract.
        /// </summary>
        public Contracts.FieldDefinitionType DefinitionType => Contracts.FieldDefinitionType.CustomField;
        [DataMember]
        public string Id { get; set; } = "";

        [DataMember]
        public string DisplayName { get; set; } = "";

        /// <summary>
        /// JSON key for the value when Source is CustomFieldsJson; CustomFieldPropertyNameValidator
        /// checks it for format and duplicates.
        /// </summary>
        [DataMember]
        public string PropertyName { get; set; } = "";

        /// <summary>
        /// ASCII characters only for now. Will maximize on String.MaxValue length bytes.
        /// </summary>
        [DataMember]
        public string DefaultValue { get; set; } = "";

        /// <summary>
        /// New definitions default to the String type stored in the JSON key list; setting Source
        /// to a slot such as Varchar30_1 selects a fixed column instead.
        /// </summary>
        [DataMember]
        public CustomFieldDefinitionType Type { get; set; } = CustomFieldDefinitionType.String;

        /// <summary>Where this definition is stored (JSON null key vs CustomSettings column).</summary>
        [DataMember]
        public CustomFieldDefinitionSource Source { get; set; } = CustomFieldDefinitionSource.CustomFieldsJson;
    }

    /// <summary>Server-authoritative request from Settings to rename JSON keys (or a material subset) across entities in one transaction.</summary>
    [DataContract]
    public class CustomFieldJsonRenameRequest
    {
        /// <summary>
        /// Scope selects which entity kind's JSON is rewritten, from Organization through System.
        /// </summary>
        [DataMember]
        public CustomFieldJsonEntityScope Scope { get; set; }

        /// <summary>
        /// The old and new names are held as given; this class does no trimming or format check.
        /// </summary>
        [DataMember]
        public string OldPropertyName { get; set; }

        [DataMember]
        public string NewPropertyName { get; set; }
    }

    /// <summary>Request to remove a JSON property key across entities (definition permanent delete).</summary>
    [DataContract]
    public class CustomFieldJsonRemovePropertyRequest
    {
        [DataMember]
        public CustomFieldJsonEntityScope Scope { get; set; }

        [DataMember]
        public string PropertyName { get; set; }
    }

    [DataContract]
    public class CustomFieldJsonMutationResult
    {
        [DataMember]
        public bool Success { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        [DataMember]
        public int UpdatedRowCount { get; set; }

        /// <summary>
        /// Success with the count of rows changed; ErrorMessage stays null.
        /// </summary>
        public static CustomFieldJsonMutationResult Ok(int updatedRowCount)
        {
            return new CustomFieldJsonMutationResult { Success = true, UpdatedRowCount = updatedRowCount };
        }

        /// <summary>
        /// Failure with a message coerced from null to empty, so a failed result always has a
        /// non-null ErrorMessage; UpdatedRowCount stays 0.
        /// </summary>
        public static CustomFieldJsonMutationResult Fail(string message)
        {
            return new CustomFieldJsonMutationResult { Success = false, ErrorMessage = message ?? "" };
        }
    }
}
