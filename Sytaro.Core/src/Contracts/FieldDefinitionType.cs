/*
 * Separates entity fields from custom fields; EntityField is 0 and so the default.
 */
namespace Sytaro.Core.Contracts
{
    public enum FieldDefinitionType
    {
        EntityField,
        CustomField
    }
}
