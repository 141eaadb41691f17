/*
 * An inbound row that joins a user with one credential and the action flags. Unlike ExportUserDTO,
 * it has no UserId or CredentialId, so it refers to records only by their external ids.
 */
using Sytaro.Core.Enums;
using System;

namespace Sytaro.Business.Entities
{
    public class ImportUserDTO
    {
        public string ExternalId { get; set; } 

        public string FirstName { get; set; } 
        public string LastName { get; set; } 
        public string MiddleName { get; set; } 

        public string UserName { get; set; } 
        public string Email { get; set; }
        /// <summary>
        /// A string, so leading zeros in the PIN survive.
        /// </summary>
        public string PinCode { get; set; }
        public bool ExtendedOpening { get; set; }
        public string Notes { get; set; }

        public Guid OrganizationGuid { get; set; }
        public bool ShareWithChildrenOrgs { get; set; }

        public string CredentialExternalId { get; set; }
        public string CredentialName { get; set; }
        /// <summary>
        /// Not nullable, so an omitted date reads as DateTime.MinValue.
        /// </summary>
        public DateTime CredentialActivationDateTime { get; set; }
        public DateTime CredentialExpirationDateTime { get; set; }
        public bool EnableMobileCredential { get; set; }
        public string AccessProfileList { get; set; }
        /// <summary>
        /// Sent beside AccessProfileList, which holds the profile names in one string.
        /// </summary>
        public bool ReplaceAccessProfiles { get; set; }
        public string CredentialPrintedNumber { get; set; }
        public CredentialStatus CredentialStatus { get; set; }

        public bool BlockListCredential { get; set; }
        /// <summary>
        /// RemoveUser and BlockListCredential come with the same row as the user's data.
        /// </summary>
        public bool RemoveUser { get; set; }
        public bool ForceUpdate { get; set; }
    }
}
