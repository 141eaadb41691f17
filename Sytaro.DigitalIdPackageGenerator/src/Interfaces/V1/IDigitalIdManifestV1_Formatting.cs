/*
 * Display flags and a color string applied to a field's key or value.
 */
namespace Sytaro.DigitalIdPackageGenerator.Interfaces.V1
{
    public interface IDigitalIdManifestV1_Formatting
    {
        bool Show { get; }
        bool Bold { get; }
        bool Italic { get; }
        string Color { get; }
    }
}
