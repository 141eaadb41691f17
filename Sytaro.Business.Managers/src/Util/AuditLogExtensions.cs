using Sytaro.Data.Contexts;
using Sytaro.Business.Entities;
using Sytaro.Repositories;
using Sytaro.Repositories.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;

namespace Sytaro.Business.Managers.Util
{
    public static class AuditLogExtensions
    {
        /// <summary>
        /// Entries are changed in place and the same sequence is returned. If logs is a deferred
        /// query, it runs again when the caller enumerates the result, and the names set here may
        /// not be on those entries.
        /// </summary>
        public static IEnumerable<AuditLog> ApplyOrganizationName(this IEnumerable<AuditLog> logs, IOrganizationRepository organizationRepository)
        {
            var orgs = organizationRepository.Get();
            // ToDictionary throws if two organizations share an OrganizationGuid. An entry whose
            // organization is not found keeps its current OrganizationName.
            var orgDict = orgs.ToDictionary(org => org.OrganizationGuid, org => org.Name);

            foreach (var log in logs)
            {
                if (orgDict.TryGetValue(log.OrganizationGuid, out var name))
                {
                    log.OrganizationName = name;
                }
            }

            return logs;
        }

        public static IEnumerable<AuditLog> ApplyDoorHasCameras(this IEnumerable<AuditLog> logs, IVideoIntegrationService videoIntegrationManager = null)
        {
            if (videoIntegrationManager == null)
            {
                videoIntegrationManager = VideoIntegrationManager.Instance;
            }

            // When integration is off or unavailable, HasCameras is left as it was on every entry.
            if (videoIntegrationManager == null || !videoIntegrationManager.IsVideoIntegrationEnabled())
            {
                return logs;
            }

            // Get the cache which maps Door ID -> HasCameras flag
            IDictionary<int, bool> hasCamerasById = videoIntegrationManager.GetDoorIdsWithHasCamerasCache();

            foreach (var log in logs)
            {
                // Reset first, so an entry with no SourceEntityId or no cache entry reads false.
                log.HasCameras = false;

                if (log.SourceEntityId.HasValue && hasCamerasById.TryGetValue(log.SourceEntityId.Value, out var hasCameras))
                {
                    log.HasCameras = hasCameras;
                }
            }

            return logs;
        }
    }
}
