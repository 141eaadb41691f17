/*
 * Builds business Credential entities from requests. The create mapping fills every omitted value
 * with a default, some of them taken from the stored application configuration. The update mapping
 * lays supplied values over an existing credential. Both return null for a null request, and the
 * update mapping also returns null when building the entity throws.
 */
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;
using System;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models {
    public static class CredentialRequestExtension {
        public static Credential ToEntity(this CredentialRequest request) {
            if (request != null) {
                // One reading of the local clock drives the default expiry, activation and
                // revalidation values, so all three agree on the day.
                DateTime tmpDT = DateTime.Now;
                // End of today, 23:59:59, is the base for the default expiry date.
                var today = new DateTime(tmpDT.Year, tmpDT.Month,tmpDT.Day, 23, 59, 59);

                // Midnight at the start of today, used as the default activation date.
                var dateTimeNow = new DateTime(tmpDT.Year, tmpDT.Month,tmpDT.Day, 0, 0, 0, DateTimeKind.Local);

                // A new manager is created and the configuration is read on every call.
                var manager = new ApplicationConfigurationManager();
                var appConfigDefaultData = manager.GetApplicationConfiguration();

                // A zero period first adds 60 months. The next step then adds 0 months or 0 years,
                // so the default stays end of today plus 60 months.
                if (appConfigDefaultData.ExpirationPeriod == 0) today = today.AddMonths(60);

                // Setting 0 counts ExpirationPeriod in months and setting 1 counts it in years;
                // setting 1 with period 2 gives end of today plus two years. Any other setting
                // with a non-zero period leaves the default at end of today.
                if (appConfigDefaultData.DefaultExpirationSetting == 0) today = today.AddMonths(appConfigDefaultData.ExpirationPeriod);
                else if (appConfigDefaultData.DefaultExpirationSetting == 1) today = today.AddYears(appConfigDefaultData.ExpirationPeriod);

                // Omitted values default to not blocklisted, Active, MPDId 0 and mobile disabled.
                // RevalidationDate is the current time plus ValidationPeriod days and keeps the
                // time of day.
                return new Credential
                {
                    CredentialId = request.CredentialId,
                    UserId = request.UserId,
                    ExternalId = request.ExternalId,
                    Name = request.Name,
                    Notes = request.Notes,
                    Blacklist = request.Blocklist == null ? false : request.Blocklist.Value,
                    ExpirationDate = request.ExpirationDate == null ? today : request.ExpirationDate.Value,
                    ActivationDate = request.ActivationDate == null ? dateTimeNow : request.ActivationDate.Value,
                    RevalidationDate = tmpDT.AddDays(appConfigDefaultData.ValidationPeriod),
                    CredentialStatus = request.CredentialStatus == null ? CredentialStatus.Active : request.CredentialStatus.Value,
                    MPDId = request.MPDId == null ? 0 : request.MPDId.Value,
                    EnableMobileCredential = request.EnableMobileCredential == null ? false : request.EnableMobileCredential.Value,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow
                };
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// UserId, the crypto fields, StampedId, RevalidationDate, DeleteFlag, HasChanges and
        /// CreatedDateTime always come from original, so a request cannot move a credential to
        /// another user. A string replaces the stored value only when non-empty, and a nullable
        /// field only when it has a value.
        /// </summary>
        public static Credential ToEntity(this CredentialRequest request, Credential original) {
            if (request != null) {
                try {
                    return new Credential {
                        CredentialId = original.CredentialId,
                        ExternalId = string.IsNullOrEmpty(request.ExternalId) ? original.ExternalId : request.ExternalId,
                        Name = string.IsNullOrEmpty(request.Name) ? original.Name : request.Name,
                        Notes = string.IsNullOrEmpty(request.Notes) ? original.Notes : request.Notes,
                        Blacklist = !request.Blocklist.HasValue ? original.Blacklist : request.Blocklist.Value,
                        ExpirationDate = !request.ExpirationDate.HasValue ? original.ExpirationDate : request.ExpirationDate.Value,
                        ActivationDate = !request.ActivationDate.HasValue ? original.ActivationDate : request.ActivationDate.Value,
                        CryptoCredentialId = original.CryptoCredentialId,
                        CryptoExternallyPrintedNumber = original.CryptoExternallyPrintedNumber,
                        RevalidationDate = original.RevalidationDate,
                        CredentialStatus = !request.CredentialStatus.HasValue ? original.CredentialStatus : request.CredentialStatus.Value,
                        MPDId = !request.MPDId.HasValue ? original.MPDId : request.MPDId.Value,
                        EnableMobileCredential = !request.EnableMobileCredential.HasValue ? original.EnableMobileCredential : request.EnableMobileCredential.Value,
                        DeleteFlag = original.DeleteFlag,
                        StampedId = original.StampedId,
                        HasChanges = original.HasChanges,
                        ModifiedDateTime = DateTime.UtcNow,
                        CreatedDateTime = original.CreatedDateTime,
                        UserId = original.UserId,
                    };
                }
                catch (Exception e) {
                    var message = e.Message;
                    // Any exception, such as one from a null original, gives null, the same result
                    // as a null request, so callers cannot tell the two apart.
                    return null;
                }

             }
            else {
                return null;
            }
        }
    }
}
