/*
 * License kinds with resource keys only. Numbering starts at 1, so a value of 0 names no member.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LicenseType
  {
    [LocalizedDescription ("LicenseTypeStandard", typeof (Resources))]
    Standard = 1,      
    [LocalizedDescription ("LicenseTypeTrial", typeof (Resources))]
    Trial = 2
  }
}
