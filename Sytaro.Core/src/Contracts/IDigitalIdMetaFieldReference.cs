using Sytaro.Core.DigitalId;
using Sytaro.Core.Enums;

namespace Sytaro.Core.Contracts
{
    public interface IDigitalIdMetaFieldReference
    {
        string Id { get; set; } //Guid string
        SourceEntityType SourceEntityType { get; set; }
        FieldDefinitionType FieldDefinitionType { get; set; }
        /// <summary>
        /// Id of an IFieldDefinition, read together with FieldDefinitionType and SourceEntityType.
        /// </summary>
        string FieldDefinitionId { get; set; }
        DigitalIdMetaFieldReferenceType Type { get; set; } // is it a text or does it go in a barcode
        DigitalIdBarCodeType BarCodeType { get; set; }
    }
}
