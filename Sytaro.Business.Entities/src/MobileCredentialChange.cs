/*
 * A stored record of one pending mobile-credential change. It holds the change type, an email
 * address used for removal, and an optional link to a user.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Sytaro.Business.Entities
{
    public class MobileCredentialChange : EntityBase, IIdentifiableEntity
    {
        [Key]
        public int MobileCredentialChangeId { get; set; }

        public MobileCredentialChangeType ChangeType { get; set; }

        /// <summary>
        /// An address kept on the record itself, so it is still available after UserId is null.
        /// </summary>
        public string RemoveEmailAddress { get; set; }

        /// <summary>
        /// Nullable, so a change can exist without a linked user. The ForeignKey below binds User
        /// to this id.
        /// </summary>
        public int? UserId { get; set; }

        [ForeignKey("UserId")]
        public User User { get; set; }

        public string EntityName => $"Mobile Credential Change";

        /// <summary>
        /// Aliases MobileCredentialChangeId.
        /// </summary>
        public int EntityId { get => MobileCredentialChangeId; set => MobileCredentialChangeId = value; }
     
    }
}
