/*
 * Kinds of stored media, explicitly IMAGE = 0, CONTROLLER_FIRMWARE = 1 and LOCK_FIRMWARE = 2.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum MediaType
  {
    IMAGE = 0,
    CONTROLLER_FIRMWARE = 1,
    LOCK_FIRMWARE = 2    
  }
}
