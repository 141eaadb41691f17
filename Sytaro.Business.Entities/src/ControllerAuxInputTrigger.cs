/*
 * Binds one auxiliary input port on a controller to a notification trigger and records how that
 * input is monitored. The controller is stored three ways, by Guid, numeric id and name, as
 * separate fields, and no code here keeps them consistent. Creation and modification times start
 * at the UTC moment of construction.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using Sytaro.Core;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;
    using Sytaro.Core.Enums;

    [Serializable]
    [DataContract]
    public class ControllerAuxInputTrigger : EntityBase, IObjectWithState, IDateTrackable, IIdentifiableEntity
    {
        public ControllerAuxInputTrigger()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        public int EntityId
        {
            get { return ControllerAuxInputTriggerId; }
            set { ControllerAuxInputTriggerId = value; }
        }

        public string EntityName
        {
            // Joins four values with pipes. For example, id 3, notification 12, a controller Guid
            // g and port 2 give "3|12|g|2", with the Guid in its default hyphenated form.
            get { return string.Format("{0}|{1}|{2}|{3}", ControllerAuxInputTriggerId, NotificationId, ControllerGuid, ControllerAuxPort); }
        }

        [DataMember]
        [Key]
        public int ControllerAuxInputTriggerId { get; set; }

        [DataMember]
        public int NotificationId { get; set; }
        /// <summary>
        /// Only NotificationId is a DataMember. The Notification navigation is not, so serialized
        /// copies carry just the key.
        /// </summary>
        [ForeignKey("NotificationId")]
        public NotificationTrigger Notification { get; set; }

        [DataMember]
        public Guid ControllerGuid { get; set; }

        [DataMember]
        public int ControllerId { get; set; }

        [DataMember]
        public string ControllerName { get; set; }

        [DataMember]
        public int ControllerAuxPort { get; set; }

        [DataMember]
        public InputMonitoringMode InputMonitoringMode { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
