/*
 * Labels where an event came from. Each member pairs fixed text with a resource key on Resources,
 * and EnumDescriptionTypeConverter is attached for conversion. Every value is explicit, and
 * together they cover 0 to 16 with none missing, so the next free number is 17. Declaration order
 * does not follow the numbers, so a member's position in the list never tells its value.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum EventSourceType
  {
    [LocalizedDescription ("EventSourceTypeLockAudit", typeof (Resources))]
    [Description ("Lock Audit")]
    LockAudit = 1,
    [LocalizedDescription ("EventSourceTypeDoor", typeof (Resources))]
    [Description ("Door")]
    Door = 2,
    /// <summary>
    /// DoorGroup is declared beside Door but numbered 12, after AuditLog at 11.
    /// </summary>
    [LocalizedDescription ("EventSourceTypeDoorGroup", typeof (Resources))]
    [Description ("Door Group")]
    DoorGroup = 12,
    [LocalizedDescription ("EventSourceTypeUser", typeof (Resources))]
    [Description ("User")]
    User = 3,
    [LocalizedDescription ("EventSourceTypeCredential", typeof (Resources))]
    [Description ("Credential")]
    Credential = 4,
    [LocalizedDescription ("EventSourceTypeOperator", typeof (Resources))]
    [Description ("Operator")]
    Operator = 5,
    [LocalizedDescription ("EventSourceTypeController", typeof (Resources))]
    [Description ("Controller")]
    Controller = 6,
    [LocalizedDescription ("EventSourceTypeOperatorMPD", typeof (Resources))]
    [Description ("OperatorMPD")]
    OperatorMPD = 7,
    [LocalizedDescription ("EventSourceTypeAccessProfile", typeof (Resources))]
    [Description ("Access Profile")]
    AccessProfile = 8,
    [LocalizedDescription ("EventSourceTypeCalendar", typeof (Resources))]
    [Description ("Calendar")]
    Calendar = 9,
    [LocalizedDescription ("EventSourceTypeTimeSchedule", typeof (Resources))]
    [Description ("Time Schedule")]
    TimeSchedule = 10,
    [LocalizedDescription ("EventSourceTypeAuditLog", typeof (Resources))]
    [Description ("Audit Log")]
    AuditLog = 11,
    [LocalizedDescription ("EventSourceTypeOperatorRole", typeof (Resources))]
    [Description ("Operator Role")]
    OperatorRole = 13,
    [LocalizedDescription ("EventSourceTypeLockAuditBatch", typeof (Resources))]
    [Description ("Lock Audit Batch")]
    LockAuditBatch = 14,
    [LocalizedDescription ("EventSourceTypeUserGroup", typeof (Resources))]
    [Description ("User Group")]
    UserGroup = 15,
    [LocalizedDescription ("EventSourceTypeSystemEvents", typeof (Resources))]
    [Description ("System Events")]
    SystemEvents = 16,    
    /// <summary>
    /// Other is 0, so an unset EventSourceType field holds Other, even though it is declared last.
    /// </summary>
    [LocalizedDescription ("EventSourceTypeOther", typeof (Resources))]
    [Description ("Other")]
    Other = 0
  }
}
