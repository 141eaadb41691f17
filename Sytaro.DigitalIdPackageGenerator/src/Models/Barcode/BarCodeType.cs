/*
 * Barcode symbologies that GetWriter can render, each mapped to a ZXing format.
 */
namespace Sytaro.DigitalIdPackageGenerator.Models.Barcode
{
    public enum BarCodeType {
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
