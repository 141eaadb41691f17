/*
 * Converts an incoming UserRequest into a User entity, either as a new record or as an update laid
 * over a stored User. Both extension methods return null when the request is null and set
 * ModifiedDateTime from DateTime.UtcNow, while only the create path also sets CreatedDateTime to
 * the current UTC time.
 */
using System;
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class UserRequestExtension
    {
        /// <summary>
        /// Builds a fresh User from the request. A missing ExtendedOpening becomes false, and
        /// ValidationPeriod is kept only when positive, so 30 stays 30 while null, 0 or -5 become
        /// null.
        /// </summary>
        public static User ToEntity(this UserRequest request)
        {
            User user = null;
            if (request != null)
            {
                user = new User
                {
                    UserId = request.UserId,
                    ExternalId = request.ExternalId,
                    ExternalData = request.ExternalData,
                    ExtendedOpening = request.ExtendedOpening ?? false,
                    KeyPadCode = request.KeyPadCode,
                    ValidationPeriodLocal = request.ValidationPeriod > 0 ? request.ValidationPeriod.Value : (int?)null,
                    Email = request.Email,
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    MiddleName = request.MiddleName,
                    UserName = request.UserName,
                    Notes = request.Notes,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            return user;
        }

        /// <summary>
        /// Merges the request over original. UserId always comes from original, so any UserId in
        /// the request is ignored; original must be non-null whenever request is non-null, since
        /// its members are read directly.
        /// </summary>
        public static User ToEntity(this UserRequest request, User original)
        {
            User user = null;
            if (request != null)
            {
                // Empty and null strings both keep the stored value, so a field cannot be blanked
                // through an update. CreatedDateTime is copied from the original.
                user = new User
                {
                    UserId = original.UserId,
                    ExternalId = string.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                    ExternalData = string.IsNullOrEmpty(request.ExternalData) ? original.ExternalData : request.ExternalData,
                    ExtendedOpening = request.ExtendedOpening ?? original.ExtendedOpening,
                    KeyPadCode = string.IsNullOrEmpty(request.KeyPadCode) ? original.KeyPadCode : request.KeyPadCode,
                    ValidationPeriodLocal = request.ValidationPeriod.HasValue ? request.ValidationPeriod.Value : original.ValidationPeriodLocal,
                    Email = string.IsNullOrEmpty(request.Email) ? original.Email : request.Email,
                    FirstName = string.IsNullOrEmpty(request.FirstName) ? original.FirstName : request.FirstName,
                    LastName = string.IsNullOrEmpty(request.LastName) ? original.LastName : request.LastName,
                    MiddleName = string.IsNullOrEmpty(request.MiddleName) ? original.MiddleName : request.MiddleName,
                    UserName = string.IsNullOrEmpty(request.UserName) ? original.UserName : request.UserName,
                    Notes = string.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,
                    CreatedDateTime = original.CreatedDateTime,
                    ModifiedDateTime = DateTime.UtcNow
                };
                // A period of 0, whether sent in the request or carried over from original,
                // becomes null, so sending 0 clears the period; a negative value is kept as given.
                if (user.ValidationPeriodLocal == 0)
                {
                    user.ValidationPeriodLocal = null;
                }
            }
            // Null only when request is null.
            return user;
        }
    }
}
