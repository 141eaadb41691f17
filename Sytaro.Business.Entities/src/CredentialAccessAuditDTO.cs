/*
 * Flat record pairing a user with one of their credentials and the item type and kind of a
 * privilege, with no behaviour.
 */
using System;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    public class CredentialAccessAuditDTO
    {
        public string UserFirstName { get; set; }
        public string UserLastName { get; set; }
        public string UserName { get; set; }
        public int UserId { get; set; }

        public string CredentialName { get; set; }
        public int CredentialId { get; set; }
        /// <summary>
        /// Decimal, matching Credential.EncodedId rather than the credential's byte-array ids.
        /// </summary>
        public Decimal CredentialEncodedId { get; set; }

        public PrivilegeItemType PrivilegeItemType { get; set; }
        public PrivilegeType PrivilegeType { get; set; }
    }
}
