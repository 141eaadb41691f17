using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// A named group of users (served by IUserGroupService), shaped like DoorGroup; its users are
    /// the UserGroupUser rows. EntityId and EntityName alias UserGroupId and UserGroupName.
    /// </summary>
    [DataContract]
    public class UserGroup : CustomFieldsEntityBase, ICustomFieldsEntity, IIdentifiableEntity, IObjectWithState, IRemovableEntity, IDateTrackable
    {
        public UserGroup()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        [DataMember]
        [Key]
        public int UserGroupId { get; set; }

        [Index("IX_UserGroups_ExternalId")]
        [MaxLength(255)]
        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string UserGroupName { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [NotMapped]
        public int EntityId
        {
            get { return UserGroupId; }
            set { UserGroupId = value; }
        }

        [NotMapped]
        public string EntityName
        {
            get { return UserGroupName; }
        }

        [DataMember]
        public bool DeleteFlag { get; set; }

        [Index("IX_UserGroups_OrganizationGuid")]
        [DataMember]
        public Guid OrganizationGuid { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        public bool AutoEnroll { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }

        /// <summary>
        /// Filled in for display only and never stored.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string OrganizationName { get; set; }

        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        /// <summary>
        /// The group's user assignments; loaded only when asked for (GetUserGroups(true)).
        /// </summary>
        public virtual ICollection<UserGroupUser> UserGroupUsers { get; set; }
    }
}
