/*
 * Recipient kinds with fixed text and resource keys. USER = 0 is the default, and USER_GROUP takes
 * 1 implicitly.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum RecipientType
  {
    [LocalizedDescription ("RecipientTypeUSER", typeof (Resources))]
    [Description ("User")]
    USER = 0,
    [LocalizedDescription ("RecipientTypeUSER_GROUP", typeof (Resources))]
    [Description ("UserGroup")]
    USER_GROUP
  }
}
