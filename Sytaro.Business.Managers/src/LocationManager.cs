using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Helpers;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// The locations (sites) doors are at.
    /// </summary>
    [Export(typeof(ILocationService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class LocationManager : ManagerBase, ILocationService
    {
        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;

        public LocationManager()
        {
        }

        public LocationManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<Location> GetLocations()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ILocationRepository>();
                return repository.Get().OrderBy(x => x.LocationName).ToList();
            });
        }

        /// <summary>
        /// The location; null when there is none with that id.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public Location GetLocation(int locationId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ILocationRepository>();
                return repository.Get(locationId);
            });
        }

        /// <summary>
        /// Adds the location when its id is 0, else saves it. A missing external id is made up; one
        /// that another location has already gets a random suffix.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public Location UpdateLocation(Location location)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ILocationRepository>();

                if (String.IsNullOrWhiteSpace(location.ExternalId))
                {
                    location.ExternalId = Guid.NewGuid().ToString();
                }

                var existing = repository.GetByExternalId(location.ExternalId);
                if (existing != null && existing.LocationId != location.LocationId)
                {
                    location.ExternalId = location.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                }

                if (location.LocationId == 0)
                {
                    ClaimPermission.CheckAccess("doors", "create", location.OrganizationGuid);
                    return repository.Add(location);
                }

                ClaimPermission.CheckAccess("doors", "update", location.OrganizationGuid);
                return repository.Update(location);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "delete")]
        public void RemoveLocation(int locationId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ILocationRepository>();
                var location = repository.Get(locationId);
                if (location == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("doors", "delete", location.OrganizationGuid);
                repository.Remove(locationId);
            });
        }

        /// <summary>
        /// Moves every door of the old location to the new one (before the old one is removed).
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public void MigrateLocation(int oldLocationId, int newLocationId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<ILocationRepository>();
                if (repository.Get(newLocationId) == null)
                {
                    throw new InvalidOperationException($"A location with an ID of {newLocationId} was not found");
                }

                var doorRepository = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
                foreach (var door in doorRepository.GetDoorsByLocation(oldLocationId).ToList())
                {
                    ClaimPermission.CheckAccess("doors", "update", door.OrganizationGuid);
                    door.LocationId = newLocationId;
                    // The repository loads the old Location with the door; drop it so the id wins.
                    door.Location = null;
                    doorRepository.Update(door);
                    this.Log($"Door {door.Name} moved from location {oldLocationId} to {newLocationId}");
                }
            });
        }
    }
}
