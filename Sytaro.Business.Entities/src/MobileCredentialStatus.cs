/*
 * The stored sync state for mobile credentials: last successful sync time, latest data hash and
 * available count. Attached in memory are the used count, update progress and a list of issues
 * that are not stored. McIssue and UpdateStateInfo are plain holders for those parts.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class MobileCredentialStatus: EntityBase, IIdentifiableEntity
    {
        [Key]
        public int MobileCredentialStatusId { get; set; }
        /// <summary>
        /// Null until a sync has succeeded.
        /// </summary>
        [DataMember]
        public DateTime? LastSuccessfulSyncDateTime { get; set; }
        [DataMember]
        public string LatestAcsAccessDataHash { get; set; }
        /// <summary>
        /// New instances start at -1 instead of 0.
        /// </summary>
        [DataMember]
        public int AvailableCredentials { get; set; } = -1;

        /// <summary>
        /// Not stored. UsedCredentials, UpdateStateInfo and Issues exist only on the loaded object.
        /// </summary>
        [NotMapped]
        [DataMember]
        public int UsedCredentials { get; set; }

        [NotMapped]
        [DataMember]
        public UpdateStateInfo UpdateStateInfo { get; set; }

        [NotMapped]
        [DataMember]
        public List<McIssue> Issues { get; set; } = new List<McIssue>();

        [NotMapped]
        public string EntityName => $"Mobile Credential Status";
        [NotMapped]
        public int EntityId { get => MobileCredentialStatusId; set => MobileCredentialStatusId = value; }
    }

    public class McIssue
    {
        [DataMember]
        public McIssueType McIssueType { get; set; }
        [DataMember]
        public string ShortDetail { get; set; }
        /// <summary>
        /// Has no DataMember, unlike the other two fields.
        /// </summary>
        public string LongDetail { get; set; }
    }

    public class UpdateStateInfo
    {
        public UpdateState UpdateState { get; set; }
        /// <summary>
        /// A plain int. Nothing here limits it to 0–100.
        /// </summary>
        public int Percentage { get; set; }
    }
}
