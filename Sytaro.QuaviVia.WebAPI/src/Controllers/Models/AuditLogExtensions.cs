/*
 * Converts stored audit log entities into API responses. It resolves internal ids to external ids
 * through three lookup dictionaries supplied by the caller, and it pulls a battery percentage out
 * of the JSON in SourceDetails. ToResponse does the lookups first, then builds the response,
 * calling ExtractBatteryValueFromSourceDetails for the last field. A missing lookup entry gives an
 * empty string instead of an error, so a response can carry a numeric id with no matching external
 * id.
 */
using Sytaro.Business.Entities;
using System;
using Newtonsoft.Json.Linq;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models {
    public static class AuditLogExtensions {
        /// <summary>
        /// Returns null for a null entity; every nullable entity field is flattened to 0, UNKNOWN, Other
        /// or empty so the response has no nulls except names and dates.
        /// </summary>
        public static AuditLogResponse ToResponse(this AuditLog entity, ExternalIdLookupDictionaries auditLogLookupDictionaries) {
            if (entity != null) {
                // Each external id starts empty and stays empty when its source id is null, zero
                // or missing from its dictionary.
                string sourceEntityExternalIdInString = string.Empty;
                string sourceUserExternalIdInString = string.Empty;
                string sourceCredentialExternalIdInString = string.Empty;

                // Only door events get an entity external id. For other source types, or a null
                // EventSourceType, no lookup is made even when SourceEntityId is set.
                if (entity.EventSourceType == Core.Enums.EventSourceType.Door && entity.SourceEntityId != null) {
                    // A failed TryGetValue leaves the out string null, so it is reset to empty to
                    // keep nulls out of the response; the user and credential lookups below do the
                    // same.
                    if (!auditLogLookupDictionaries.DoorExternalIdLookup.TryGetValue((int)entity.SourceEntityId, out sourceEntityExternalIdInString))
                        sourceEntityExternalIdInString = string.Empty;
                }

                sourceUserExternalIdInString = "";
                // Zero is treated like null here, so the dictionary is consulted only for non-zero
                // ids.
                if (entity.SourceCredentialUserId != null && entity.SourceCredentialUserId != 0) {
                    if (!auditLogLookupDictionaries.UserExternalIdLookup.TryGetValue((int)entity.SourceCredentialUserId, out sourceUserExternalIdInString))
                        sourceUserExternalIdInString = string.Empty;
                }

                sourceCredentialExternalIdInString = string.Empty;
                if (entity.SourceCredentialId != null && entity.SourceCredentialId != 0) {
                    if (!auditLogLookupDictionaries.CredentialExternalIdLookup.TryGetValue((int)entity.SourceCredentialId, out sourceCredentialExternalIdInString))
                        sourceCredentialExternalIdInString = string.Empty;
                }

                return new AuditLogResponse {
                    AuditLogId = entity.AuditLogId,
                    EventDateTime = entity.EventDateTime,
                    EventCodeType = entity.EventCodeType ?? Core.Enums.EventCodeType.UNKNOWN,
                    EventCodeNumber = entity.EventCodeNumber ?? 0,
                    SourceEntityName = entity.SourceEntityName,
                    SourceEntityId = entity.SourceEntityId  ?? 0,
                    EventSourceType = entity.EventSourceType ?? Core.Enums.EventSourceType.Other,
                    ModifiedByOperatorUserId = entity.ModifiedByOperatorUserId ?? 0,
                    SourceCredentialId = entity.SourceCredentialId ?? 0,
                    SourceCredentialUserId = entity.SourceCredentialUserId ?? 0,
                    SourceUserDisplayName = entity.SourceUserDisplayName,
                    SourceEntityExternalId = sourceEntityExternalIdInString,
                    SourceCredentialExternalId = sourceCredentialExternalIdInString,
                    SourceCredentialUserExternalId = sourceUserExternalIdInString,
                    EventCodeId = entity.EventCode?.EventCodeId ?? 0,
                    CreatedDateTime = entity.CreatedDateTime,
                    ModifiedDateTime = entity.ModifiedDateTime,
                    EventCodeName = entity.EventCode?.EventCodeName ?? string.Empty,
                    ReportedBattery = ExtractBatteryValueFromSourceDetails(entity.SourceDetails)
                };
            }
            return null;
        }
        
        /// <summary>
        /// Reads the Battery property of a JSON object string such as {"Battery":"85%"} and returns
        /// 85. Blank input, a blank or "0%" value, an unparsable number, invalid JSON or a missing
        /// property all give 0. There is no range check, so "150%" returns 150.
        /// </summary>
        private static int ExtractBatteryValueFromSourceDetails(string sourceDetails) {
            int batteryPercentage = 0;
            
            if (string.IsNullOrWhiteSpace(sourceDetails)) {
                return 0;
            }
            
            try {
                dynamic json = JToken.Parse(sourceDetails);
                string batteryValue = json.Battery;
                
                if (string.IsNullOrWhiteSpace(batteryValue) || batteryValue == "0%") {
                    return 0;
                }
                
                // Strip the '%' character and convert to integer
                int.TryParse(batteryValue.Trim('%'), out batteryPercentage);
                // batteryPercentage stays 0 when TryParse fails, for example for "85.5%".
                return batteryPercentage;
            }
            catch (Exception) {
                // If JSON parsing or Battery property is not available, return 0
                return 0;
            }
        }
    }
}
