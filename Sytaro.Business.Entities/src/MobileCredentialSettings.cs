/*
 * Stored mobile-credential settings: the enable flag, host, names and ids, token fields and a
 * revalidation interval. The token is persisted only as bytes; its string forms are kept in memory
 * only.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class MobileCredentialSettings : EntityBase, IIdentifiableEntity
    {
        [Key]
        public int MobileCredentialSettingsId { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; } 
        [DataMember]
        public string Host { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        [DataMember]
        public string AcsName { get; set; } = "";
        [DataMember]
        public string McAcsId { get; set; }

        /// <summary>
        /// The only stored form of the token. McToken is not stored.
        /// </summary>
        public byte[] McTokenEnc { get; set; }
        [DataMember]
        [NotMapped]
        public string McToken { get; set; }

        /// <summary>
        /// Never stored; it exists only on the in-memory object.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string InstanceToken { get; set; }

        [DataMember]
        public bool ForceOnline { get; set; } = false;
        [DataMember]
        public Guid? IntegratorId { get; set; }

        /// <summary>
        /// Defaults to 48 on new instances. Nothing here enforces a range.
        /// </summary>
        [DataMember]
        public int McRevalidationIntervalHours { get; set; } = 48;

        public string EntityName => $"Mobile Credential Settings";

        public int EntityId { get => MobileCredentialSettingsId; set => MobileCredentialSettingsId = value; }
     
    }
}
