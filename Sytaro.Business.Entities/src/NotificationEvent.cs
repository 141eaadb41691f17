/*
 * Holds one notification event: its message, send state, trigger source and data, recipients,
 * timestamps, time to live and a nullable NotificationId. It meets the identity and removal
 * contracts by mapping EntityId onto NotificationEventId and EntityName onto NotificationMessage.
 */
using Sytaro.Core;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    public class NotificationEvent : EntityBase, IIdentifiableEntity, IRemovableEntity
    {
        #region constructor

        /// <summary>
        /// Sets nothing, so the three DateTime members start at DateTime.MinValue and the strings
        /// at null until a caller or loader fills them.
        /// </summary>
        public NotificationEvent()
        {
        }

        #endregion

        #region Helpers

        /// <summary>
        /// EntityId, EntityName and DeleteFlag have no DataMember, so a data contract serializer
        /// leaves them out. The aliased values still travel through NotificationEventId and
        /// NotificationMessage.
        /// </summary>
        public int EntityId
        {
            get
            {
                return NotificationEventId;
            }
            set
            {
                this.NotificationEventId = value;
            }
        }

        public string EntityName
        {
            get { return NotificationMessage; }
            set { NotificationMessage = value; }
        }

        public bool DeleteFlag { get; set; }

        #endregion

        #region Properties        

        [DataMember]
        public string NotificationMessage { get; set; }

        [DataMember]
        public int NotificationEventId { get; set; }

        [DataMember]
        public SendState SendState { get; set; }

        [DataMember]
        public TriggerSource TriggerSource { get; set; }

        [DataMember]
        public string Recipients { get; set; }
        
        [DataMember]
        public string TriggerSourceData { get; set; }

        [DataMember]
        public string TriggerData { get; set; }

        [DataMember]
        public DateTime GenerationDateTime { get; set; }

        [DataMember]
        public DateTime AcsDateTime { get; set; }

        [DataMember]
        public DateTime LastModified { get; set; }

        [DataMember]
        public int TimeToLive { get; set; }

        [DataMember]
        public int? NotificationId { get; set; }

        #endregion
    }
}
