using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Server side of the client's CustomFieldsReactiveObject: the custom field values of an entity
    /// are stored in CustomFieldsJson as one JSON object keyed by the definitions' property names
    /// (a field at its default has no key); CustomFields is the list the client edits, with the
    /// definitions of the entity's type, and CustomFieldsJsonForWcf carries that list.
    /// </summary>
    [DataContract]
    public abstract class CustomFieldsEntityBase : EntityBase
    {
        [DataMember]
        public string CustomFieldsJson { get; set; }

        [NotMapped]
        public List<CustomField> CustomFields { get; set; }

        /// <summary>
        /// An entity read from the database gets its list from the stored values and the current
        /// definitions of the configuration.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string CustomFieldsJsonForWcf
        {
            get
            {
                if (CustomFields == null)
                    UpdateCustomFields(JsonConvert.DeserializeObject<CustomFieldSettings>(App.Configuration.CustomFieldSettingsJson ?? ""));
                return JsonConvert.SerializeObject(CustomFields);
            }
            set => CustomFields = JsonConvert.DeserializeObject<List<CustomField>>(value ?? "");
        }

        public void UpdateCustomFields(ICustomFieldSettings cfss)
        {
            var values = CustomFieldValues();
            CustomFields = CustomFieldDefinitions(cfss).Select(definition => (string)values[definition.PropertyName] is string value
                ? new CustomField { Definition = definition, Value = value }
                : new CustomField { Definition = definition, IsDefault = true, Value = definition.DefaultValue }).ToList();
        }

        public CustomField GetCustomField(string definitionId)
        {
            return CustomFields?.FirstOrDefault(x => x.Definition?.Id == definitionId);
        }

        /// <summary>
        /// Writes the list's values into the stored JSON; keys the list does not name are kept.
        /// </summary>
        public void UpdateCustomFieldsJsonString()
        {
            if (CustomFields == null)
                return;
            var values = CustomFieldValues();
            foreach (var field in CustomFields.Where(x => x.Definition != null))
            {
                if (field.IsDefault)
                    values.Remove(field.Definition.PropertyName);
                else
                    values[field.Definition.PropertyName] = field.Value;
            }
            CustomFieldsJson = values.ToString(Formatting.None);
        }

        private JObject CustomFieldValues()
        {
            return string.IsNullOrEmpty(CustomFieldsJson) ? new JObject() : JObject.Parse(CustomFieldsJson);
        }

        /// <summary>
        /// The enabled definitions of the entity's type (the settings hold none for user groups).
        /// </summary>
        private IEnumerable<CustomFieldDefinition> CustomFieldDefinitions(ICustomFieldSettings cfss)
        {
            switch (this)
            {
                case Organization _ when cfss?.CustomOrganizationFieldsEnabled == true:
                    return cfss.CustomOrganizationFieldDefinitions;
                case User _ when cfss?.CustomUserFieldsEnabled == true:
                    return cfss.CustomUserFieldDefinitions;
                case Credential _ when cfss?.CustomCredentialFieldsEnabled == true:
                    return cfss.CustomCredentialFieldDefinitions;
                case Door _ when cfss?.CustomDoorFieldsEnabled == true:
                    return cfss.CustomDoorFieldDefinitions;
                case DoorGroup _ when cfss?.CustomDoorGroupFieldsEnabled == true:
                    return cfss.CustomDoorGroupFieldDefinitions;
                default:
                    return Enumerable.Empty<CustomFieldDefinition>();
            }
        }
    }
}
