/*
 * Node kinds with resource keys only. Values are implicit, User = 0 through AccessProfile = 4, so
 * reordering them changes stored numbers, and User is the default.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum NodeTypeEnum
  {
    [LocalizedDescription ("NodeTypeEnumUser", typeof (Resources))]
    User = 0,
    [LocalizedDescription ("NodeTypeEnumCredential", typeof (Resources))]
    Credential,
    [LocalizedDescription ("NodeTypeEnumDoor", typeof (Resources))]
    Door,
    [LocalizedDescription ("NodeTypeEnumDoorGroup", typeof (Resources))]
    DoorGroup,
    [LocalizedDescription ("NodeTypeEnumAccessProfile", typeof (Resources))]
    AccessProfile
  }
}
