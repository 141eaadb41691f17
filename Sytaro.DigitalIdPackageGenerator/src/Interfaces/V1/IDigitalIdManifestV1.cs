/*
 * Read-only contract for a version 1 manifest: a name, its meta fields and its image sources,
 * extending IDigitalIdManifest.
 */
using System.Collections.Generic;

namespace Sytaro.DigitalIdPackageGenerator.Interfaces.V1
{
    public interface IDigitalIdManifestV1 : IDigitalIdManifest
    {
        string Name { get; }
        IEnumerable<IDigitalIdManifestV1_MetaField> MetaFields { get; }
        IEnumerable<IDigitalIdManifestV1_ImageSource> ImageSources { get; }
    }
}
