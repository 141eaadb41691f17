using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Data;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Repositories
{

    /// <summary>
    /// Exported as a single shared MEF part, so every importer gets one instance; the static lock
    /// below still guards reservations across any other instances too.
    /// </summary>
    [Export(typeof(IMobileCredentialReservationRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MobileCredentialReservationRepository : DataRepositoryEventBase<MobileCredentialReservation, CommonModelContext>,
        IMobileCredentialReservationRepository
    {
        /// <summary>
        /// Serialises pool sync, reserve, unreserve, duplicate cleanup and crypto lookups within
        /// this process, so two callers cannot claim the same free record between its read and its
        /// save.
        /// </summary>
        private static readonly object reservationLock = new object(); // Thread lock

        protected override MobileCredentialReservation AddEntity(CommonModelContext entityContext, MobileCredentialReservation entity)
        {
            return entityContext.MobileCredentialReservations.Add(entity);
        }

        protected override MobileCredentialReservation UpdateEntity(CommonModelContext entityContext, MobileCredentialReservation entity)
        {
            var entityQuery = from e in entityContext.MobileCredentialReservations where e.MobileCredentialReservationId == entity.MobileCredentialReservationId select e;

            return entityQuery.FirstOrDefault();
        }

        protected override IEnumerable<MobileCredentialReservation> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.MobileCredentialReservations select e;
        }

        protected override async Task<IEnumerable<MobileCredentialReservation>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Execute the query asynchronously and await the result
            return await (from e in entityContext.MobileCredentialReservations select e).ToListAsync();
        }

        protected override MobileCredentialReservation GetEntity(CommonModelContext entityContext, int id)
        {
            return (from e in entityContext.MobileCredentialReservations where e.MobileCredentialReservationId == id select e).FirstOrDefault();
        }

        // GetMobileCredentialReservationByCredentialId
        // Get a MobileCredentialReservation by its associated CredentialId
        // expects: the CommonModelContext, and the CredentialId to search for
        private MobileCredentialReservation GetMobileCredentialReservationByCredentialId(CommonModelContext entityContext, int credId)
        {
            var entityQuery = (from e in entityContext.MobileCredentialReservations where e.CredentialId == credId select e);
            return entityQuery.FirstOrDefault();
        }
        // GetMobileCredentialReservationByCredentialId
        // Get a MobileCredentialReservation by its associated CredentialId
        // expects: the CredentialId to search for
        // returns:  a MobileCredentialReservation if it exists, or null
        public MobileCredentialReservation GetMobileCredentialReservationByCredentialId(int credId)
        {
            using (var ec = new CommonModelContext())
            {
                return GetMobileCredentialReservationByCredentialId(ec, credId);
            }
        }

        private IQueryable<MobileCredentialReservation> GetAvailableReservations(CommonModelContext entityContext)
        {
            return from e in entityContext.MobileCredentialReservations where !e.CredentialId.HasValue select e;
        }

        // GetMobileCredentialReservationByCryptoId
        // Get a MobileCredentialReservation by its associated Crypto byte[]
        // expects: the CommonModelContext, and the Crypto ByteArray credential to search for
        private MobileCredentialReservation GetMobileCredentialReservationByCryptoId(CommonModelContext entityContext, byte[] cryptoCredentialId)
        {
            // Only an 8-byte id maps onto a 64-bit value; any other length, or null, returns null
            // instead of throwing.
            if (cryptoCredentialId != null && cryptoCredentialId.Length == 8)
            {
                // Converts a byte[] to a 64-bit long
                long num = BytesToLong(cryptoCredentialId);
                // Search for records where the CryptoCredentialId matches the given number
                return GetMobileCredentialReservationByCryptoIdNum(entityContext, num);
            }

            return null;
        }
        // GetMobileCredentialReservationByCryptoIdNum
        // Get a MobileCredentialReservation by its associated Crypto long number
        // expects: the CommonModelContext, and the Crypto long number credential to search for
        private MobileCredentialReservation GetMobileCredentialReservationByCryptoIdNum(CommonModelContext entityContext, long cryptoCredentialIdNum)
        {
            var entityQuery = (from x in entityContext.MobileCredentialReservations
                               where x.CryptoCredentialId == cryptoCredentialIdNum
                               select x);

            return entityQuery.FirstOrDefault();
        }

        /// <summary>
        /// Reverses the bytes before converting, so the first array byte is the most significant.
        /// On a little-endian machine the bytes 00 00 00 00 00 00 01 02 give 258.
        /// </summary>
        private long BytesToLong(byte[] bytes)
        {
            return BitConverter.ToInt64(((IEnumerable<byte>)bytes).Reverse().ToArray<byte>(), 0);
        }
        /// <summary>
        /// The inverse of BytesToLong: 258 gives 00 00 00 00 00 00 01 02, so a round trip returns
        /// the same array.
        /// </summary>
        private byte[] LongToBytes(long num)
        {
            return ((IEnumerable<byte>)BitConverter.GetBytes(num)).Reverse<byte>().ToArray();
        }

        // GetCredentialIdByCryptoCredentialId
        // Get the CredentialId reserved for a Crypto credential Id, or 0
        public int GetCredentialIdByCryptoCredentialId(byte[] cryptoCredentialIdBytes)
        {
            // Unlike the private crypto lookup, a wrong length here throws instead of returning a
            // default.
            if (cryptoCredentialIdBytes == null || cryptoCredentialIdBytes.Length != 8)
            {
                throw new ArgumentException("cryptoCredentialIdBytes must be exactly 8 bytes long.");
            }

            long cryptoCredentialId = BytesToLong(cryptoCredentialIdBytes);

            lock (reservationLock)
            {
                using (var ec = new CommonModelContext())
                {
                    var record = GetEntities(ec).FirstOrDefault(x => x.CryptoCredentialId == cryptoCredentialId);
                    // Returns 0 both when no record has this crypto id and when the record exists
                    // but is unreserved, so a caller cannot tell those cases apart.
                    return record ==  null ? 0 : record.CredentialId.GetValueOrDefault();
                }
            }
        }

        // SetCredentialIds
        // Expect: a List<byte[]> of crypto credential Ids saved in the GetCredIDs function from the cloud
        public void SetCredentialIds(List<byte[]> ids)
        {
            lock (reservationLock)
            {
                // Convert the incoming ids from byte[8] to a long
                IEnumerable<long> validIdsAsLongs = from x in ids where x != null && x.Length == 8 select BytesToLong(x);

                using (var ec = new CommonModelContext())
                {
                    // Get the current list of crypto ids in the database
                    IEnumerable<long> existingCryptoIds = from x in GetEntities(ec) select x.CryptoCredentialId;

                    // REMOVE excess records
                    var searchResult = existingCryptoIds.Except(validIdsAsLongs);
                    var dataEventManager = GetDataEventManager();
                    foreach (var number in searchResult)
                    {
                        var record = GetMobileCredentialReservationByCryptoIdNum(ec, number);
                        if (record != null)
                        {
                            ec.MobileCredentialReservations.Remove(record);
                            // Silently send the event
                            dataEventManager?.EntityDeletedAsync(record, HelperFunctions.GetSourceNetworkAddressInformation());
                        }
                    }

                    // ADD new records
                    // Get IDs that are in validIdsAsLongs but not in existingCryptoIds
                    List<long> newIds = validIdsAsLongs.Except(existingCryptoIds).ToList();
                    foreach (long id in newIds)
                    {
                        // Add a new record for better exception handling than AddRange
                        ec.MobileCredentialReservations.Add(new MobileCredentialReservation { CryptoCredentialId = id });
                    }
                    // Save the changes
                    ec.SaveChanges();

                    // Silently send the event
                    if (dataEventManager != null)
                    {
                        foreach (var id in newIds)
                        {
                            // Re-queried after saving so the event carries the record with its
                            // database-generated key.
                            var item = GetMobileCredentialReservationByCryptoIdNum(ec, id);
                            if (item != null)
                            {
                                dataEventManager.EntityAddedAsync(item, HelperFunctions.GetSourceNetworkAddressInformation());
                            }
                        }
                    }
                }
            }
        }



        public MobileCredentialReservation ReserveCredential(int credId)
        {
            using (var ec = new CommonModelContext())
            {
                lock (reservationLock)
                {
                    // Return a Reservation if it already exists
                    var existingReservation = GetMobileCredentialReservationByCredentialId(ec, credId);
                    if (existingReservation != null)
                    {
                        return existingReservation;
                    }

                    // Else, find an available MobileCredentialReservation
                    var entity = GetAvailableReservations(ec).FirstOrDefault();
                    if (entity != null)
                    {
                        // Get the old values that will be for storage in the event
                        var oldValues = new MobileCredentialReservation
                        {
                            EntityId = entity.EntityId,
                            CryptoCredentialId = entity.CryptoCredentialId,
                            CredentialId = entity.CredentialId // should be null, but for consistency store it
                        };

                        // Assign the CredentialId if found, and save the changes
                        entity.CredentialId = credId;
                        ec.SaveChanges();

                        // Update the Event Manager
                        var dataEventManager = GetDataEventManager();
                        dataEventManager?.EntityUpdatedAsync(oldValues, entity, HelperFunctions.GetSourceNetworkAddressInformation());

                        return entity;
                    }
                    // A null result means the pool has no unassigned records left; callers must
                    // treat that as "no id available".
                    return null; // all reservations are already saved
                }
            }
        }
        public void UnreserveCredential(int credId)
        {
            using (var ec = new CommonModelContext())
            {
                lock (reservationLock)
                {
                    // Return if it doesnt already exists
                    var entity = GetMobileCredentialReservationByCredentialId(ec, credId);
                    if (entity != null)
                    {
                        // Get the old values that will be for storage in the event
                        var oldValues = new MobileCredentialReservation
                        {
                            EntityId = entity.EntityId,
                            CryptoCredentialId = entity.CryptoCredentialId,
                            CredentialId = entity.CredentialId
                        };

                        // Clear the CredentialId, and save the changes
                        entity.CredentialId = null;
                        // The update event is raised only after the save, so it reflects the
                        // committed state.
                        ec.SaveChanges();

                        // Update the Event Manager
                        var dataEventManager = GetDataEventManager();
                        dataEventManager?.EntityUpdatedAsync(oldValues, entity, HelperFunctions.GetSourceNetworkAddressInformation());
                    }
                    // else item not found
                }
            }
        }


        // Removes all Duplicate Credential Reservations from the database
        public void RemoveDuplicateCredentialReservations()
        {
            using (var ec = new CommonModelContext())
            {
                lock (reservationLock)
                {
                    // Get entities in a fixed List<> to avoid the IEnumberable from being changed during enumeration
                    List<MobileCredentialReservation> items = GetEntities(ec).ToList();

                    HashSet<int> seenNumbers = new HashSet<int>();
                    foreach (var item in items)
                    {
                        // A null CredentialId is treated the same as 0, and neither one is ever
                        // cleared as a duplicate.
                        int credential = item.CredentialId ?? 0;
                        if (credential != 0) // Add on null OR 0 (shouldn't exist as 0, but there was a bug that did this)
                        {     // Dont count duplicate 0 values
                            if (seenNumbers.Contains(credential))
                            {
                                // The first record in query order keeps the credential, and each
                                // later one goes back to the pool. Because no order is given, the
                                // survivor is not deterministic. No events are raised for these
                                // changes.
                                item.CredentialId = null;
                            }
                        }
                        seenNumbers.Add(credential);
                    }
                    ec.SaveChanges();
                }
            }
        }
    }
}
