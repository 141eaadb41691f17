/*
 * Lists the two privilege kinds, each carrying a resource-keyed localized description and a plain
 * English description.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  /// <summary>
  /// Zero is Credential, the default kind.
  /// </summary>
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum PrivilegeType
  {
    /// <summary>
    /// The member is named Direct, but both descriptions say Credential, so displayed text differs
    /// from the code name.
    /// </summary>
    [LocalizedDescription ("PrivilegeTypeCredential", typeof (Resources))]
    [Description ("Credential")]
    Direct = 0,
    /// <summary>
    /// The explicit value 1 keeps this number fixed even if members are reordered.
    /// </summary>
    [LocalizedDescription ("PrivilegeTypeAccessProfile", typeof (Resources))]
    [Description ("Access Profile")]
    AccessProfile = 1
  }
}
