/*
 * Defines a notification rule that joins trigger settings with a trigger schedule, a delivery
 * schedule and an organization, and holds the events, device actions and ControllerAuxInputTrigger
 * items tied to it. Entity Framework links the two schedule navigations through their int key
 * properties. The three collections are virtual, so EF can load them lazily when proxies are
 * enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    public class NotificationTrigger : EntityBase, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        #region members
        private ICollection<NotificationEvent> _notificationEvents;
        private ICollection<DeviceAction> _deviceActions;
        private ICollection<ControllerAuxInputTrigger> _controllerAuxInputTrigger;
        #endregion

        #region constructor

        /// <summary>
        /// Stamps both dates in UTC from two separate calls, so ModifiedDateTime can be a tick
        /// later than CreatedDateTime. A data contract serializer does not run this constructor, so
        /// deserialized copies keep whatever dates were sent.
        /// </summary>
        public NotificationTrigger()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// EntityId reads and writes NotificationId, so setting either one changes both. EntityName
        /// likewise aliases Name, which is capped at 255 characters.
        /// </summary>
        public int EntityId
        {
            get
            {
                return NotificationId;
            }
            set
            {
                this.NotificationId = value;
            }
        }

        public string EntityName
        {
            get { return Name; }
            set { Name = value; }
        }

        public bool DeleteFlag { get; set; }

        #endregion

        #region Properties

        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        public bool IsPaused { get; set; }

        [DataMember]
        public int NotificationId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }

        [DataMember]
        public TriggerType TriggerType { get; set; }

        [DataMember]
        public TriggerSource TriggerSource { get; set; }
        
        [DataMember]
        public string TriggerData { get; set; }

        [DataMember]
        public int TimeToLive { get; set; }

        //navigation
        [DataMember]
        public int TriggerScheduleId { get; set; }

        /// <summary>
        /// Only the key id is in the data contract, so neither this navigation nor DeliverySchedule
        /// is serialized. Because TriggerScheduleId is a non-nullable int, EF treats the schedule
        /// as required.
        /// </summary>
        [ForeignKey("TriggerScheduleId")]
        public TimeSchedule TriggerSchedule { get; set; }

        //navigation
        [DataMember]
        public int DeliveryScheduleId { get; set; }

        [ForeignKey("DeliveryScheduleId")]
        public DeliverySchedule DeliverySchedule { get; set; }

        //navigation
        [DataMember]
        public int? OrganizationId { get; set; }

        /// <summary>
        /// The organization is held both as a nullable int key and as a GUID, and nothing here
        /// keeps the two in step.
        /// </summary>
        [DataMember]
        public Guid OrganizationGuid { get; set; }
        
        [DataMember]
        public virtual ICollection<NotificationEvent> NotificationEvents
        {
            get
            {
                return _notificationEvents;
            }
            set
            {
                _notificationEvents = value;
            }
        }

        [DataMember]
        public virtual ICollection<DeviceAction> DeviceActions
        {
            get
            {
                return _deviceActions;
            }
            set
            {
                _deviceActions = value;
            }
        }

        [DataMember]
        public virtual ICollection<ControllerAuxInputTrigger> ControllerAuxInputTriggers
        {
            get
            {
                return _controllerAuxInputTrigger;
            }
            set
            {
                _controllerAuxInputTrigger = value;
            }
        }

        #endregion
    }
}
