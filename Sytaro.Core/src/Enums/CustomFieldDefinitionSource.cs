/*
 * Where custom field values are stored: custom fields json or external data; json is 0.
 */
namespace Sytaro.Core.Enums
{
    public enum CustomFieldDefinitionSource
    {
        CustomFieldsJson,
        ExternalData
    }
}
