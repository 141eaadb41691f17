/*
 * Progress and result states for a message sent to a lock, with fixed display text and
 * EnumDescriptionTypeConverter attached. Members after UNKNOWN = 0 take implicit values, DONE = 1
 * through BUSY = 16, so inserting a member shifts every later number.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LockMessageStatus
  {   
      /// <summary>
      /// UNKNOWN's fixed text is whitespace only.
      /// </summary>
      [Description("   ")]
      UNKNOWN = 0,
      [Description("Done")]
      DONE,
      [Description("Failure: Try Again")]
      FAILURE_TRYAGAIN,
      [Description("Failed")]
      FAILURE_STOP,
      [Description("Failed: Invalid Keys")]
      FAILURE_INVALID_KEYS,
      [Description("Failed: Not In Range")]
      FAILURE_NOT_IN_RANGE,                             
      [Description("Initializing")]
      BLE_INIT,
      [Description("Connected")]
      BLE_CONNECTED,
      [Description("Negotiated")]
      BLE_MTU_NEGOTIATED,
      [Description("Authenticated")]
      BLE_AUTHENTICATED,
      /// <summary>
      /// BLE_BUSY (10) shares its text with BUSY (16), and BLE_CANCELED (11) shares its text with
      /// CANCELLED (12), so only the number tells each pair apart.
      /// </summary>
      [Description("Error: Device Busy")]
      BLE_BUSY,
      [Description("Canceled")]
      BLE_CANCELED,
      [Description("Canceled")]
      CANCELLED,
      [Description("Error")]
      ERROR,
      [Description("Pending")]
      SENT_PENDING,
      [Description("Synchronizing")]
      SYNCHRONIZING,
      [Description("Error: Device Busy")]
      BUSY,
      /// <summary>
      /// SENDING_COMMAND is set to 100, apart from the implicit run that ends at 16.
      /// </summary>
      [Description("Sending...")]
      SENDING_COMMAND = 100
    }
}
