/*
 * Describes one audit event both as a database row and as a serializable data contract. The event
 * constructor copies the number, type, id and source type from an EventCode, records the caller's
 * event time, and stamps the creation and modification times in UTC. The parameterless constructor
 * only stamps the times. Many properties carry named Index attributes whose order argument sets a
 * column's position, so one name used on several properties forms one multi-column index.
 * EventCode is not stored and is rebuilt from EventCodeId on each read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class AuditLog : EntityBase, IIdentifiableEntity, IDateTrackable
    {
        /// <summary>
        /// Every event field stays null or default here, so callers or property setters must fill
        /// them in; only the two timestamps get values.
        /// </summary>
        public AuditLog()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// EventDateTime is when the event happened, kept apart from CreatedDateTime, which records
        /// when this object was built. With no credential, SourceCredentialId and
        /// SourceCredentialUserId stay null.
        /// </summary>
        public AuditLog(EventCode code, DateTime eventDateTime, int sourceEntityId, string sourceEntityName, Credential sourceCredential = null)
        {
            EventCodeNumber = code.EventCodeNumber;
            EventCodeType = code.EventCodeType;
            EventDateTime = eventDateTime;
            SourceEntityId = sourceEntityId;
            EventCodeId = code.EventCodeId;
            SourceEntityName = sourceEntityName;
            EventSourceType = code.EventSourceType;
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;

            if (sourceCredential != null)
            {
                SourceCredentialId = sourceCredential.CredentialId;
                SourceCredentialUserId = sourceCredential.UserId;
            }
        }

        [Key]
        [DataMember]
        public int AuditLogId { get; set; }

        /// <summary>
        /// Indexed on its own and also a later key column in several composite indexes; for example
        /// IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime orders SourceEntityId 1,
        /// EventSourceType 2, EventDateTime 3.
        /// </summary>
        [Index("IX_AuditLogs_EventDateTime")]
        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime", 3)]
        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime_EventCodeId", 3)]
        [Index("IX_AuditLogs_SourceCredentialUserId_EventSourceType_EventCodeType_EventDateTime", 4)]
        [Index("IX_AuditLogs_EventSourceType_EventDateTime", 2)]
        [Index("IX_AuditLogs_OrganizationGuid_EventSourceType_EventDateTime", 3)]
        [Index("IX_AuditLogs_OrganizationGuid_EventDateTime", 2)]
        [DataMember]
        public DateTime EventDateTime { get; set; }

        [DataMember]
        public EventCodeType? EventCodeType { get; set; }

        [DataMember]
        public int? EventCodeNumber { get; set; }

        [DataMember]
        public string EventData { get; set; }

        [DataMember]
        public string SourceEntityName { get; set; }

        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime", 1)]
        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime_EventCodeId", 1)]
        [DataMember]
        public int? SourceEntityId { get; set; }

        [DataMember]
        public string SourceDetails { get; set; }

        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime", 2)]
        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime_EventCodeId", 2)]
        [Index("IX_AuditLogs_SourceCredentialUserId_EventSourceType_EventCodeType_EventDateTime", 2)]
        [Index("IX_AuditLogs_EventSourceType_EventDateTime", 1)]
        [Index("IX_AuditLogs_OrganizationGuid_EventSourceType_EventDateTime", 2)]
        [DataMember]
        public EventSourceType? EventSourceType { get; set; }

        [Index]
        [DataMember]
        public int? EventHash { get; set; }

        [DataMember]
        public int? ModifiedByOperatorUserId { get; set; }

        [DataMember]
        public int? SourceCredentialId { get; set; }

        /// <summary>
        /// First column of the credential index, which also covers EventSourceType and
        /// EventDateTime.
        /// </summary>
        [Index("IX_AuditLogs_SourceCredentialUserId_EventSourceType_EventCodeType_EventDateTime", 1)]
        [DataMember]
        public int? SourceCredentialUserId { get; set; }

        [DataMember]
        public string SourceUserDisplayName { get; set; }

        [Index("IX_AuditLogs_SourceEntityId_EventSourceType_EventDateTime_EventCodeId", 4)]
        [DataMember]
        public int? EventCodeId { get; set; }

        [Index("IX_AuditLogs_OrganizationId")]
        [DataMember]
        public int? OrganizationId { get; set; }

        /// <summary>
        /// First column of every composite index whose name begins IX_AuditLogs_OrganizationGuid,
        /// so organization-scoped queries by date or source type can use them.
        /// </summary>
        [Index("IX_AuditLogs_OrganizationGuid")]
        [Index("IX_AuditLogs_OrganizationGuid_CreatedDateTime", 1)]
        [Index("IX_AuditLogs_OrganizationGuid_EventSourceType_EventDateTime", 1)]
        [Index("IX_AuditLogs_OrganizationGuid_EventDateTime", 1)]
        [DataMember]
        public Guid OrganizationGuid { get; set; }

        [DataMember]
        public bool EntityWasShared { get; set; }

        /// <summary>
        /// NotMapped with DataMember: OrganizationName and HasCameras travel in serialized copies
        /// but have no database column.
        /// </summary>
        [NotMapped]
        [DataMember]
        public string OrganizationName { get; set; }

        [NotMapped]
        [DataMember]
        public bool HasCameras { get; set; }

        [Index("IX_AuditLogs_CreatedDateTime")]
        [Index("IX_AuditLogs_OrganizationGuid_CreatedDateTime", 2)]
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// StringLength(64) caps the stored length of this indexed hash text; the integer EventHash
        /// has its own unnamed index.
        /// </summary>
        [Index("IX_EventHashString")]
        [StringLength(64)]
        [DataMember]
        public string EventHashString { get; set; }

        [NotMapped]
        [DataMember]
        public EventCode? EventCode
        {
            // Derived on every read from EventCodeId through EventCodeHelper.EventCodeLookup, and
            // null when EventCodeId is null. The empty setter discards any value assigned, so
            // change EventCodeId instead.
            get => EventCodeId.HasValue ? EventCodeHelper.EventCodeLookup(EventCodeId.Value) : (EventCode?)null;
            set { }
        }

        /// <summary>
        /// EntityId and EntityName carry no DataMember, so the data contract leaves them out;
        /// EntityId just aliases AuditLogId.
        /// </summary>
        public int EntityId { get { return AuditLogId; } set { AuditLogId = value; } }

        public string EntityName { get { return string.Format("Audit Log"); } }
    }
}
