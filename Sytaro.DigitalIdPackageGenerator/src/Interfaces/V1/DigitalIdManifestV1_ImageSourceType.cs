/*
 * Identifies which part of the digital ID an image source supplies.
 */
namespace Sytaro.DigitalIdPackageGenerator.Interfaces.V1
{
    public enum DigitalIdManifestV1_ImageSourceType
    {
        HEADER,
        USER,
        BARCODE,
        FOOTER
    }
}
