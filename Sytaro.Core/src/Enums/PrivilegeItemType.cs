/*
 * Kinds of item a privilege can target, explicitly 0 to 3, each with fixed text and a resource key
 * on Resources. Door = 0 is the value of an unset field.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum PrivilegeItemType
  {
    [LocalizedDescription ("PrivilegeItemTypeDoor", typeof (Resources))]
    [Description ("Door")]
    Door = 0,
    [LocalizedDescription ("PrivilegeItemTypeDoorGroup", typeof (Resources))]
    [Description ("Door Group")]
    DoorGroup = 1,
    [LocalizedDescription ("PrivilegeItemTypeUser", typeof (Resources))]
    [Description ("User")]
    User = 2,
    [LocalizedDescription ("PrivilegeItemTypeUserGroup", typeof (Resources))]
    [Description ("User Group")]
    UserGroup = 3
  }
}
