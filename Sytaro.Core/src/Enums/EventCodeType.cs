/*
 * Classifies event codes. Each member pairs an explicit number with fixed Description text, and
 * most members also carry a resource key on Resources through LocalizedDescription. The type
 * carries EnumDescriptionTypeConverter for TypeDescriptor-based conversion. Values 0 to 13 run
 * without gaps, and the grouped codes then jump in steps of ten from 20 to 50, so 14 to 19 stay
 * free below the first group.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
  [TypeConverter (typeof(EnumDescriptionTypeConverter))]
  public enum EventCodeType
  {
    /// <summary>
    /// UNKNOWN is -1, so default(EventCodeType), which is 0, reads as VALID_ACCESS rather than
    /// UNKNOWN. UNKNOWN also has fixed text only and no resource key.
    /// </summary>
    [Description ("UNKNOWN")]
    UNKNOWN = -1,
    /// <summary>
    /// The first five codes share the "Audit:" prefix in their fixed text, which sets them apart
    /// from the item codes from 5 to 13.
    /// </summary>
    [LocalizedDescription ("EventCodeTypeVALID_ACCESS", typeof (Resources))]
    [Description ("Audit:Valid Access")]
    VALID_ACCESS = 0,
    [LocalizedDescription ("EventCodeTypeINVALID_ACCESS", typeof (Resources))]
    [Description ("Audit:Invalid Access")]
    INVALID_ACCESS = 1,
    [LocalizedDescription ("EventCodeTypeCONTACT_POINT", typeof (Resources))]
    [Description ("Audit:Contact Point")]
    CONTACT_POINT = 2,
    [LocalizedDescription ("EventCodeTypeLOCK_EVENT", typeof (Resources))]
    [Description ("Audit:Lock Event")]
    LOCK_EVENT = 3,
    [LocalizedDescription ("EventCodeTypeCOMMUNICATIONS", typeof (Resources))]
    [Description ("Audit:Communications")]
    COMMUNICATIONS = 4,
    [LocalizedDescription ("EventCodeTypeITEM_CREATED", typeof (Resources))]
    [Description ("Item Created")]
    ITEM_CREATED = 5,
    [LocalizedDescription ("EventCodeTypeITEM_ADDED", typeof (Resources))]
    [Description ("Item Added")]
    ITEM_ADDED = 6,
    [LocalizedDescription ("EventCodeTypeITEM_RELATIONSHIP_ADDED", typeof (Resources))]
    [Description ("Item Relationship Added")]
    ITEM_RELATIONSHIP_ADDED = 7,
    [LocalizedDescription ("EventCodeTypeITEM_UPDATED", typeof (Resources))]
    [Description ("Item Updated")]
    ITEM_UPDATED = 8,
    [LocalizedDescription ("EventCodeTypeITEM_REMOVED", typeof (Resources))]
    [Description ("Item Removed")]
    ITEM_REMOVED = 9,
    [LocalizedDescription ("EventCodeTypeITEM_DELETED", typeof (Resources))]
    [Description ("Item Deleted")]
    ITEM_DELETED = 10,
    [LocalizedDescription ("EventCodeTypeITEM_RELATIONSHIP_REMOVED", typeof (Resources))]
    [Description ("Item Relationship Removed")]
    ITEM_RELATIONSHIP_REMOVED = 11,
    [LocalizedDescription ("EventCodeTypeFAILED", typeof (Resources))]
    [Description ("Failed")]
    FAILED = 12,
    [LocalizedDescription ("EventCodeTypeACCESSED", typeof (Resources))]
    [Description ("Accessed")]
    ACCESSED = 13,
    /// <summary>
    /// This resource key ends in ALERTS rather than the member name, so renaming the member does
    /// not change which resource entry is read.
    /// </summary>
    [LocalizedDescription ("EventCodeTypeALERTS", typeof (Resources))]
    [Description ("Door Alerts")]
    EVENT_GROUP_DOOR_ALERTS = 20,    
    [LocalizedDescription ("EventCodeTypeREMOTE_ADMIN_ACTION", typeof (Resources))]
    [Description ("Remote Admin Action")]
    REMOTE_ADMIN_ACTION = 30,
    [LocalizedDescription ("EventCodeTypeREMOTE_LOCK_STATUS", typeof (Resources))]
    [Description ("Remote Lock Status")]
    REMOTE_LOCK_STATUS = 40,
    
    /// <summary>
    /// SYSTEM_EVENTS has fixed text only and no resource key, unlike the codes from 0 to 40.
    /// </summary>
    [Description ("System Events")]
    SYSTEM_EVENTS = 50,
  }
}
