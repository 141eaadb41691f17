/*
 * Joins one notification trigger, one user and one delivery schedule through their foreign keys.
 * It adds a delivery type, a soft-delete flag and creation and modification times.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Recipient links contacts (user, mobile credential) with notifications
    /// </summary>
    [Serializable]
    [DataContract]
    public class Recipient : EntityBase, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        public Recipient()
        {
            // Both timestamps start at the UTC construction time, but they come from two separate
            // clock reads, so they may differ slightly.
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        [DataMember]
        public int RecipientId { get; set; }
        public int EntityId { get => RecipientId; set => RecipientId = value; }
        /// <summary>
        /// The label calls UserId the mobile credential id; RecipientId 5 and UserId 9 give
        /// "Recipient Id 5, Mobile Credential Id 9".
        /// </summary>
        public string EntityName => $"Recipient Id {RecipientId}, Mobile Credential Id {UserId}";

        [DataMember]
        public int NotificationId { get; set; }
        [ForeignKey("NotificationId")]
        public NotificationTrigger Notification { get; set; }

        [DataMember]
        public int UserId { get; set; }
        [ForeignKey("UserId")]
        public User User { get; set; }

        [DataMember]
        public int DeliveryScheduleId { get; set; }
        [ForeignKey("DeliveryScheduleId")]
        public DeliverySchedule DeliverySchedule { get; set; }

        [DataMember]
        public DeliveryType DeliveryType { get; set; }
        /// <summary>
        /// DeleteFlag carries no DataMember, so it is not part of the serialized contract even
        /// though the class is a DataContract.
        /// </summary>
        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}
