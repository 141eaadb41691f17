/*
 * Relay settings: Disabled = 0 is the default, and the two enabled values choose whether power
 * unlocks (1) or locks (2).
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum Relay_Options
  {
    [LocalizedDescription ("Relay_OptionsDisabled", typeof (Resources))]
    [Description ("Disabled")]
    Disabled = 0,
    /// <summary>
    /// These resource keys do not repeat the member names, so renaming the members leaves the
    /// resource lookup unchanged.
    /// </summary>
    [LocalizedDescription ("Relay_OptionsNormallyOpen", typeof (Resources))]
    [Description ("Enabled - Powered to Unlock")]
    PowerToUnlock = 1,    
    [LocalizedDescription ("Relay_OptionsEnabledNormallyClosed", typeof (Resources))]
    [Description ("Enabled - Powered to Lock")]    
    PowerToLock = 2  
  }
}
