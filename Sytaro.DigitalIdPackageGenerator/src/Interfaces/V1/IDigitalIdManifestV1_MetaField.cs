/*
 * A key/value pair to display, with its alignment and separate formatting for the key and the
 * value.
 */
namespace Sytaro.DigitalIdPackageGenerator.Interfaces.V1
{
    public interface IDigitalIdManifestV1_MetaField
    {
        string Key { get; }

        string Value { get; }

        DigitalIdManifestV1_Position Position { get; }

        IDigitalIdManifestV1_Formatting KeyFormatting { get; }
        IDigitalIdManifestV1_Formatting ValueFormatting { get; }

    }
}
