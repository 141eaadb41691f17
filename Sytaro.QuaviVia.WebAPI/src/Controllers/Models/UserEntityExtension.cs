/*
 * Copies a stored User entity into its response shape, one field at a time.
 */
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class UserEntityExtension
    {
        public static UserResponse ToResponse(this User userEntity)
        {
            // A null user maps to null rather than throwing.
            if (userEntity == null) return null;

            // ValidationPeriod is read through the entity's ValidationPeriod.ComputedValue, not
            // assigned directly.
            return new UserResponse()
            {
                UserId = userEntity.UserId,
                ExternalId = userEntity.ExternalId,
                ExternalData = userEntity.ExternalData,
                Email = userEntity.Email,
                ExtendedOpening = userEntity.ExtendedOpening,
                FirstName = userEntity.FirstName,
                LastName = userEntity.LastName,
                MiddleName = userEntity.MiddleName,
                UserName = userEntity.UserName,
                KeyPadCode = userEntity.KeyPadCode,
                ValidationPeriod = userEntity.ValidationPeriod.ComputedValue,
                CreatedDateTime = userEntity.CreatedDateTime,
                DeleteFlag = userEntity.DeleteFlag,
                ModifiedDateTime = userEntity.ModifiedDateTime,
                Notes = userEntity.Notes
            };
        }

    }
}
