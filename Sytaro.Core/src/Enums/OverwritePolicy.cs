/*
 * Overwrite policies with resource keys; implicit values make Circular 0, the default, and Fixed
 * 1.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum OverwritePolicy
  {
    [LocalizedDescription ("OverwritePolicyCircular", typeof (Resources))]
    Circular,
    [LocalizedDescription ("OverwritePolicyFixed", typeof (Resources))]
    Fixed
  }
}
