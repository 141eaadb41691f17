/*
 * Mutable version 1 manifest model. Version is fixed at 1. The constructor starts both collections
 * as empty lists, so a new manifest can be enumerated and serialized without null checks; the
 * setters may still replace them.
 */
using Sytaro.DigitalIdPackageGenerator.Interfaces.V1;
using System;
using System.Collections.Generic;

namespace Sytaro.DigitalIdPackageGenerator.Models.V1
{
    public class DigitalIdManifestV1 : IDigitalIdManifestV1
    {

        public int Version
        {
            get
            {
                return 1;
            }
        }
       
        public string Name { get; set; }
        public IEnumerable<IDigitalIdManifestV1_MetaField> MetaFields { get; set; }

        public IEnumerable<IDigitalIdManifestV1_ImageSource> ImageSources { get; set; }

        public DigitalIdManifestV1() {
            MetaFields = new List<IDigitalIdManifestV1_MetaField>();
            ImageSources = new List<IDigitalIdManifestV1_ImageSource>();
        }
    }
}
