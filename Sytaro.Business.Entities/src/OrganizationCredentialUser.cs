using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Sytaro.Business.Entities {
    /// <summary>
    /// Organization Credential User entity class
    /// </summary>
    public class OrganizationCredentialUser : EntityBase, IIdentifiableEntity, IObjectWithState, IRemovableEntity {
        /// <summary>
        /// Organization Credential User Id property. 
        /// </summary>
        [DataMember]
        [Key]
        public int OrganizationCredentialUserId { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the entity, which is the organization ID.
        /// </summary>
        /// <value>The unique identifier for the entity.</value>
        public int EntityId {
            // EntityId is an alias with no storage of its own: reading or writing it reads or
            // writes OrganizationId, so code that sets EntityId changes the organization link.
            get { return OrganizationId; }
            set { OrganizationId = value; }
        }

        /// <summary>
        /// Gets the name of the entity.
        /// </summary>
        /// <value>The name of the entity.</value>
        public string EntityName {
            get {
                // Fixed type name, the same for every instance and independent of the record's
                // data.
                return "OrganizationCredentialUser";
            }
        }
        /// <summary>
        /// Organization ID property.
        /// </summary>        
        public int OrganizationId { get; set; }

        /// <summary>
        /// Carried next to OrganizationId with no code keeping the two in step, so setting one
        /// leaves the other unchanged.
        /// </summary>
        public Guid OrganizationGuid { get; set; }
        /// <summary>
        /// User ID property.
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// User navigation property.
        /// </summary>
        public User User { get; set; }
        /// <summary>
        /// Organization navigation property.
        /// </summary>
        public Organization Organization { get; set; }

        private ICollection<Credential> _credentials;
        /// <summary>
        /// Selected Credentials navigation property.
        /// </summary>
        public virtual ICollection<Credential> AssignedCredentials {
            get {
                // Returns whatever was last assigned, so it is null until the collection is set or
                // loaded; callers should check before adding to it.
                return _credentials;
            }
            set {
                _credentials = value;
            }
        }
        /// <summary>
        /// Delete flag of Organization Credential User.
        /// </summary>
        [DataMember]
        public bool DeleteFlag { get; set; }
    }
}
