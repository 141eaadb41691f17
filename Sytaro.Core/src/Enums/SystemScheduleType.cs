/*
 * Kinds of system schedule; Unknown = 0 is the default, and three schedule kinds follow as 1 to 3.
 */
namespace Sytaro.Core.Enums
{
  public enum SystemScheduleType
  {
    Unknown = 0,
    AuditPullScheduleFilter,
    DeviceActionSchedule,
    ServerBackupSchedule
  }
}
