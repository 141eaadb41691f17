/*
 * Defines door group request and response models on a shared base, and the mappings between them
 * and the DoorGroup entity. The entity-to-response mapper copies the stored fields, renames
 * DoorGroupName to Name and flattens assigned doors into ids. It takes the doors' external ids
 * from the caller. Request-to-entity comes in two forms: a create mapping that stamps fresh
 * timestamps and defaults AutoEnroll to false, and an update mapping that merges the request over
 * an existing entity. All three mappers return null for a null source.
 */
using Sytaro.Business.Entities;
using Sytaro.QuaviVia.WebAPI.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public class DoorGroupRequest : DoorGroupBase
    {
    }

    /// <summary>
    /// IsDefault and DeleteFlag are filled only from the entity; neither request mapper sets them
    /// on the DoorGroup it builds.
    /// </summary>
    public class DoorGroupResponse : DoorGroupBase
    {
        [DataMember] public bool DeleteFlag { get; set; }
        [DataMember] public bool IsDefault { get; set; }
        [DataMember] public DateTime CreatedDateTime { get; set; }
        [DataMember] public DateTime ModifiedDateTime { get; set; }
    }

    public class DoorGroupBase
    {
        [DataMember][Key] public int DoorGroupId { get; set; }
        [DataMember] public string ExternalId { get; set; }
        [DataMember] public string ExternalData { get; set; }
        [DataMember] public string Name { get; set; }
        public IEnumerable<int> AssignedDoorsIds { get; set; }
        public IEnumerable<string> AssignedDoorsExternalIds { get; set; }
        [DataMember] public string Notes { get; set; }
        /// <summary>
        /// Nullable so a request can leave it out: the create mapping then uses false, and the
        /// update mapping keeps the original's value.
        /// </summary>
        [DataMember] public bool? AutoEnroll { get; set; }
    }

    public static class DoorGroupEntityExtensions
    {
        public static DoorGroupResponse ToResponse(this DoorGroup entity, IEnumerable<string> assignedExternalIds)
        {
            if (entity != null)
            {
                // AssignedDoorsIds becomes an empty list when AssignedDoors is null, but
                // AssignedDoorsExternalIds is passed through unchanged and is null if the caller
                // passes null.
                return new DoorGroupResponse()
                {
                    DoorGroupId = entity.DoorGroupId,
                    ExternalId = entity.ExternalId,
                    Name = entity.DoorGroupName,
                    Notes = entity.Notes,
                    IsDefault = entity.IsDefault,
                    AutoEnroll = entity.AutoEnroll,
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime,
                    DeleteFlag = entity.DeleteFlag,
                    AssignedDoorsIds = (entity.AssignedDoors != null) ? entity.AssignedDoors.Select(x => x.DoorId).ToList() : new List<int>(),
                    AssignedDoorsExternalIds = assignedExternalIds
                };
            }
            return null;
        }
    }

    public static class DoorGroupRequestExtensions
    {
        public static DoorGroup ToEntity(this DoorGroupRequest request)
        {
            if (request != null)
            {
                // DoorGroupId is copied from the request as is. CreatedDateTime and
                // ModifiedDateTime each take their own UtcNow reading, so they can differ
                // slightly.
                return new DoorGroup()
                {
                    DoorGroupId = request.DoorGroupId,
                    ExternalId = request.ExternalId,
                    DoorGroupName = request.Name,
                    Notes = request.Notes,
                    AutoEnroll = request.AutoEnroll ?? false,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            return null;
        }

        /// <summary>
        /// Update mapping: empty ExternalId, Name or Notes keep the original's value, so they cannot
        /// be cleared this way; CreatedDateTime is kept. original must be non-null.
        /// </summary>
        public static DoorGroup ToEntity(this DoorGroupRequest request, DoorGroup original)
        {
            if (request != null)
            {
                // A whitespace-only Name such as "  " is not empty, so it replaces the original's
                // name; only null or "" keeps it. DoorGroupId comes from the request, not from
                // original.
                return new DoorGroup()
                {
                    DoorGroupId = request.DoorGroupId,
                    ExternalId = string.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    DoorGroupName = string.IsNullOrEmpty(request.Name) ? original.DoorGroupName : request.Name,
                    Notes = string.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,
                    AutoEnroll = request.AutoEnroll ?? original.AutoEnroll,
                    CreatedDateTime = original.CreatedDateTime,
                    ModifiedDateTime = DateTime.UtcNow, 
                };
            }
            return null;
        }

    }
}
