/*
 * Stores a named postal address that belongs to an organization, with an external id and data, a
 * delete flag and a default marker. The constructor stamps both timestamps with the current UTC
 * time. EntityId and EntityName alias LocationId and LocationName.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;

namespace Sytaro.Business.Entities
{
    public class Location : EntityBase, IIdentifiableEntity, IObjectWithState, IRemovableEntity, IDateTrackable
    {
        public Location()
        {
            CreatedDateTime = DateTime.UtcNow;
            ModifiedDateTime = DateTime.UtcNow;
        }

        /// <summary>
        /// There is no Key attribute; EF's naming convention treats LocationId, the class name plus
        /// Id, as the primary key.
        /// </summary>
        [DataMember]
        public int LocationId { get; set; }

        /// <summary>
        /// Capped at 255 characters so it fits a bounded column.
        /// </summary>
        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string LocationName { get; set; }

        [DataMember]
        public string AddressLine1 { get; set; }

        [DataMember]
        public string AddressLine2 { get; set; }

        [DataMember]
        public string City { get; set; }

        [DataMember]
        public string State { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public string PostalCode { get; set; }

        [DataMember]
        public int? OrganizationId { get; set; }

        [DataMember]
        public Guid OrganizationGuid { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        public bool DeleteFlag { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }

        public int EntityId
        {
            get { return LocationId; } 
            set { LocationId = value; } 
        }
        /// <summary>
        /// Null whenever LocationName has not been set.
        /// </summary>
        public string EntityName => LocationName;
    }
}
