using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Security.Identity
{
    /// <summary>
    /// Assignment of an operator to an organization
    /// </summary>
    public class OrganizationOperatorUser : EntityBase, IIdentifiableEntity, IRemovableEntity
    {
        #region Properties
        /// <summary>
        /// Primary key for OrganizationOperatorUser
        /// </summary>
        public int OrganizationOperatorUserId { get; set; }

        /// <summary>
        /// Aliases the key so code working through IIdentifiableEntity can address this row.
        /// </summary>
        public int EntityId 
        { 
            get { return this.OrganizationOperatorUserId; } 
            set { this.OrganizationOperatorUserId = value; } 
        }

        /// <summary>
        /// Returns the same fixed text for every instance, unlike OperatorOrganization, which
        /// returns its Name.
        /// </summary>
        public string EntityName
        {
            get { return "OrganizationiOperatorUser"; }
        }

        /// <summary>
        /// Indicates if the entity is deleted in the database
        /// </summary>
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// This is the identifier of the assigned Operator
        /// </summary>
        public int OperatorUserId { get; set; }
        /// <summary>
        /// Navigation property for the Operator
        /// </summary>
        public OperatorUser OperatorUser { get; set; }

        /// <summary>
        /// This is the identifier of the Organization
        /// </summary>
        public int OperatorOrganizationId { get; set; }
        /// <summary>
        /// Navigation property for the Organization
        /// </summary>
        public OperatorOrganization OperatorOrganization { get; set; }

        #endregion
    }
} 
