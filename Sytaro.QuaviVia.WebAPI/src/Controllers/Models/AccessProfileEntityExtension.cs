/*
 * Maps a stored access profile entity to its API response by copying its scalar fields and
 * converting each door and door-group privilege through that privilege's own ToResponse mapping.
 */
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class AccessProfileEntityExtension
    {
        public static AccessProfileResponse ToResponse(this AccessProfile entity)
        {
            // Null in gives null out, so callers can map an optional lookup result directly.
            if (entity != null)
            {
                // The two privilege lists are lazy Select sequences, so each ToResponse runs only
                // when the response is enumerated, for example during serialization, not at this
                // point.
                return new AccessProfileResponse
                {
                    AccessProfileId = entity.AccessProfileId,
                    ExternalId = entity.ExternalId,
                    Name = entity.Name,
                    Notes = entity.Notes,
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime,
                    DeleteFlag = entity.DeleteFlag,
                    DoorPrivileges = entity.DoorsPrivileges.Select(x => x.ToResponse()),
                    DoorGroupPrivileges = entity.DoorGroupPrivileges.Select(x => x.ToResponse())
                };
            }
            else return null;
        }
    }
}
