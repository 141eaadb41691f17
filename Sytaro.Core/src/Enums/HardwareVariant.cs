/*
 * Hardware variants 0 to 3 with fixed display text only and no resource keys; None = 0 is the
 * default.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum HardwareVariant
  {
    [Description ("None")]
    None = 0,
    [Description ("Deadbolt")]
    Deadbolt = 1,
    [Description ("Button")]
    Button = 2,
    [Description ("Onboard REX (PIR)")]
    OnboardPIR = 3
  }
}
