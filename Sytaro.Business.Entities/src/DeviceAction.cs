/*
 * Records one action that a notification trigger performs on a device. It gives the action type,
 * the kind of item acted on, the chosen item by id and name, an optional sub-item and the aux
 * output timing. It belongs to a notification through NotificationId, and its timestamps start at
 * the UTC moment of construction.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using Sytaro.Core;
    using Sytaro.Core.Enums;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;

    [Serializable]
    [DataContract]
    public class DeviceAction : EntityBase, IObjectWithState, IDateTrackable, IIdentifiableEntity
    {
        public DeviceAction()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        public int EntityId
        {
            get { return DeviceActionId; }
            set { DeviceActionId = value; }
        }

        public string EntityName
        {
            // Puts NotificationId first, then the key, then the selected item. For example, 5, 40
            // and 9 give "5|40|9". SelectedSubItemId is not included.
            get { return string.Format("{0}|{1}|{2}", NotificationId, DeviceActionId, SelectedItemId); }
        }

        [DataMember]
        [Key]
        public int DeviceActionId { get; set; }

        [DataMember]
        public int NotificationId { get; set; }
        [ForeignKey("NotificationId")]
        public NotificationTrigger Notification { get; set; }

        [DataMember]
        public DeviceActionType ActionType { get; set; }

        [DataMember]
        public DeviceActionItemType ActionItemType { get; set; }

        [DataMember]
        public int SelectedItemId { get; set; }

        [DataMember]
        public string SelectedItemName { get; set; }


        /// <summary>
        /// Nullable, so null means no sub-item was chosen, while 0 is a separate stored value.
        /// </summary>
        [DataMember]
        public int? SelectedSubItemId { get; set; }

        [DataMember]
        public bool FilterTriggerSource { get; set; }

        [DataMember]
        public ActionAuxOutputTiming ActionAuxOutputTiming { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
