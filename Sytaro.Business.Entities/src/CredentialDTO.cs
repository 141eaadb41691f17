/*
 * Flat transfer object that puts one credential's identifiers, lifecycle dates and status in the
 * same row as fields of its owning user and of that user's parent organization.
 */
using Sytaro.Core.Enums;
using System;

namespace Sytaro.Business.Entities
{
    public class CredentialDTO
    {
        public int CredentialId { get; set; }
        public byte[] CryptoCredentialId { get; set; }
        public byte[] CryptoExternallyPrintedNumber { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Text counterpart of the CryptoExternallyPrintedNumber bytes; nothing in this class keeps
        /// the two in step, so whoever fills the object must set both.
        /// </summary>
        public string CryptoExternallyPrintedNumberString { get; set; }
        public bool Blacklist { get; set; }
        public bool EnableMobileCredential { get; set; }
        /// <summary>
        /// These dates are non-nullable DateTime values, so a date that is never assigned reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime RevalidationDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public CredentialStatus CredentialStatus { get; set; }
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public bool Blocked { get; set; }
        /// <summary>
        /// Internal ID (DB record ID of the User record).
        /// </summary>
        public int UserId { get; set; }
        public string ExternalId { get; set; }
        public string ExternalData { get; set; }
        public bool MobileCredential { get; set; }
        
        // Parent User Organization properties for organization-based filtering
        public System.Guid ParentUserOrganizationGuid { get; set; }
        public string ParentUserOrganizationName { get; set; }
        /// <summary>
        /// Travels with the parent organization's Guid and name above; all three describe the
        /// user's organization, not the credential.
        /// </summary>
        public bool ParentUserShareWithChildrenOrgs { get; set; }
    }
}
