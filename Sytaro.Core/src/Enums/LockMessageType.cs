/*
 * Kinds of lock message, with implicit values from LM_GENERIC = 0 to LM_REQUEST_LOCK_INFO = 5.
 */
namespace Sytaro.Core.Enums
{
  public enum LockMessageType
    {
      LM_GENERIC = 0,
      LM_STIMULI,
      LM_LOCK_CONFIG,
      LM_REQUEST_AUDITS,
      LM_FIRMWARE,
      LM_REQUEST_LOCK_INFO,
    }
}
