/*
 * Maps privilege entities into one PrivilegeItem shape and back. Each entity links a credential or
 * an access profile to a door or a door group. The forward overloads are extension methods picked
 * by the entity's static type. Each one sets ItemType and PrivilegeType from the overload that
 * runs, and sets ParentId from the credential or access profile id. The reverse methods build
 * whichever entity kind the caller asks for from any IPrivilegeItem, without reading ItemType or
 * PrivilegeType, so the caller must choose the matching method. Notification link rows are built
 * from the base shape, and small list holders and a trigger value class sit beside them.
 */
using System.Collections.Generic;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities.Util
{
    /// <summary>
    /// These converters map between privilege entities and the common PrivilegeItem shape used by
    /// lists and edits.
    /// </summary>
    public static class EntityConverter
    {
        /// <summary>
        /// Like the other overloads, this one copies ExternalId, so a door credential
        /// privilege converts with its external id.
        /// </summary>
        public static IPrivilegeItem ConvertToPrivilegeItem(this CredentialDoorPrivilege privilege)
        {            
           // A null Door or TimeSchedule gives an empty string for its name instead of null, while
           // DoorId and TimeScheduleId are still copied. So an entity loaded without its Door
           // still yields its ItemId but "" as ItemName. PrivilegeType Direct marks the privilege
           // as held by the credential itself.
           return new PrivilegeItem 
            {
                PrivilegeId = privilege.CredentialDoorPrivilegeId,
                ItemId = privilege.DoorId,
                ItemName = (privilege.Door == null) ? "" : privilege.Door.Name,
                ItemType = PrivilegeItemType.Door,
                PrivilegeType = PrivilegeType.Direct,                
                TimeScheduleName = (privilege.TimeSchedule == null) ? "" : privilege.TimeSchedule.Name,
                FirstPersonIn = privilege.FirstPersonIn,
                Toggle = privilege.Toggle,
                PassThrough = privilege.PassThrough,
                Lockdown = privilege.Lockdown,
                TimeScheduleId = privilege.TimeScheduleId,
                ParentId = privilege.CredentialId,
                ExternalId = privilege.ExternalId,
                ItemExternalId = privilege.ItemExternalId
            };
        }

        /// <summary>
        /// The door group version reads the name from DoorGroupName rather than Name and sets
        /// ItemType to DoorGroup. It stays Direct, with CredentialId as ParentId.
        /// </summary>
        public static IPrivilegeItem ConvertToPrivilegeItem(this CredentialDoorGroupPrivilege privilege)
        {
            return new PrivilegeItem
            {
                PrivilegeId = privilege.CredentialDoorGroupPrivilegeId,
                ItemId = privilege.DoorGroupId,
                ItemName = (privilege.DoorGroup == null) ? "" : privilege.DoorGroup.DoorGroupName,
                ItemType = PrivilegeItemType.DoorGroup,
                PrivilegeType = PrivilegeType.Direct,
                TimeScheduleName = (privilege.TimeSchedule == null) ? "" : privilege.TimeSchedule.Name,
                FirstPersonIn = privilege.FirstPersonIn,
                Toggle = privilege.Toggle,
                PassThrough = privilege.PassThrough,
                Lockdown = privilege.Lockdown,
                TimeScheduleId = privilege.TimeScheduleId,
                ParentId = privilege.CredentialId,
                ExternalId = privilege.ExternalId,
                ItemExternalId = privilege.ItemExternalId
            };
        }

        /// <summary>
        /// PrivilegeType AccessProfile tells list consumers that ParentId holds an access profile
        /// id, not a credential id. For example, AccessProfileId 7 with DoorId 12 gives ParentId 7,
        /// ItemId 12, ItemType Door and PrivilegeType AccessProfile.
        /// </summary>
        public static IPrivilegeItem ConvertToPrivilegeItem(this AccessProfileDoorPrivilege privilege)
        {
            var apPrivilege = new PrivilegeItem
            {
                PrivilegeId = privilege.AccessProfileDoorPrivilegeId,
                ItemId = privilege.DoorId,
                ItemName = (privilege.Door == null) ? "" : privilege.Door.Name,
                ItemType = PrivilegeItemType.Door,
                PrivilegeType = PrivilegeType.AccessProfile,
                TimeScheduleName = (privilege.TimeSchedule == null) ? "" : privilege.TimeSchedule.Name,
                FirstPersonIn = privilege.FirstPersonIn,
                Toggle = privilege.Toggle,
                PassThrough = privilege.PassThrough,
                Lockdown = privilege.Lockdown,
                TimeScheduleId = privilege.TimeScheduleId,
                ParentId = privilege.AccessProfileId,
                ExternalId = privilege.ExternalId,
                ItemExternalId = privilege.ItemExternalId
            };
            return apPrivilege;
        }

        /// <summary>
        /// Fills the door group and access profile pairing, so the four forward overloads cover
        /// each pairing of parent kind and item kind once.
        /// </summary>
        public static IPrivilegeItem ConvertToPrivilegeItem(this AccessProfileDoorGroupPrivilege privilege)
        {
            var apgPrivilege = new PrivilegeItem
            {
                PrivilegeId = privilege.AccessProfileDoorGroupPrivilegeId,
                ItemId = privilege.DoorGroupId,
                ItemName = (privilege.DoorGroup == null) ? "" : privilege.DoorGroup.DoorGroupName,
                ItemType = PrivilegeItemType.DoorGroup,
                PrivilegeType = PrivilegeType.AccessProfile,
                TimeScheduleName = (privilege.TimeSchedule == null) ? "" : privilege.TimeSchedule.Name,
                TimeScheduleId = privilege.TimeScheduleId,
                FirstPersonIn = privilege.FirstPersonIn,
                Toggle = privilege.Toggle,
                PassThrough = privilege.PassThrough,
                Lockdown = privilege.Lockdown,
                ParentId = privilege.AccessProfileId,
                ExternalId = privilege.ExternalId,
                ItemExternalId = privilege.ItemExternalId
            };
            return apgPrivilege;
        }

        /// <summary>
        /// The reverse converters set only foreign keys; navigation properties stay null, and
        /// ItemName and ItemExternalId are dropped.
        /// </summary>
        public static AccessProfileDoorPrivilege ConvertToAccessProfileDoorPrivilege(this IPrivilegeItem privilege)
        {
            // ParentId is written to AccessProfileId whatever parent kind it came from. An item
            // made from a credential privilege and passed here would put the credential id into
            // AccessProfileId. PrivilegeId becomes the entity's own key.
            var apPrivilege = new AccessProfileDoorPrivilege
            {
                AccessProfileId = privilege.ParentId,
                AccessProfileDoorPrivilegeId = privilege.PrivilegeId,
                DoorId = privilege.ItemId,
                TimeScheduleId = privilege.TimeScheduleId,
                FirstPersonIn = privilege.FirstPersonIn,
                Lockdown = privilege.Lockdown,
                PassThrough = privilege.PassThrough,
                Toggle = privilege.Toggle,
               ExternalId=privilege.ExternalId
            };
            return apPrivilege;
        }

        /// <summary>
        /// ItemId becomes DoorGroupId with no check that ItemType is DoorGroup. A door item passed
        /// here would store its door id as a door group id.
        /// </summary>
        public static AccessProfileDoorGroupPrivilege ConvertToAccessProfileDoorGroupPrivilege(this IPrivilegeItem privilege)
        {
            return new AccessProfileDoorGroupPrivilege
            {
                AccessProfileId = privilege.ParentId,
                AccessProfileDoorGroupPrivilegeId = privilege.PrivilegeId,
                DoorGroupId = privilege.ItemId,
                TimeScheduleId = privilege.TimeScheduleId,
                FirstPersonIn = privilege.FirstPersonIn,
                Lockdown = privilege.Lockdown,
                PassThrough = privilege.PassThrough,
                Toggle = privilege.Toggle,
                ExternalId=privilege.ExternalId
            };
        }

        /// <summary>
        /// Mirror of the access profile door conversion, except ParentId is stored as CredentialId.
        /// </summary>
        public static CredentialDoorPrivilege ConvertToCredentialDoorPrivilege(this IPrivilegeItem privilege)
        {
            return new CredentialDoorPrivilege
            {
                CredentialId = privilege.ParentId,
                CredentialDoorPrivilegeId = privilege.PrivilegeId,
                DoorId = privilege.ItemId,
                TimeScheduleId = privilege.TimeScheduleId,
                FirstPersonIn = privilege.FirstPersonIn,
                Lockdown = privilege.Lockdown,
                PassThrough = privilege.PassThrough,
                Toggle = privilege.Toggle,
                ExternalId=privilege.ExternalId
            };
        }

        /// <summary>
        /// ItemId goes to DoorGroupId and ParentId to CredentialId. The schedule and the four flags
        /// copy across unchanged.
        /// </summary>
        public static CredentialDoorGroupPrivilege ConvertToCredentialDoorGroupPrivilege(this IPrivilegeItem privilege)
        {
            return new CredentialDoorGroupPrivilege
            {
                CredentialId = privilege.ParentId,
                CredentialDoorGroupPrivilegeId = privilege.PrivilegeId,
                DoorGroupId = privilege.ItemId,
                TimeScheduleId = privilege.TimeScheduleId,
                FirstPersonIn = privilege.FirstPersonIn,
                Lockdown = privilege.Lockdown,
                PassThrough = privilege.PassThrough,
                Toggle = privilege.Toggle,
                ExternalId=privilege.ExternalId
            };
        }

        /// <summary>
        /// This copies only the base fields, leaving out schedule and flags; it also strips a
        /// derived type down to PrivilegeItemBase.
        /// </summary>
        public static IPrivilegeItemBase ConvertToPrivilegeItemBase(IPrivilegeItemBase privilege)
        {
            // A null argument throws on the first property read, because this method is not an
            // extension and has no guard. The result is always a new PrivilegeItemBase, so edits
            // to it never reach the source object.
            return new PrivilegeItemBase
            {
                PrivilegeId = privilege.PrivilegeId,
                ItemId = privilege.ItemId,
                ItemName = privilege.ItemName,
                ItemType = privilege.ItemType,                
                ParentId = privilege.ParentId,
                ExternalId = privilege.ExternalId,
            };
        }

        /// <summary>
        /// For notifications, ParentId is the notification id and PrivilegeId is the link row id.
        /// </summary>
        public static NotificationDoorGroup ConvertToNotificationDoorGroup(IPrivilegeItemBase privilege)
        {
            // Only three ids are carried across. ItemName, ItemType and ExternalId on the input
            // are not used, and nothing checks that ItemType is DoorGroup before ItemId lands in
            // DoorGroupId.
            return new NotificationDoorGroup
            {
                NotificationId = privilege.ParentId,
                NotificationDoorGroupId = privilege.PrivilegeId,
                DoorGroupId = privilege.ItemId,
            };
        }

        /// <summary>
        /// Same pattern for single doors: ParentId maps to NotificationId, PrivilegeId to
        /// NotificationDoorId and ItemId to DoorId.
        /// </summary>
        public static NotificationDoor ConvertToNotificationDoor(IPrivilegeItemBase privilege)
        {
            return new NotificationDoor
            {
                NotificationId = privilege.ParentId,
                NotificationDoorId = privilege.PrivilegeId,
                DoorId = privilege.ItemId,
            };
        }
    }

    /// <summary>
    /// These classes are holders for id and email lists; each list starts empty, never null.
    /// </summary>
    public class NotificationDoorGroupTypes
    {
        /// <summary>
        /// The constructor creates the list so callers can Add straight away. The public setter can
        /// still replace it with null afterwards.
        /// </summary>
        public NotificationDoorGroupTypes()
        {
            DoorGroupId = new List<int>();
        }
        public List<int> DoorGroupId { get; set; }
    }

    public class NotificationDoorTypes
    {
        /// <summary>
        /// Starts DoorId empty for the same reason, letting callers fill it without a null check.
        /// </summary>
        public NotificationDoorTypes()
        {
            DoorId = new List<int>();
        }
        public List<int> DoorId { get; set; }
    }

    public class RecipientTypes
    {
        /// <summary>
        /// UserEmail starts as an empty list of strings. Nothing here checks the format of an
        /// address or removes duplicates.
        /// </summary>
        public RecipientTypes()
        {
            UserEmail = new List<string>();
        }
        public List<string> UserEmail { get; set; }
    }

    /// <summary>
    /// This carries one typed trigger value as a string; the value is not parsed here.
    /// </summary>
    public class TriggerData
    {
        /// <summary>
        /// Both arguments are stored as given, so a null or empty DataValue is accepted. Any
        /// meaning of the string depends on DataType and is worked out by whoever reads it.
        /// </summary>
        public TriggerData(TriggerDataType dataType, string dataValue)
        {
            DataType = dataType;
            DataValue = dataValue;
        }

        /// <summary>
        /// The setters are public, so DataType and DataValue can change after construction and may
        /// stop matching each other.
        /// </summary>
        public TriggerDataType DataType { get; set; }
        public string DataValue { get; set; }
    }
}
