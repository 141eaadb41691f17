/*
 * Settable image source. PackageGenerator writes SourceStream into the archive under FileName and
 * disposes it after copying.
 */
using Sytaro.DigitalIdPackageGenerator.Interfaces.V1;
using System;
using System.IO;

namespace Sytaro.DigitalIdPackageGenerator.Models.V1
{
    public class DigitalIdManifestV1_ImageSource : IDigitalIdManifestV1_ImageSource
    {
        public DigitalIdManifestV1_ImageSourceType Type { get; set; }
        public string FileName { get; set; }
        public Stream SourceStream { get; set; }
    }
}
