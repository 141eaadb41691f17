/*
 * Firmware targets, each with fixed text and a resource key, converted through
 * EnumDescriptionTypeConverter.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum FirmwareType
  {
    /// <summary>
    /// None is -1 so that 0 stays Controller, which means an unset field reads as Controller, not
    /// None.
    /// </summary>
    [LocalizedDescription ("FirmwareTypeNone", typeof (Resources))]
    [Description ("")]
    None = -1,
    [LocalizedDescription ("FirmwareTypeController", typeof (Resources))]
    [Description ("Controller")]
    Controller = 0,
    [LocalizedDescription ("FirmwareTypeLockExterior", typeof (Resources))]
    [Description ("Lock Exterior")]
    LockExterior = 1,
    [LocalizedDescription ("FirmwareTypeLockInterior", typeof (Resources))]
    [Description ("Lock Interior")]
    LockInterior = 2,    
  }
}
