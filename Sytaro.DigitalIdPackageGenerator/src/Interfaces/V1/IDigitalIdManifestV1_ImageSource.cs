/*
 * Describes one image to package: its role, archive file name and content stream.
 */
using System.IO;

namespace Sytaro.DigitalIdPackageGenerator.Interfaces.V1
{
    public interface IDigitalIdManifestV1_ImageSource
    {

        DigitalIdManifestV1_ImageSourceType Type { get; }
        string FileName { get; }

        Stream SourceStream { get; }
    }
}
