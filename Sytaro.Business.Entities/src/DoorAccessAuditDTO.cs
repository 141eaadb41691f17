/*
 * Flat record linking a door and its door group to a user's credential and access profile, tagged
 * with a privilege item type and privilege type.
 */
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    public class DoorAccessAuditDTO
    {
        public int DoorId { get; set; }
        public string DoorName { get; set; }
        public int DoorGroupId { get; set; }
        public string DoorGroupName { get; set; }

        public int UserId { get; set; }
        public int CredentialId { get; set; }
        public string CredentialName { get; set; }
        /// <summary>
        /// Decimal, like Credential.EncodedId, not the byte-array credential id.
        /// </summary>
        public decimal CredentialEncodedId { get; set; }
        public int AccessProfileId { get; set; }
        public string AccessProfileName { get; set; }


        public PrivilegeItemType PrivilegeItemType { get; set; }
        public PrivilegeType PrivilegeType { get; set; }
    }
}
