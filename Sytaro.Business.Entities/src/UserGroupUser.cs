using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// One user's membership of a user group. A user may be in several groups and a group holds
    /// several users; User has no collection of its groups, so the link is an entity of its own.
    /// </summary>
    [DataContract]
    public class UserGroupUser : EntityBase, IIdentifiableEntity, IObjectWithState
    {
        [DataMember]
        [Key]
        public int UserGroupUserId { get; set; }

        [NotMapped]
        public int EntityId
        {
            get { return UserGroupUserId; }
            set { UserGroupUserId = value; }
        }

        [NotMapped]
        public string EntityName
        {
            get { return $"UserGroupId {UserGroupId}, UserId {UserId}"; }
        }

        [DataMember]
        [Index("IX_UserGroupUsers_UserGroupId_UserId", 1, IsUnique = true)]
        public int UserGroupId { get; set; }

        [ForeignKey("UserGroupId")]
        public UserGroup UserGroup { get; set; }

        [DataMember]
        [Index("IX_UserGroupUsers_UserGroupId_UserId", 2, IsUnique = true)]
        [Index("IX_UserGroupUsers_UserId")]
        public int UserId { get; set; }

        [ForeignKey("UserId")]
        public User User { get; set; }
    }
}
