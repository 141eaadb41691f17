/*
 * Converts between the Location business entity and the web API's location request and response
 * models. ToResponse copies an entity outward, including its timestamps and delete flag. The
 * one-argument ToEntity builds a new entity from a request and stamps it with the current UTC
 * time. The two-argument ToEntity merges a partial request onto an existing entity. Each method
 * returns null when its source object is null.
 */
using Sytaro.Business.Entities;
using System;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public static partial class LocationExtensions
    {

        /// <summary>
        /// Convert Location to a LocationResponse object
        /// </summary>
        public static LocationResponse ToResponse(this Location entity)
        {
            // A null entity gives a null response instead of an exception, so a lookup result that
            // may be null can be passed straight through.
            if (entity != null)
            {
                return new LocationResponse
                {
                    LocationId = entity.LocationId,
                    ExternalId = entity.ExternalId,
                    LocationName = entity.LocationName,
                    AddressLine1 = entity.AddressLine1,
                    AddressLine2 = entity.AddressLine2,
                    City = entity.City,
                    State = entity.State,
                    Country = entity.Country,
                    PostalCode = entity.PostalCode,
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime,
                    DeleteFlag = entity.DeleteFlag
                };
            }
            else
                return null;
        }
    }

    public static partial class LocationExtensions
    {

        /// <summary>
        /// Used for creation: both timestamps are set to the current UTC time, and DeleteFlag is
        /// not assigned, so it keeps Location's own default.
        /// </summary>
        public static Location ToEntity(this LocationRequest request)
        {
            if (request != null)
            {
                // The two DateTime.UtcNow calls are separate reads, so CreatedDateTime and
                // ModifiedDateTime can differ by a tick.
                return new Location
                {
                    LocationId = request.LocationId,
                    ExternalId = request.ExternalId,
                    LocationName = request.LocationName,
                    AddressLine1 = request.AddressLine1,
                    AddressLine2 = request.AddressLine2,
                    City = request.City,
                    State = request.State,
                    Country = request.Country,
                    PostalCode = request.PostalCode,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            else
                return null;
        }

        //the original location is required for sanity checks since patch supports null and empty values
        public static Location ToEntity(this LocationRequest request, Location original)
        {
            // Only request is null-checked, and original is read for every field, so original must
            // not be null. For example, a request City of "" with an original City of "Paris"
            // keeps "Paris", which means this path cannot clear a field to empty.
            if (request != null)
            {
                // LocationId comes from the request rather than from original. CreatedDateTime is
                // kept from original, while ModifiedDateTime is refreshed.
                return new Location
                {
                    LocationId = request.LocationId,
                    ExternalId = String.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    LocationName = String.IsNullOrEmpty(request.LocationName) ? original.LocationName : request.LocationName,
                    AddressLine1 = String.IsNullOrEmpty(request.AddressLine1) ? original.AddressLine1 : request.AddressLine1,
                    AddressLine2 = String.IsNullOrEmpty(request.AddressLine2) ? original.AddressLine2 : request.AddressLine2,
                    City = String.IsNullOrEmpty(request.City) ? original.City : request.City,
                    State = String.IsNullOrEmpty(request.State) ? original.State : request.State,
                    Country = String.IsNullOrEmpty(request.Country) ? original.Country : request.Country,
                    PostalCode = String.IsNullOrEmpty(request.PostalCode) ? original.PostalCode : request.PostalCode,
                    CreatedDateTime = original.CreatedDateTime,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            else
                return null;
        }
    }

}
