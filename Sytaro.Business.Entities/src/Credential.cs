using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Enums;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Newtonsoft.Json;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Represents a Credential entity that can be managed by the system.
    /// </summary>
    public class Credential : CustomFieldsEntityBase, ICustomFieldsEntity, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        /// <summary>
        /// Backing fields for the navigation collections; the constructor sets each one to an empty
        /// list, so a new Credential never starts with a null collection.
        /// </summary>
        private ICollection<CredentialDoorPrivilege> _assignedCredentialDoorPrivileges;
        private ICollection<CredentialDoorGroupPrivilege> _assignedCredentialDoorGroupPrivileges;
        private ICollection<AccessProfile> _assignedAccessProfiles;
        /// <summary>
        /// A new credential starts unassigned and marked as changed, with every date taken from one
        /// UtcNow reading so they all match.
        /// </summary>
        public Credential()
        {
            AssignedCredentialDoorPrivileges = new List<CredentialDoorPrivilege>();
            AssignedCredentialDoorGroupPrivileges = new List<CredentialDoorGroupPrivilege>();
            AssignedAccessProfiles = new List<AccessProfile>();

            // UtcNow is read only once, so revalidation, expiration, created and modified all hold
            // the same instant rather than ticks apart.
            var utc = DateTime.UtcNow;
            RevalidationDate = utc;
            // Activation is truncated to midnight UTC of today, so a card made at 14:30 UTC
            // becomes active from 00:00 of that day. Expiration starts equal to creation until a
            // caller sets it.
            ActivationDate = new DateTime(utc.Year, utc.Month, utc.Day, 0, 0, 0, DateTimeKind.Utc);
            ExpirationDate = utc;
            CreatedDateTime = utc;
            ModifiedDateTime = utc;
            CredentialStatus = CredentialStatus.Other;
            // Set true here so a freshly built credential counts as changed until something clears
            // the flag.
            HasChanges = true;
        }

        /// <summary>
        /// Gets or sets a value indicating the Credential Identifier.
        /// </summary>
        [Key]
        [DataMember]
        public int CredentialId { get; set; }

        /// <summary>
        /// Gets or sets the Crypto Credential Id bytes
        /// </summary>
        public byte[] CryptoCredentialId { get; set; }

        /// <summary>
        /// Gets or sets the crypto bytes for Externally Printed Number on the card
        /// </summary>
        public byte[] CryptoExternallyPrintedNumber { get; set; }

        /// <summary>
        /// Gets or sets the EncodedId
        /// </summary>
        [Obsolete("We are converting the CredentialId to Bytes. Use the GetEncodedId Helper")]
        public decimal EncodedId { get; set; }

        /// <summary>
        /// Gets or sets the stamped credential Id
        /// </summary>
        [DataMember]
        public string StampedId { get; set; }

        /// <summary>
        /// Gets or sets an external identifier, and the unique id for 3rd party integration.
        /// </summary>
        [Index("IX_Credentials_ExternalId")]
        [Index("IX_Credentials_ExternalId_ModifiedDateTime", Order = 1)]
        [MaxLength(255)]
        [DataMember]
        public string ExternalId { get; set; }

        /// <summary>
        /// Gets or sets the external data.
        /// </summary>
        [DataMember]
        public string ExternalData { get; set; }

        /// <summary>
        /// Gets or sets the name of the Credential.
        /// </summary>
        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets a string to hold notes about this credential.
        /// </summary>
        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets a boolean to determine if the Credential has been blacklisted.
        /// </summary>
        [DataMember]
        public bool Blacklist { get; set; }

        /// <summary>
        /// Gets or sets a a datetime representing when the Credential will be expired.
        /// </summary>
        [DataMember]
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Gets or sets a a datetime representing when the Credential becomes activated.
        /// </summary>
        [DataMember]
        public DateTime ActivationDate { get; set; }

        /// <summary>
        /// Gets or sets a a datetime representing when the Credential requires revalidation.
        /// </summary>
        [DataMember]
        public DateTime RevalidationDate { get; set; }

        /// <summary>
        /// Gets or sets the created date.
        /// </summary>
        [Index("IX_Credentials_CreatedDateTime")]
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        [Index("IX_Credentials_ModifiedDateTime")]
        [Index("IX_Credentials_ExternalId_ModifiedDateTime", Order = 2)]
        [Index("IX_Credentials_DeleteFlag_ModifiedDateTime", Order = 2)]
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// Gets or sets a value that defines the usage stategy for the credential.
        /// </summary>
        [DataMember]
        public CredentialStatus CredentialStatus { get; set; }

        #region IIdentifiableEntity Members

        /// <summary>
        /// Gets or sets an entity Identifier represented as an integer
        /// <remarks>The identifier represents the Primary Key for the entity</remarks>
        /// </summary>
        public int EntityId
        {
            // Maps the generic entity id to the primary key, so setting EntityId also changes
            // CredentialId.
            get
            {
                return CredentialId;
            }
            set
            {
                CredentialId = value;
            }
        }

        #endregion

        #region IRemovableEntity Members
        /// <summary>
        /// Gets or sets a value indicating whether the credential is flagged as deleted.
        /// </summary>
        [Index("IX_Credentials_DeleteFlag")]
        [Index("IX_Credentials_UserId_DeleteFlag", Order = 2)]
        [Index("IX_Credentials_DeleteFlag_ModifiedDateTime", Order = 1)]
        [DataMember]
        public bool DeleteFlag { get; set; }
        #endregion

        #region SSD external control properties

        /// <summary>
        /// Gets or sets the MPD Id (System owns this property in platform integration mode.)
        /// </summary>
        [DataMember]
        public int MPDId { get; set; }

        /// <summary>
        /// Flag inidcating if a mobile credential should be generated for this Credential record.
        /// </summary>
        [DataMember]
        public bool EnableMobileCredential { get; set; }        

        #endregion

        /// <summary>
        /// Gets or set the Credential UserId
        /// </summary>
        [Index("IX_Credentials_UserId")]
        [Index("IX_Credentials_UserId_DeleteFlag", Order = 1)]
        [DataMember]
        public int UserId { get; set; }

        /// <summary>
        /// Navigation for the UserId column; UserId and DeleteFlag together make up the composite
        /// index used for per-user lookups.
        /// </summary>
        [ForeignKey("UserId")]
        public User User { get; set; }


        #region Extensions

        /// <summary>
        /// Gets or sets the AssignedCredentialDoorPrivileges
        /// </summary>
        [JsonIgnore]
        [DataMember]
        public virtual ICollection<CredentialDoorPrivilege> AssignedCredentialDoorPrivileges
        {
            // A setter, for example one used by Entity Framework when it loads relations, can swap
            // in its own collection and can also set null.
            get { return _assignedCredentialDoorPrivileges; }
            set { _assignedCredentialDoorPrivileges = value; }
        }

        /// <summary>
        /// Gets or sets the AssignedCredentialDoorGroupPrivileges
        /// </summary>
        [JsonIgnore]
        [DataMember]
        public virtual ICollection<CredentialDoorGroupPrivilege> AssignedCredentialDoorGroupPrivileges
        {
            get { return _assignedCredentialDoorGroupPrivileges; }
            set { _assignedCredentialDoorGroupPrivileges = value; }
        }

        /// <summary>
        /// Gets or sets the AccessProfiles
        /// </summary>
        [JsonIgnore]
        [DataMember]
        public virtual ICollection<AccessProfile> AssignedAccessProfiles
        {
            get { return _assignedAccessProfiles; }
            set { _assignedAccessProfiles = value; }
        }
        /// <summary>
        /// Gets the formatted name used to identify the entity across the system
        /// </summary>
        public string EntityName
        {
            // Format with a single placeholder returns Name as it is, or an empty string when Name
            // is null.
            get { return string.Format("{0}", Name); }
        }

        #endregion Extensions

        /// <summary>
        /// Gets or sets a transient property used to indicate if the credential has changed
        /// </summary>
        [DataMember]
        public bool HasChanges { get; set; }

        /// <summary>
        /// Holds the date that the credential was last written to.
        /// </summary>
        [DataMember]
        public DateTime CardLastWrittenDate { get; set; }

        /// <summary>
        /// Gets or sets the backup external system credential object
        /// </summary>
        [NotMapped]
        [DataMember]
        public ExternalCredential ExternalCredential { get; set; }
    }

    /// <summary>
    /// ExternalCredential Backup external system credential object
    /// </summary>
    public class ExternalCredential
    {
        /// <summary>
        /// CredentialId
        /// </summary>
        public int CredentialId { get; set; }
        /// <summary>
        /// Gets or sets the type of ExternalStatus
        /// </summary>
        public ExternalStatus ExternalStatus { get; set; }
        /// <summary>
        /// Gets or sets the type of ExternalSystemType
        /// </summary>
        private ExternalSystemType ExternalSystemType { get; set; } = ExternalSystemType.SwitchTech;

        /// <summary>
        /// Gets or sets the type of ExternalCredentialType
        /// </summary>
        public ExternalCredentialType ExternalCredentialType { get; set; }
        /// <summary>
        /// Gets or sets the type of ExternalKeyRole
        /// </summary>
        public ExternalKeyRole ExternalKeyRole { get; set; }

        /// <summary>
        /// Gets or sets an external token used to link external credential entity on the target system.
        /// </summary>
        public string ExternalRegistrationToken { get; set; } = String.Empty;
    }
}
