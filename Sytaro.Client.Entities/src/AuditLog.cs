using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity AuditLog: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class AuditLog : ReactiveEntityBase
    {
        private int _auditLogId;
        private DateTime _eventDateTime;
        private EventCodeType? _eventCodeType;
        private int? _eventCodeNumber;
        private string _eventData;
        private string _sourceEntityName;
        private int? _sourceEntityId;
        private string _sourceDetails;
        private EventSourceType? _eventSourceType;
        private int? _eventHash;
        private int? _modifiedByOperatorUserId;
        private int? _sourceCredentialId;
        private int? _sourceCredentialUserId;
        private string _sourceUserDisplayName;
        private int? _eventCodeId;
        private int? _organizationId;
        private Guid _organizationGuid;
        private bool _entityWasShared;
        private string _organizationName;
        private bool _hasCameras;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private string _eventHashString;
        private EventCode? _eventCode;

        [DataMember]
        public int AuditLogId { get => _auditLogId; set => this.RaiseAndSetIfChanged(ref _auditLogId, value); }

        [DataMember]
        public DateTime EventDateTime { get => _eventDateTime; set => this.RaiseAndSetIfChanged(ref _eventDateTime, value); }

        [DataMember]
        public EventCodeType? EventCodeType { get => _eventCodeType; set => this.RaiseAndSetIfChanged(ref _eventCodeType, value); }

        [DataMember]
        public int? EventCodeNumber { get => _eventCodeNumber; set => this.RaiseAndSetIfChanged(ref _eventCodeNumber, value); }

        [DataMember]
        public string EventData { get => _eventData; set => this.RaiseAndSetIfChanged(ref _eventData, value); }

        [DataMember]
        public string SourceEntityName { get => _sourceEntityName; set => this.RaiseAndSetIfChanged(ref _sourceEntityName, value); }

        [DataMember]
        public int? SourceEntityId { get => _sourceEntityId; set => this.RaiseAndSetIfChanged(ref _sourceEntityId, value); }

        [DataMember]
        public string SourceDetails { get => _sourceDetails; set => this.RaiseAndSetIfChanged(ref _sourceDetails, value); }

        [DataMember]
        public EventSourceType? EventSourceType { get => _eventSourceType; set => this.RaiseAndSetIfChanged(ref _eventSourceType, value); }

        [DataMember]
        public int? EventHash { get => _eventHash; set => this.RaiseAndSetIfChanged(ref _eventHash, value); }

        [DataMember]
        public int? ModifiedByOperatorUserId { get => _modifiedByOperatorUserId; set => this.RaiseAndSetIfChanged(ref _modifiedByOperatorUserId, value); }

        [DataMember]
        public int? SourceCredentialId { get => _sourceCredentialId; set => this.RaiseAndSetIfChanged(ref _sourceCredentialId, value); }

        [DataMember]
        public int? SourceCredentialUserId { get => _sourceCredentialUserId; set => this.RaiseAndSetIfChanged(ref _sourceCredentialUserId, value); }

        [DataMember]
        public string SourceUserDisplayName { get => _sourceUserDisplayName; set => this.RaiseAndSetIfChanged(ref _sourceUserDisplayName, value); }

        [DataMember]
        public int? EventCodeId { get => _eventCodeId; set => this.RaiseAndSetIfChanged(ref _eventCodeId, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool EntityWasShared { get => _entityWasShared; set => this.RaiseAndSetIfChanged(ref _entityWasShared, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public bool HasCameras { get => _hasCameras; set => this.RaiseAndSetIfChanged(ref _hasCameras, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public string EventHashString { get => _eventHashString; set => this.RaiseAndSetIfChanged(ref _eventHashString, value); }

        [DataMember]
        public EventCode? EventCode { get => _eventCode; set => this.RaiseAndSetIfChanged(ref _eventCode, value); }


        private bool _includeInResults = true;
        /// <summary>
        /// Client only: shown by the current search filter. Every entity starts included, also one
        /// read from the server.
        /// </summary>
        public bool IncludeInResults { get => _includeInResults; set => this.RaiseAndSetIfChanged(ref _includeInResults, value); }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) => _includeInResults = true;

        /// <summary>
        /// Client only: the event code to show, none when the log carries no code.
        /// </summary>
        public EventCode EventCodeItem => EventCode.GetValueOrDefault();
    }
}
