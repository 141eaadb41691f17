/*
 * Send states with fixed text and implicit values: PENDING 0, SENT 1, ERROR_NO_ADDRESS 2, NONE 3.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum SendState
  {
      [Description("Pending")]
      PENDING = 0,
      [Description("Sent")]
      SENT,
      [Description("Error - no address")]
      ERROR_NO_ADDRESS,
      [Description("None")]
      NONE
  }
}
