/*
 * Builds three dictionaries that map internal user, credential and door IDs to their external IDs,
 * for use when audit log entries are mapped to response models.
 */
using Sytaro.Business.Managers;
using Sytaro.Business.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    /// <summary>
    /// Plain holder for the three ID-to-external-ID maps; each property is null until
    /// GetLookupDictionaries fills it.
    /// </summary>
    public class ExternalIdLookupDictionaries
    {
        public Dictionary<int, string> UserExternalIdLookup { get; set; }
        public Dictionary<int, string> CredentialExternalIdLookup { get; set; }
        public Dictionary<int, string> DoorExternalIdLookup { get; set; }
    }

    class ExternalIdLookupDictionaryProvider
    {
        /// <summary>
        /// Each call loads every user, credential and door and builds all three maps; ToDictionary
        /// throws ArgumentException if two records share the same internal ID.
        /// </summary>
        public ExternalIdLookupDictionaries GetLookupDictionaries()
        {
            var userManager = new UserManager();
            var credentialManager = new CredentialManager();
            var doorManager = new DoorManager();

            ExternalIdLookupDictionaries lookup = new ExternalIdLookupDictionaries();

            var users = userManager.GetAllUsers();
            lookup.UserExternalIdLookup = users.ToDictionary(x => x.UserId, x => x.ExternalId);

            var credentials = credentialManager.GetCredentials();
            lookup.CredentialExternalIdLookup = credentials.ToDictionary(x => x.CredentialId, x => x.ExternalId);

            var doors = doorManager.GetAllDoors();
            lookup.DoorExternalIdLookup = doors.ToDictionary(x => x.DoorId, x => x.ExternalId);

            return lookup;
        }


    }
}
