/*
 * Lists doors as flattened SimpleDoor records for a per-call service. Organization names are read
 * once into a lookup, and doors are loaded with their location and extended properties. Each door
 * is then converted using that lookup. Errors reach clients as FaultExceptions carrying only the
 * message.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Exceptions;
using Sytaro.Repositories.Interfaces;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;
using Sytaro.ActiveDirectory;
using Sytaro.Security;
using Microsoft.AspNet.Identity.EntityFramework;
using System.Security.Permissions;
using System.Data.Entity;
using Sytaro.Data.Contexts;

namespace Sytaro.Business.Managers
{
    [Export(typeof(ISimpleDoorService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = false)]
    public class SimpleDoorManager : ManagerBase, ISimpleDoorService
    {
        /// <summary>
        /// Set by MEF import when the parameterless constructor is used, or passed in directly
        /// through the other constructor.
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _repositoryFactory;

        public SimpleDoorManager() { }

        public SimpleDoorManager(IRemovableDataRepositoryFactory repositoryFactory)
        {
            _repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Returns a simple "Pong" response
        /// </summary>
        public string Ping()
        {
            return "Pong";
        }

        /// <summary>
        /// Returns an Enumeration of all the SimpleDoor's
        /// </summary>
        public async Task<IEnumerable<SimpleDoor>> GetAllSimpleDoorsAsync(bool includeRemoved = false)
        {
            try
            {
                IDoorRepository repository = _repositoryFactory.GetRepository<IDoorRepository>();
                IOrganizationRepository orgRepository = _repositoryFactory.GetRepository<IOrganizationRepository>();

                IEnumerable<Organization> orgList = orgRepository.Get();
                // A duplicate OrganizationGuid makes ToDictionary throw, which the general catch
                // turns into a FaultException.
                Dictionary<Guid, string> orgNameCache = orgList.ToDictionary(org => org.OrganizationGuid, org => org.Name);

                // Lazy loading is off, so the location and extended properties the conversion reads
                // are loaded with the doors.
                using (CommonModelContext entityContext = new CommonModelContext())
                {
                    // When includeRemoved is true every door is returned, otherwise only doors
                    // whose DeleteFlag is false. ToListAsync materializes the rows before the
                    // context is disposed.
                    IEnumerable<Door> d = await repository.GetIQueryable(entityContext).Include(x => x.Location).Include(x => x.DoorExtendedProperties).Where(x => includeRemoved || x.DeleteFlag == false).ToListAsync();
                    // Select is deferred, so conversion runs when the caller enumerates, after the
                    // context is gone; it reads only the already loaded entities and the cached
                    // names.
                    return d.Select(x => ConvertToSimpleDoor(x, orgNameCache));
                }
            }
            catch (FaultException ex)
            {
                // Rethrown as is, so existing faults are not wrapped again by the catch below.
                throw ex;
            }
            catch(Exception ex)
            {
                // Only the message crosses the service boundary; the stack and inner exceptions
                // are dropped.
                throw new FaultException(ex.Message);
            }
        }

        private SimpleDoor ConvertToSimpleDoor(Door door, Dictionary<Guid, string> orgNameCache)
        {
            // OrganizationName is null when the door's organization is not in the lookup.
            // BatteryPowerRemaining 85 becomes "85%", and is empty when there are no extended
            // properties or the lock type is SwitchTechCore. BluetoothAddresses takes the first
            // address, or null.
            SimpleDoor simpleDoor = new SimpleDoor
            {
                DoorId = door.DoorId,
                Name = door.Name,
                LocationName = door.Location.LocationName ?? "",
                OrganizationName = orgNameCache.Where(x => x.Key == door.OrganizationGuid).Select(x => x.Value).FirstOrDefault(),
                ExternalId = door.ExternalId,
                LastUpdateDateTime = door.LastUpdateDateTime,
                CreatedDateTime = door.CreatedDateTime,
                BatteryPowerRemaining = door.DoorExtendedProperties != null && door.LockType != Core.Enums.LockType.SwitchTechCore ? String.Format("{0}%", door.DoorExtendedProperties.BatteryPowerRemaining) : string.Empty,
                DoorType = door.DoorType,
                BluetoothAddresses = door.DoorExtendedProperties?.BluetoothAddresses?.FirstOrDefault(),
            };
            return simpleDoor;
        }
    }
}
