/*
 * Lock states with resource keys only; LOCKED = 0 is the default value.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LockState
  {
      [LocalizedDescription("LockStateLocked", typeof(Resources))]
      LOCKED = 0,
      [LocalizedDescription("LockStateMomentaryUnlock", typeof(Resources))]
      MOMENTARY_UNLOCK,
      [LocalizedDescription("LockStateUnlocked", typeof(Resources))]
      UNLOCK,
      [LocalizedDescription("LockStateLockDown", typeof(Resources))]
      LOCK_DOWN,                
      /// <summary>
      /// UNKNOWN jumps to 101, so PENDING and ERROR follow as 102 and 103 and stay apart from the
      /// states 0 to 3. A new state added before this line would take 4.
      /// </summary>
      [LocalizedDescription("LockStateUnknown", typeof(Resources))]
      UNKNOWN = 101,
      [LocalizedDescription("LockStatePending", typeof(Resources))]
      PENDING,
      [LocalizedDescription("LockStateError", typeof(Resources))]
      ERROR
    }
}
