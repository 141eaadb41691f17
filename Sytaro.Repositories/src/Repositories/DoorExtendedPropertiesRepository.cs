/*
 * Reads and writes the extended property record attached to a door, keyed by the door's id rather
 * than a record id, and finds the record for a Bluetooth (BLE) address. Each public lookup comes
 * in two overloads: one takes a caller's CommonModelContext, and the other opens its own context,
 * delegates to the first and disposes the context. The generic add path is blocked, so records are
 * added through AddToDoor, which saves, reloads the row by DoorId and raises an entity-added
 * event. The BLE lookup first checks the address format, then resolves several matches by skipping
 * doors flagged as deleted and logging the extras.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Sytaro.Repositories.Repositories
{
    /// <summary>
    /// Registered for MEF as the IDoorExtendedPropertiesRepository export with a shared creation
    /// policy, so one instance per container serves every importer.
    /// </summary>
    [Export(typeof(IDoorExtendedPropertiesRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoorExtendedPropertiesRepository : DataRepositoryEventBase<DoorExtendedProperties, CommonModelContext>, IDoorExtendedPropertiesRepository, ILoggable
    {
        protected override DoorExtendedProperties AddEntity(CommonModelContext entityContext, DoorExtendedProperties entity)
        {
            // Adding through the generic base path always throws, which leaves AddToDoor as the
            // only insert route in this class.
            throw new Exception("DoorExtendedProperties should not be used. Use AddToDoor method instead");
        }

        protected override IEnumerable<DoorExtendedProperties> GetEntities(CommonModelContext entityContext)
        {
            // Returns the query unexecuted; it runs when enumerated, so the passed context must
            // still be open then.
            return entityContext.DoorExtendedProperties.Select(e => e);
        }

        protected override async Task<IEnumerable<DoorExtendedProperties>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.DoorExtendedProperties.Select(e => e).ToListAsync();
        }

        /// <summary>
        /// Finds the stored row by DoorId, not by a record id, and returns it as tracked by the
        /// context, or null when the door has none; the passed entity's other values are not copied
        /// here.
        /// </summary>
        protected override DoorExtendedProperties UpdateEntity(CommonModelContext entityContext, DoorExtendedProperties entity)
        {
            var query = entityContext.DoorExtendedProperties.Where(e => e.DoorId == entity.DoorId);
            return query.FirstOrDefault();
        }

        protected override DoorExtendedProperties GetEntity(CommonModelContext entityContext, int id)
        {
            // The id given to the base lookup is treated as a door id.
            return GetDoorExtendedPropertiesForDoor(entityContext, id);
        }

        public DoorExtendedProperties GetDoorExtendedPropertiesForDoor(CommonModelContext entityContext, int doorId)
        {
            return entityContext.DoorExtendedProperties.Where(x => x.DoorId == doorId).FirstOrDefault();
        }

        public DoorExtendedProperties GetDoorExtendedPropertiesForDoor(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorExtendedPropertiesForDoor(entityContext, doorId);
            }
        }

        /// <summary>
        /// True only when exactly 12 hex digits remain after spaces and colons are removed:
        /// "AA:BB:CC:DD:EE:FF" becomes "AABBCCDDEEFF" and passes, while a hyphen-separated form
        /// keeps its hyphens and fails.
        /// </summary>
        private bool IsValidMacAddress(string address)
        {
            if (address == null)
                return false;

            address = address.Replace(" ", "");
            address = address.Replace(":", "");
            Regex macAddressRegEx = new Regex(@"^[a-fA-F0-9]{12}$");

            return macAddressRegEx.IsMatch(address);
        }

        /// <summary>
        /// Retrieves the door extended properties for a door based on the Bluetooth Address
        /// <para>This relies on the fact the BluetoothAddress for a door is unique just as the Serial Number is unique.</para>
        /// </summary>
        public DoorExtendedProperties GetDoorExtendedPropertiesForBLEAddress(CommonModelContext entityContext, string bleAddress)
        {
            DoorExtendedProperties doorExtendedProperties = null;

            // The query compares the passed and stored addresses with spaces and colons stripped,
            // and matches by substring. An invalid or null address never reaches the database and
            // takes the not-found branch.
            string strippedAddress = bleAddress == null ? null : bleAddress.Replace(" ", "").Replace(":", "");
            // ToList runs the query once, so the count checks below work on the loaded list.
            List<DoorExtendedProperties> query = IsValidMacAddress(bleAddress) ? entityContext.DoorExtendedProperties.Where(x => x.BluetoothAddress.Replace(" ", "").Replace(":", "").Contains(strippedAddress)).ToList() : new List<DoorExtendedProperties>();

            if (query == null || query.Count() == 0)
            {
                this.Log(new LogEntry(LoggingEventType.Error, string.Format("A door with the following BLE Address could not be found: {0}", bleAddress)));
            }
            else if (query.Count() == 1)
            {
                doorExtendedProperties = query.FirstOrDefault();
            }
            else if (query.Count() > 1)
            {
                // With several matches, the first door not flagged as deleted wins; for example,
                // matches for a deleted door followed by a live door return the live door's record
                // and log a warning for the deleted one.
                foreach (var de in query)
                {
                    var d = entityContext.Doors.Where(x => x.DoorId == de.DoorId).FirstOrDefault();

                    if (d.DeleteFlag == false)
                    {
                        if (doorExtendedProperties == null)
                        {
                            doorExtendedProperties = de;
                        }
                        else
                        {
                            // Each further live door with the same address is logged at Fatal
                            // level and ignored, so the earliest one in query order is kept.
                            this.Log(new LogEntry(LoggingEventType.Fatal, string.Format("Multiple doors found with the same BLE Address. BLE Address - {0} Skipping door: {1}", bleAddress, d.Name)));
                        }
                    }
                    else
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Deleted door with BLE Address found for BLE Address - {0} Skipping deleted door: {1}", bleAddress, d.Name)));
                    }
                }
            }

            // Null when nothing matched, when the address was invalid, or when every match
            // belonged to a deleted door.
            return doorExtendedProperties;
        }

        public DoorExtendedProperties GetDoorExtendedPropertiesForBLEAddress(string bleAddress)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorExtendedPropertiesForBLEAddress(entityContext, bleAddress);
            }
        }

        public DoorExtendedProperties AddToDoor(CommonModelContext entityContext, DoorExtendedProperties newDoorExtendedProperties)
        {
            entityContext.DoorExtendedProperties.Add(newDoorExtendedProperties);
            // Saving before the reload lets the lookup below find the new row in the database.
            entityContext.SaveChanges();

            // Returns the first row stored for the same DoorId as the added record.
            var result = entityContext.DoorExtendedProperties.Where(e => e.DoorId == newDoorExtendedProperties.DoorId).FirstOrDefault();

            var eventManager = this.GetDataEventManager();

            if (eventManager != null)
            {
                // The event is raised only when an event manager is available, and it carries the
                // caller's network address information; its task is not awaited, so the method
                // returns without waiting for it.
                eventManager.EntityAddedAsync(result, HelperFunctions.GetSourceNetworkAddressInformation());
            }

            return result;
        }

        public DoorExtendedProperties AddToDoor(DoorExtendedProperties newDoorExtendedProperties)
        {
            // The context is disposed on return, so the returned record is no longer tracked by
            // it.
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return AddToDoor(entityContext, newDoorExtendedProperties);
            }
        }
    }
}
