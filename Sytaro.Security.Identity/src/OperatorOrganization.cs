using System;
using System.Collections.Generic;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Security.Identity
{
    /// <summary>
    /// Organization model for a hierarchical structure
    /// </summary>
    public class OperatorOrganization : EntityBase, IIdentifiableEntity, IRemovableEntity, IOrganization
    {
        /// <summary>
        /// Entity Framework needs this parameterless constructor to materialize rows. Children,
        /// OrganizationiOperatorUsers and OperatorRoles stay null until they are loaded or
        /// assigned.
        /// </summary>
        public OperatorOrganization()
        {
        }

        #region Properties

        /// <summary>
        /// EntityId and ItemGuid alias the organization key and GUID so code working through
        /// IIdentifiableEntity can address this entity. Setting either one writes the underlying
        /// property.
        /// </summary>
        public int EntityId 
        { 
            get { return this.OperatorOrganizationId; } 
            set { this.OperatorOrganizationId = value; } 
        }

        /// <summary>
        /// Nothing in this class assigns the GUID; it must be set before the organization is looked
        /// up by GUID.
        /// </summary>
        public Guid ItemGuid 
        { 
            get { return this.OperatorOrganizationGuid; } 
            set { this.OperatorOrganizationGuid = value; } 
        }

        /// <summary>
        /// Read-only. Returns Name as it is, so it is null while Name is unset.
        /// </summary>
        public string EntityName
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Primary key for OperatorOrganization
        /// </summary>
        public int OperatorOrganizationId { get; set; }

        /// <summary>
        /// A GUID that uniquely identifies the Organization
        /// </summary>
        public Guid OperatorOrganizationGuid { get; set; }

        /// <summary>
        /// Name of the Organization
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Indicates if the org is the master root org
        /// </summary>
        public bool IsMaster { get; set; }

        /// <summary>
        /// Hierarchy level
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// A freeform comment area
        /// </summary>
        public string Notes { get; set; }
        
        /// <summary>
        /// An identifier for this Organization from an external system
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// This is the identifier of the Organization's parent Organization (if applicable)
        /// </summary>
        public int? ParentId { get; set; }

        /// <summary>
        /// Navigation property for parent Organization
        /// </summary>
        public OperatorOrganization Parent { get; set; }

        /// <summary>
        /// Navigation property for child Organizations
        /// </summary>
        public List<OperatorOrganization> Children { get; set; }
        
        /// <summary>
        /// Navigation property for members of this Organization (while related, it is not the basis of the entity)
        /// </summary>
        public List<OrganizationOperatorUser> OrganizationiOperatorUsers { get; set; }

        /// <summary>
        /// Navigation property for roles of this Organization (while related, it is not the basis of the entity)
        /// </summary>
        public List<OperatorRole> OperatorRoles { get; set; }

        /// <summary>
        /// Indicates if the entity is deleted in the database
        /// </summary>
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// The (UTC) date and time that this entity was created
        /// </summary>
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// The (UTC) date and time that this entity was last modified
        /// </summary>
        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// The (UTC) date and time that a child entity was created or last modified
        /// </summary>
        public DateTime LastUpdateDateTime { get; set; }
        #endregion
    }
} 
