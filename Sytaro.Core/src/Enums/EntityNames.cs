/*
 * Names thirteen entity kinds as plain implicit values, from Door = 0 through AccessProfile = 12.
 */
namespace Sytaro.Core.Enums
{
  public enum EntityNames
  {
    Door,
    DoorGroup,
    User,
    Credential,
    Controller,
    ControllerFirmware,
    Operator,
    OperatorMPD,
    TimeSchedule,
    TimeInterval,
    Calendar,
    CalendarEvent,
    AccessProfile,
  }
}
