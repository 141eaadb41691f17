/*
 * Lock sound themes with fixed text; BasicBeep = 0 is the default.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LockAudioTheme
  {
    [Description ("Basic Beep")]
    BasicBeep = 0,
    [Description ("Melody")]
    Melody = 1
  }
}
