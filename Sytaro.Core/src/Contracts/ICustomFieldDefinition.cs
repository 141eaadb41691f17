/*
 * A field definition that adds a property name, a default value, a value type, and whether values
 * come from the custom fields json or from external data.
 */
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;
using System.ComponentModel;

namespace Sytaro.Core.Contracts
{
    public interface ICustomFieldDefinition : IFieldDefinition
    {
        string PropertyName { get; set; }
        string DefaultValue { get; set; }
        CustomFieldDefinitionType Type { get; set; }
        CustomFieldDefinitionSource Source { get; set; }
    }
}
