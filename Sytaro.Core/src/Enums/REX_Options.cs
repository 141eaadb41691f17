/*
 * REX input options as hex values: 0x00 disables it, and the two enabled settings differ only in
 * active level. Disabled is the value of an unset field.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum REX_Options
  {
    [LocalizedDescription ("REX_OptionsDisabled", typeof (Resources))]
    [Description ("Disabled")]
    Disabled = 0x00,
    [LocalizedDescription ("REX_OptionsActiveLow", typeof (Resources))]
    [Description ("Enabled - Active Low")]
    ActiveLow = 0x01,
    [LocalizedDescription ("REX_OptionsActiveHigh", typeof (Resources))]
    [Description ("Enabled - Active High")]
    ActiveHigh = 0x02,
  }
}
