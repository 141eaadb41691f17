/*
 * Failure behaviours as explicit values 0 to 3, each with a resource key on Resources, with
 * EnumDescriptionTypeConverter attached for conversion.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum FailureCondition
  {
    /// <summary>
    /// Unassigned is 0, the value of an unset field. It carries only a resource key and no fixed
    /// Description text.
    /// </summary>
    [LocalizedDescription ("FailureConditionUnassigned", typeof (Resources))]
    Unassigned = 0,
    [LocalizedDescription ("FailureConditionFailAsIs", typeof (Resources))]
    [Description ("Fail As Is")]
    FailAsIs = 1,
    [LocalizedDescription ("FailureConditionFailSafe", typeof (Resources))]
    [Description ("Fail Safe")]
    FailSafe = 2,
    [LocalizedDescription ("FailureConditionFailSecure", typeof (Resources))]
    [Description ("Fail Secure")]
    FailSecure = 3
  }
}
