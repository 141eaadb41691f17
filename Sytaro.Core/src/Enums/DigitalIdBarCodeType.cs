/*
 * Barcode symbologies for digital ID fields, both linear and 2D; UPC_A is 0 and the default.
 */
namespace Sytaro.Core.Enums
{
    public enum DigitalIdBarCodeType
    {
        UPC_A,
        EAN_8,
        EAN_13,
        Code_39,
        Code_128,
        ITF,
        Codabar,
        QR_Code,
        PDF_417,
        Aztec,
        Data_Matrix
    }
}
