/*
 * LED colours as values 0 to 7, each with fixed text and a resource key on Resources.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter(typeof(EnumDescriptionTypeConverter))]
  public enum LEDColorMask
  {
    [Description ("Off")]
    [LocalizedDescription ("ColorMaskOff", typeof (Resources))]
    Off = 0,
    /// <summary>
    /// The values act as a three-bit mask. Red 1, Green 2 and Blue 4 are single bits, and mixes are
    /// their sums: Yellow 3 = Red | Green, Magenta 5 = Red | Blue, Cyan 6 = Green | Blue and White
    /// 7 = all three.
    /// </summary>
    [LocalizedDescription ("ColorMaskRed", typeof (Resources))]
    [Description ("Red")]
    Red = 1,
    [LocalizedDescription ("ColorMaskGreen", typeof (Resources))]
    [Description ("Green")]
    Green = 2,
    [LocalizedDescription ("ColorMaskYellow", typeof (Resources))]
    [Description ("Yellow")]
    Yellow = 3,
    [LocalizedDescription ("ColorMaskBlue", typeof (Resources))]
    [Description ("Blue")]
    Blue = 4,
    [LocalizedDescription ("ColorMaskMagenta", typeof (Resources))]
    [Description ("Magenta")]
    Magenta = 5,
    [LocalizedDescription ("ColorMaskCyan", typeof (Resources))]
    [Description ("Cyan")]
    Cyan = 6,
    [LocalizedDescription ("ColorMaskWhite", typeof (Resources))]
    [Description ("White")]
    White = 7
  }
}
