/*
 * Formatting whose defaults are visible, not bold, not italic, and black text given as the hex
 * string #000000.
 */
using Sytaro.DigitalIdPackageGenerator.Interfaces.V1;

namespace Sytaro.DigitalIdPackageGenerator.Models.V1
{
    public class DigitalIdManifestV1_Formatting : IDigitalIdManifestV1_Formatting
    {
        public bool Show { get; set; } = true;
        public bool Bold { get; set; } = false;
        public bool Italic { get; set; } = false;
        public string Color { get; set; } = "#000000";
    }
}
