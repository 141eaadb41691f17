/*
 * Health of a lock reader's communication, with resource keys only. COMM_STATE_UNUSED = 0 is the
 * default, and HEALTHY, UNHEALTHY and UNRESPONSIVE follow as 1, 2 and 3.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum LockReaderCommState
  {
      [LocalizedDescription("LockReaderStateUnused", typeof(Resources))]
      COMM_STATE_UNUSED = 0,    
      [LocalizedDescription("LockReaderStateHealthy", typeof(Resources))]
      COMM_STATE_HEALTHY,      
      [LocalizedDescription("LockReaderStateUnhealthy", typeof(Resources))]
      COMM_STATE_UNHEALTHY,    
      [LocalizedDescription("LockReaderStateUnresponsive", typeof(Resources))]
      COMM_STATE_UNRESPONSIVE  
  }
}
