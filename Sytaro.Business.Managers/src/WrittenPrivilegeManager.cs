/*
 * Keeps a WrittenPrivileges table of per-credential rows (item type, item id, valid-until time)
 * built from a credential's privileges, and answers door questions from it. Adding rebuilds a
 * credential's rows, clearing removes them, one query expands door-group rows into door ids, and
 * another finds blacklisted credentials that reach a door. Each method opens its own
 * CommonModelContext, and the two writing methods call SaveChanges once at the end, so removals
 * and additions commit together.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Creates/Removes WrittenPrivileges onto a user.
    /// </summary>
    public class WrittenPrivilegeManager
    {
        [Import]
        private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;

        public WrittenPrivilegeManager()
        {
            // Builds the concrete factory itself, so this constructor works without composition.
            _removableDataRepositoryFactory = new RemovableDataRepositoryFactory();
        }

        public WrittenPrivilegeManager(IRemovableDataRepositoryFactory repositoryFactory)
        {
            _removableDataRepositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Adds WrittenPrivileges amongst the given credential id.
        /// </summary>
        public void AddWrittenPrivilegesForCredential(int credentialId)
        {
            using (var commonDb = new CommonModelContext())
            {
                CredentialManager credentialManager = new CredentialManager();
                Credential credential = credentialManager.GetCredential(credentialId);
                if (credential != null)
                {
                    var writtenPrivs = commonDb.WrittenPrivileges.Where(wp => wp.CredentialId == credentialId).ToList();
                    // Old rows are removed before new ones are added, so a rebuild replaces the
                    // credential's set instead of adding duplicates.
                    commonDb.WrittenPrivileges.RemoveRange(writtenPrivs);
                    // Picks the earlier of ExpirationDate and RevalidationDate; if revalidation
                    // falls before expiration, every new row expires at the revalidation time.
                    DateTime validUntilDateTime = credential.ExpirationDate.CompareTo(credential.RevalidationDate) == -1 ? credential.ExpirationDate : credential.RevalidationDate;

                    // Duplicates by (ItemId, ItemType) are collapsed, so a door granted through
                    // two sources yields one row.
                    var privs = credentialManager.GetAllPrivileges(credentialId).Distinct(new DistinctPrivComparer());
                    foreach (IPrivilegeItem privItem in privs)
                    {
                        var newWrittenPrivilege = new WrittenPrivilege()
                        {
                            CredentialId = credentialId,
                            ItemType = privItem.ItemType,
                            ItemId = privItem.ItemId,
                            ValidUntilDateTime = validUntilDateTime
                        };

                        commonDb.WrittenPrivileges.Add(newWrittenPrivilege);
                    }
                }

                // When the credential is not found nothing was changed, and any existing rows for
                // that id stay in place.
                commonDb.SaveChanges();
            }
        }

        /// <summary>
        /// Clears any WrittenPrivilege on the given credential id
        /// </summary>
        public void ClearWrittenPrivilegesForCredential(int credentialId)
        {
            using (var commonDb = new CommonModelContext())
            {
                CredentialManager credentialManager = new CredentialManager();
                Credential credential = credentialManager.GetCredential(credentialId);
                if (credential != null)
                {
                    var writtenPrivs = commonDb.WrittenPrivileges.Where(wp => wp.CredentialId == credentialId).ToList();
                    commonDb.WrittenPrivileges.RemoveRange(writtenPrivs);
                }

                commonDb.SaveChanges();
            }
        }

        /// <summary>
        /// Gets all valid doorids that are related to the given credential id.
        /// </summary>
        public IEnumerable<int> GetAllValidWrittenPrivilegeDoorIds(int credentialId)
        {
            using (var commonDb = new CommonModelContext())
            {
                IDoorRepository doorRepository = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
                DateTime dt = DateTime.UtcNow;
                // Only rows whose valid-until time is after the current UTC time count; the query
                // is deferred, and each of the two ToList calls below runs its own database query.
                var validPrivileges = commonDb.WrittenPrivileges.Where(wp => wp.CredentialId == credentialId && wp.ValidUntilDateTime > dt);

                // Doors in door groups
                var privDoorGroupIds = validPrivileges.Where(p => p.ItemType == Core.Enums.PrivilegeItemType.DoorGroup).Select(p => p.ItemId).ToList();

                var privDoorIds = validPrivileges.Where(p => p.ItemType == Core.Enums.PrivilegeItemType.Door).Select(p => p.ItemId).ToList();

                // Group ids are turned into their member door ids, which are then merged with the
                // directly granted doors.
                IEnumerable<int> doorIdsFromDoorGroups = doorRepository.GetDoorIdsThatBelongToDoorGroups(privDoorGroupIds);

                privDoorIds.AddRange(doorIdsFromDoorGroups);
                // Removes doors granted both directly and through a group.
                return privDoorIds.Distinct();
            }
        }

        public List<Credential> GetValidBlacklistedCredentialsByDoorId(int doorId)
        {
            var credentials = new List<Credential>();
            using (var commonDb = new CommonModelContext())
            {
                // Loads the door's groups in the same query; for an unknown door id the method
                // returns an empty list.
                var door = commonDb.Doors.Include(d => d.AssignedDoorGroups).FirstOrDefault(d => d.DoorId == doorId);
                if (door != null)
                {
                    var dgIds = door.AssignedDoorGroups.Select(dg => dg.DoorGroupId);
                    DateTime now = DateTime.UtcNow;
                    // A credential qualifies if it is not deleted, is blacklisted, and either its
                    // revalidation or its expiration date is not before now (CompareTo != -1 means
                    // equal or later).
                    var validBlacklistedCredentialIds = commonDb.Credentials.Where(c => !c.DeleteFlag && c.Blacklist
                                                            && (c.RevalidationDate.CompareTo(now) != -1 || c.ExpirationDate.CompareTo(now) != -1))
                        .Select(c => c.CredentialId);

                    // The id query above is not run on its own; it is composed into this query, so
                    // the filtering happens in the database.
                    var blacklistedCredIdsFromDoorGroups = commonDb.WrittenPrivileges
                        .Where(wp => validBlacklistedCredentialIds.Contains(wp.CredentialId) && wp.ItemType == PrivilegeItemType.DoorGroup && dgIds.Contains(wp.ItemId))
                        .Select(wp => wp.CredentialId).ToList();

                    var blacklistedCredIdsFromDoors = commonDb.WrittenPrivileges.Where(wp => validBlacklistedCredentialIds.Contains(wp.CredentialId) && wp.ItemType == PrivilegeItemType.Door && wp.ItemId == doorId).Select(wp => wp.CredentialId).ToList();

                    CredentialManager cm = new CredentialManager();
                    // Adds the blacklisted ids that CredentialManager reports for this door, on
                    // top of those found through written rows.
                    var blacklistedIdsForThisDoor = cm.GetAllActiveBlacklistedCredentialIdsForDoor(doorId);
                    List<int> credIds = new List<int>();
                    credIds.AddRange(blacklistedCredIdsFromDoorGroups);
                    credIds.AddRange(blacklistedCredIdsFromDoors);
                    credIds.AddRange(blacklistedIdsForThisDoor);

                    // Ids found through several paths are deduplicated before the full credentials
                    // are loaded in one query.
                    credIds = credIds.Distinct().ToList();

                    credentials = commonDb.Credentials.Where(c => credIds.Contains(c.CredentialId)).ToList();
                }
            }

            return credentials;
        }
    }


    /// <summary>
    /// Treats two privilege items as equal when both ItemId and ItemType match; the hash XORs the
    /// same two fields, so equal items always hash alike.
    /// </summary>
    internal class DistinctPrivComparer : IEqualityComparer<IPrivilegeItem>
    {
        public bool Equals(IPrivilegeItem x, IPrivilegeItem y)
        {
            return x.ItemId == y.ItemId && x.ItemType == y.ItemType;
        }

        public int GetHashCode(IPrivilegeItem obj)
        {
            return obj.ItemId.GetHashCode() ^ obj.ItemType.GetHashCode();
        }
    }
}
