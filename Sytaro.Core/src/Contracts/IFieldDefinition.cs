/*
 * Common shape of field definitions: a string id, a display name and a read-only definition type.
 */
namespace Sytaro.Core.Contracts
{
    public interface IFieldDefinition
    {
        string Id { get; set; } //Guid string
        string DisplayName { get; set; }
        FieldDefinitionType DefinitionType { get; }
    }
}
