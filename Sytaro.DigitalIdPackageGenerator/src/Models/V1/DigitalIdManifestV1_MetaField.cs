/*
 * Settable meta field that defaults to CENTER alignment, with a separate default formatting object
 * for the key and for the value. Clone copies Key, Value and Position, but the copy refers to the
 * same formatting instances as the source, so a change to a shared formatting object shows through
 * both fields. The instance Clone simply forwards to the static one.
 */
using Sytaro.DigitalIdPackageGenerator.Interfaces.V1;

namespace Sytaro.DigitalIdPackageGenerator.Models.V1
{
    public class DigitalIdManifestV1_MetaField : IDigitalIdManifestV1_MetaField
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public DigitalIdManifestV1_Position Position { get; set; } = DigitalIdManifestV1_Position.CENTER;
        public IDigitalIdManifestV1_Formatting ValueFormatting { get; set; } = new DigitalIdManifestV1_Formatting();
        public IDigitalIdManifestV1_Formatting KeyFormatting { get; set; } = new DigitalIdManifestV1_Formatting();
        public DigitalIdManifestV1_MetaField Clone()
        {
            return Clone(this);
        }
        public static DigitalIdManifestV1_MetaField Clone(DigitalIdManifestV1_MetaField metaField)
        {
            return new DigitalIdManifestV1_MetaField
            {
                Key = metaField.Key,
                Value = metaField.Value,
                Position = metaField.Position,
                ValueFormatting = metaField.ValueFormatting,
                KeyFormatting   = metaField.KeyFormatting,
            };
        }
    }
}
