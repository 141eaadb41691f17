/*
 * Interval units with implicit values: Unknown 0, Seconds 1, Minutes 2, Days 3.
 */
namespace Sytaro.Core.Enums
{
  public enum ScheduleIntervalType
    {
      Unknown = 0,
      Seconds,
      Minutes,
      Days,      
    }
}
