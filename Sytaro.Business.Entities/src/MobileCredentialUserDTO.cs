/*
 * Shapes a user and their credentials for mobile-credential handling. It has a user-level Blocked
 * flag and a per-credential Blacklist flag, with each credential carrying its own dates.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Sytaro.Business.Entities
{
    public class MobileCredentialUserDTO
    {
        public int UserId { get; set; }

        public string FirstName { get; set; } 
        public string LastName { get; set; } 

        public string UserName { get; set; } 
        public string Email { get; set; }

        public bool Blocked { get; set; }

        /// <summary>
        /// Not initialized, so it is null until assigned.
        /// </summary>
        public List<MobileCredentialDTO> Credentials { get; set; }

        public Guid OrganizationGuid { get; set; }
        public bool ShareWithChildrenOrgs { get; set; }
    }

    public class MobileCredentialDTO
    {
        public int CredentialId { get; set; }
        /// <summary>
        /// Repeats the owning user's id on each credential entry.
        /// </summary>
        public int UserId { get; set; }

        public string Name { get; set; } 
        /// <summary>
        /// Separate from the user's Blocked flag. Each credential carries its own.
        /// </summary>
        public bool Blacklist { get; set; }
        public bool EnableMobileCredential { get; set; }
        /// <summary>
        /// The dates are not nullable, so unset values read as DateTime.MinValue.
        /// </summary>
        public DateTime ExpirationDate { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
    }
}
