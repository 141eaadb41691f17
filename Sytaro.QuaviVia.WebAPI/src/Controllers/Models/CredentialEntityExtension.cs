/*
 * Maps a business Credential to a CredentialResponse for API output; null gives null.
 */
using Newtonsoft.Json;
using Sytaro.Business.Entities;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public static class CredentialEntityExtension
    {
        public static CredentialResponse ToResponse(this Credential entity)
        {
            if (entity != null)
            {
                // The entity's Blacklist becomes Blocklist. ExternalData and HasChanges are not
                // assigned, so the response carries null and false for them whatever the entity
                // holds. Crypto byte arrays and dates are assigned as stored.
                return new CredentialResponse
                {
                    CredentialId = entity.CredentialId,
                    UserId = entity.UserId,
                    ExternalId = entity.ExternalId,
                    CryptoCredentialId = entity.CryptoCredentialId,
                    CryptoExternallyPrintedNumber = entity.CryptoExternallyPrintedNumber,
                    StampedId = entity.StampedId,
                    Name = entity.Name,
                    Notes = entity.Notes,
                    Blocklist = entity.Blacklist,
                    ExpirationDate = entity.ExpirationDate,
                    ActivationDate = entity.ActivationDate,
                    RevalidationDate = entity.RevalidationDate,
                    CredentialStatus = entity.CredentialStatus,
                    MPDId = entity.MPDId,
                    EnableMobileCredential = entity.EnableMobileCredential,
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime,
                    DeleteFlag = entity.DeleteFlag
                };
            }
            return null;
        }
    }
}
