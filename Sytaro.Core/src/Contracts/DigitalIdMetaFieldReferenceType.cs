/*
 * Whether a referenced field appears as text or goes into a barcode; Text is the default.
 */
namespace Sytaro.Core.Contracts
{
    public enum DigitalIdMetaFieldReferenceType
    {
        Text,
        Barcode
    }
}
