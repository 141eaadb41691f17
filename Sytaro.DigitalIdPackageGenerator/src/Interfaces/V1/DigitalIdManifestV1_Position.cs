/*
 * Horizontal alignment choices that a meta field can carry.
 */
namespace Sytaro.DigitalIdPackageGenerator.Interfaces.V1
{
    public enum DigitalIdManifestV1_Position
    {
        LEFT,
        RIGHT,
        CENTER
    }
}
