using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.ServiceModel;
using System.Data.Entity;
using LinqKit;
using LinqKit.Core;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers.Util;
using Sytaro.Core.Context;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Exceptions;
using Sytaro.Core.Helpers;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Models.Adv;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

using System.ComponentModel.Composition;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
	/// <summary>
	/// Exported to MEF under its own concrete type, so other parts import DoorManager itself rather
	/// than an interface; the [Import] fields below are filled by composition, not by a
	/// constructor.
	/// </summary>
	[Export(typeof (DoorManager))]
	public class DoorManager : ManagerBase, ILoggable
	{
		/// <summary>
		/// Supplies the door, door group, organization, location, calendar, time schedule and door
		/// update info cache repositories used in this class.
		/// </summary>
		[Import] private IRemovableDataRepositoryFactory _removableRepositoryFactory;

		/// <summary>
		/// Resolved from the provider on every read, so each use gets whatever manager the provider
		/// returns at that moment; nothing is held in this class.
		/// </summary>
		private IControllerCommandManager _controllerCommandManager
		{
			get { return _controllerCommandManagerProvider.GetManager(); }
		}

		/// <summary>
		/// Supplies the extended properties and controller repositories; everything else comes from
		/// _removableRepositoryFactory.
		/// </summary>
		[Import] private IDataRepositoryFactory _dataRepositoryFactory;

		[Import] private IControllerCommandManagerProvider _controllerCommandManagerProvider;

		[Import] private IControllerCommandQueueManager _controllerCommandQueueManager;

		[Import] private IDoorTemplateManager _doorTemplateManager;

		[Import] private DoorKeyManager _doorKeyManager;

		[Import] private IOrganizationService _organizationManager;

		[Import] private ExternalInfoManager _externalInfoManager;

		[Import] private DoorUpdateInfoCacheManager _doorUpdateInfoCacheManager;

		/// <summary>
		/// Last result of GetConnectableOnlineDoorIds and the local time (DateTime.Now) it was
		/// built; a null list or a stamp older than _connectableOnlineDoorIdsCacheTime forces a
		/// rebuild.
		/// </summary>
		private IEnumerable<int> _cachedConnectableOnlineDoorIds;
		private DateTime _lastConnectableOnlineDoorIdsCache = DateTime.MinValue;
		private readonly TimeSpan _connectableOnlineDoorIdsCacheTime = TimeSpan.FromSeconds(10);

		/// <summary>
		/// Clearing either field is enough to force a rebuild, because the cache check needs a
		/// non-null list and a fresh stamp together; called after door saves and removals so a new
		/// or removed door shows up on the next call.
		/// </summary>
		private void InvalidateConnectableOnlineDoorIdsCache()
		{
			_cachedConnectableOnlineDoorIds = null;
			_lastConnectableOnlineDoorIdsCache = DateTime.MinValue; // Ensure the cache is fully invalidated
		}

		public string Ping()
		{
			return "Pong";
		}

		/// <summary>
		/// Id 0 returns null without touching the repository; any other missing id throws a bare
		/// NotFoundException with no fault wrapping, which is why UpdateLockStatus can only see
		/// null here for id 0.
		/// </summary>
		public Door GetDoor(int doorId)
		{
			var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

			if (doorId == 0)
			{
				return null;
			}

			var result = repo.Get(doorId);
			if (result == null)
			{
				var ex = new NotFoundException(string.Format("Door with ID of {0} was not found", doorId));
				throw ex;
			}

			return result;
		}

		public Door GetDoorWithDoorGroups(int doorId)
		{
			// The NotFoundException is wrapped in a FaultException<NotFoundException> so a service
			// client receives a typed fault carrying the message instead of a generic one.
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				var result = repo.GetDoorWithDoorGroups(doorId);
				if (result == null)
				{
					var ex = new NotFoundException(string.Format("Door with ID of {0} was not found", doorId));
					throw new FaultException<NotFoundException>(ex, ex.Message);
				}
				return result;
			});
		}

		public IEnumerable<Door> GetAllDoors()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				return repo.Get();
			});
		}

		public IEnumerable<Door> GetAllDoorsWithExtended()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				return repo.GetAllDoorsWithExtended();
			});
		}

		public IEnumerable<Door> GetAllDoorsWithKeys()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				// Create context for local caching (used for performant computed properties)
				using (var cmc = new CommonModelContext())
				{
					// Extended properties are computed while cmc is still open so every door in
					// the loop shares its cached lookups; SwitchTechCore doors also trigger one
					// external metadata fetch each.
					var doors = repo.GetAllDoorsWithKeys(cmc);
    				foreach (var door in doors)
					{
						UpdateExtendedPropertiesForDoor(door, cmc);
					}
					return doors;	
				}
			});
		}

		/// <summary>
		/// Identity transform, so the caller gets the Door entities themselves with the same
		/// filtering, ordering and paging as GetAllDoorsSearchTransform.
		/// </summary>
		public IList<Door> GetAllDoorsSearch(IList<Guid> orgGuids, string anySearch, bool includeDeleted = false, int skip = 0, int take = -1)
		{
			return GetAllDoorsSearchTransform(x => x, orgGuids, anySearch, includeDeleted, skip, take);
		}

		/// <summary>
		/// Builds one filtered, ordered, paged door query and maps each row through transform
		/// before the context is disposed. includeDeleted false hides soft-deleted doors; a door is
		/// visible when it is shared with child organizations or owned by one of orgGuids; a null
		/// or empty anySearch matches every name.
		/// </summary>
		public IList<T> GetAllDoorsSearchTransform<T>(Func<Door, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				using (var cmc = new CommonModelContext())
				{
					// Example: orgGuids holding only org A, anySearch "Lab": a door of org B named
					// "Lab 1" is returned only if ShareWithChildrenOrgs is true, while a door of
					// org A named "Office" is dropped by the name test.
					var pre = repo.GetAsQueryable(cmc).Where(x =>
						(includeDeleted || x.DeleteFlag == false) &&
						(x.ShareWithChildrenOrgs == true || orgGuids.Contains(x.OrganizationGuid)) &&
						(string.IsNullOrEmpty(anySearch)
							? true
							: x.Name.Contains(anySearch)));
					// Sorting is on a string, so ids compare as text: doors named "Lobby" with ids
					// 10 and 2 give "Lobby 10" and "Lobby 2", and 10 sorts first. The id keeps
					// rows with equal names in a fixed order for paging.
					IQueryable<Door> post = pre.OrderBy(x => x.Name + " " + x.DoorId);
					// Values of zero or below are ignored, so the default take of -1 returns every
					// matching row and skip 0 starts at the first.
					if (skip > 0)
					{
						post = post.Skip(skip);
					}
					if (take > 0)
					{
						post = post.Take(take);
					}
					// transform is a Func, not an expression, so this binds to Enumerable.Select:
					// the query up to Take runs as a query, and transform runs in memory on the
					// loaded doors. ToList must stay inside the using so the rows load before cmc
					// is disposed.
					return post.Select(transform).ToList();
				}
			});
		}

		/// <summary>
		/// A missing door comes back as null, since UpdateExtendedPropertiesForDoor returns at once
		/// for null and no exception is raised here.
		/// </summary>
		public Door GetDoorWithKeys(int doorId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				var result = repo.GetDoorWithKeys(doorId);
				UpdateExtendedPropertiesForDoor(result, null);
				return result;
			});
		}

		/// <summary>
		/// Same as GetDoorWithKeys but keyed by ExternalId; no match returns null.
		/// </summary>
		public Door GetDoorByExternalId(string externalId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				var result = repo.GetDoorByExternalId(externalId);
				UpdateExtendedPropertiesForDoor(result, null);
				return result;
			});
		}

		/// <summary>
		/// Builds extended properties for a SwitchTechCore door from the external device metadata
		/// rather than the database. The whole metadata list is fetched on every call and the first
		/// entry with a matching DoorId is used; no match returns null.
		/// </summary>
		private DoorExtendedProperties GetSwitchTechExtendedProperties(int doorId)
		{
			var smartLocks = _externalInfoManager.GetExternalDeviceMetaData();
			var matchedLock = smartLocks.Where(x => x.DoorId == doorId).FirstOrDefault();
			// Battery is capped before the byte cast, so a reported 130 becomes 100, and 87 stays
			// 87. The one FirmwareVersion value fills both the exterior and lock firmware fields.
			if (matchedLock != null)
				return new DoorExtendedProperties
				{
					DoorId = doorId,
					HasUpdates = matchedLock.ConfigurationRequired,
					BatteryPowerRemaining = (byte) Math.Min(matchedLock.BatteryPercentRemaining, 100),
					ExteriorFirmwareVersion = matchedLock.FirmwareVersion,
					LockFirmwareVersion = matchedLock.FirmwareVersion
				};
			return null;
		}

		/// <summary>
		/// Only the property DoorExtendedProperties is updated, the rest of door properties like door.OrganizationName
		/// will not be updated.
		/// </summary>
		private void UpdateExtendedPropertiesForDoor(Door door, CommonModelContext context)
		{
			// Null doors are skipped so callers can pass a repository result straight in.
			if(door == null)
				return;
			// For SwitchTechCore doors any stored extended properties are replaced by the
			// externally sourced ones, which may be null and then fall to the placeholder branch
			// below.
			if (door.LockType == LockType.SwitchTechCore)
			{
				door.DoorExtendedProperties = GetSwitchTechExtendedProperties(door.DoorId);
			}

			// Extended properties are set for all doors so that OriginatingDoor can be set
			// for alarms. For cloud locks there might be no extended properties.
			if (door.DoorExtendedProperties != null)
			{
				// With a context the computed values reuse that context's cached lookups across a
				// batch of doors; without one UpdateComputed runs on its own.
				if (context != null)
				{
					door.DoorExtendedProperties.UpdateComputed(context);
				}
				else
				{
					door.DoorExtendedProperties.UpdateComputed();
				}
			}
			else
			{
				// The placeholder keeps DoorId at its default and marks HasUpdates true, so a door
				// without extended properties is always reported as needing updates.
				door.DoorExtendedProperties = new DoorExtendedProperties
				{
					HasUpdates = true
				};
			}
		}

		#region DoorGroup functions

		public IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				return repo.GetAssignedDoorGroups(doorId);
			});
		}

		/// <summary>
		/// The door is loaded together with its groups so the new group is appended to the
		/// collection that repo.Update then saves.
		/// </summary>
		public void AssignDoorGroup(int doorId, int doorGroupId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				var doorGroupRepo = _removableRepositoryFactory.GetRepository<IDoorGroupRepository>();
				var doorGroup = doorGroupRepo.Get(doorGroupId);
				var door = repo.GetDoorWithDoorGroups(doorId);

				door.AssignedDoorGroups.Add(doorGroup);

				repo.Update(door);
			});
		}

		#endregion

		#region SimpleDoor

		/// <summary>
		/// Returns summary rows for the doors the caller may read, with extended properties
		/// computed and organization names filled in.
		/// </summary>
		public IEnumerable<SimpleDoor> GetAllSimpleDoors()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				// Takes the first doors-read claim of the current principal; ClaimHelper turns it
				// into the organization GUIDs that limit the door query.
				var ownClaims = ClaimsPrincipal.Current.Claims;
				var claim = ownClaims.Where(x => x.Type == "http://sytaro.com/module/doors/read").FirstOrDefault();
				List<Guid> orgGuids = ClaimHelper.GetOrganizationGuids(claim);
				var orgNameCache = _organizationManager.GetOrgNameCache();


				// Create context for local caching (used for performant computed properties)
				using (var cmc = new CommonModelContext())
				{
					IEnumerable<Door> doors;
					doors = repo.GetWithLocation(cmc, orgGuids.ToArray());
					foreach (var door in doors)
					{
						UpdateExtendedPropertiesForDoor(door, cmc);
					}
					// An empty result returns an empty array straight away rather than an empty
					// projection.
					if (doors.Count() == 0)
					{
						return new SimpleDoor[] { };
					}

					// Select is deferred, so ConvertToSimpleDoor runs when the caller enumerates
					// the result, after cmc has been disposed; it only uses the loaded door, its
					// Location and orgNameCache.
					return doors.Select(d => ConvertToSimpleDoor(d, orgNameCache));
				}
			});
		}

		#endregion

		#region Doors

		/// <summary>
		/// Inserts a door when DoorId is 0 and updates it otherwise, first filling defaults for
		/// unset ids and dates and resolving the organization. The permission check runs after
		/// these defaults but before any write, so a denied caller leaves nothing saved.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = true)]
		public Door UpdateDoor(Door door)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// An empty organization GUID puts the door under the master organization; a
				// non-empty GUID must resolve, or the save stops with InvalidOperationException
				// before anything is written.
				if (door.OrganizationGuid == Guid.Empty)
				{
					var org = _organizationManager.GetMasterOrganization();
					door.OrganizationId = org.OrganizationId;
					door.OrganizationGuid = org.OrganizationGuid;
				}
				else
				{
					Organization org = _organizationManager.GetOrganizationByGuid(door.OrganizationGuid);

					if (org == null)
					{
						throw new InvalidOperationException("Door Contains Invalid Organization Guid");
					}

					door.OrganizationId = org.OrganizationId;
				}

				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				Door result = null;

				door.UnlockTimeScheduleId = (door.UnlockTimeScheduleId == null || door.UnlockTimeScheduleId == 0) ? 2 : door.UnlockTimeScheduleId; // Use Unlimited when 2 or no timeschedule is set
				door.CalendarId = door.CalendarId == 0 ? 1 : door.CalendarId; // Use "Always" when 1 or no calendar is set
				door.ToggleEnableTimeScheduleId = (door.ToggleEnableTimeScheduleId == null || door.ToggleEnableTimeScheduleId == 0) ? 1 : door.ToggleEnableTimeScheduleId; // Use Always when 1 or no timeschedule is set
				door.CardOnlyTimeScheduleId = (door.CardOnlyTimeScheduleId == null || door.CardOnlyTimeScheduleId == 0) ? 2 : door.CardOnlyTimeScheduleId; // Use Unlimited when 2 or no timeschedule is set

				// Sanest defaults possible so that nothing glitches out.
				door.LocationId = door.LocationId == 0 ? 1 : door.LocationId;
				// Unset dates arrive as DateTime.MinValue and are replaced with the current UTC
				// time.
				door.BatteryLastChanged = door.BatteryLastChanged == DateTime.MinValue ? DateTime.UtcNow : door.BatteryLastChanged;
				door.InstallationDate = door.InstallationDate == DateTime.MinValue ? DateTime.UtcNow : door.InstallationDate;
				door.MinimumValidationDate = door.MinimumValidationDate == DateTime.MinValue ? DateTime.UtcNow : door.MinimumValidationDate;

				if (string.IsNullOrWhiteSpace(door.ExternalId))
				{
					door.ExternalId = Guid.NewGuid().ToString();// This will default the external Id for manually created doors with no external Id. When a csv door with that ID is imported it will just overwrite.
				}

				// Example: door 9 saved with ExternalId "D-100" while door 7 already holds it
				// becomes "D-100_" plus six random hex digits; saving door 7 itself with "D-100"
				// keeps the value.
				var existingDoor = repo.GetDoorByExternalId(door.ExternalId);
				if (existingDoor != null && existingDoor.DoorId != door.DoorId) // Don't edit the external id to overlapping id
				{
					door.ExternalId = door.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
				}

				// Always insert new doors
				if (door.DoorId == 0)
				{
					var doorGroupRepo = _removableRepositoryFactory.GetRepository<IDoorGroupRepository>();
					var doorGroupManager = new DoorGroupManager();

					// Creation needs the create right on the door's resolved organization, checked
					// before Add so a refusal stores no row.
					ClaimPermission.CheckAccess("doors", "create", new[] { door.OrganizationGuid });

					result = repo.Add(door);

					// Every non-deleted door group flagged AutoEnroll receives the new door.
					var doorGroups = doorGroupRepo.Get().Where(x => x.AutoEnroll && !x.DeleteFlag);
					if (doorGroups != null && doorGroups.Any())
					{
						door.AssignedDoorGroups = new List<DoorGroup>();
						foreach (var doorGroup in doorGroups)
						{
							// Uses result.DoorId, the id the repository assigned on Add, since
							// group assignment needs the stored door.
							doorGroupManager.AssignDoorToDoorGroup(doorGroup.DoorGroupId, result.DoorId);
						}
					}
					// A new door starts with one key of each type, Bundle and BLE, through
					// DoorKeyManager.
					_doorKeyManager.AddDoorKey(result.DoorId, DoorKeyType.Bundle);
					_doorKeyManager.AddDoorKey(result.DoorId, DoorKeyType.BLE);
				}
				// Update doors
				else
				{

					// Moving a door between organizations needs the update right in both: the
					// stored organization when the door exists, and the organization it is being
					// saved with.
					var storedDoor = repo.Get(door.DoorId);
					if (storedDoor != null)
					{
						ClaimPermission.CheckAccess("doors", "update", new[] { storedDoor.OrganizationGuid });
					}
					ClaimPermission.CheckAccess("doors", "update", new[] { door.OrganizationGuid });
					result = repo.Update(door);
				}
				// Runs on both the insert and update paths so the connectable door list is rebuilt
				// on its next read.
				InvalidateConnectableOnlineDoorIdsCache();
				return result;
			});
		}

		#endregion

		#region DoorReset

		/// <summary>
		/// Same as ClientDoorReset, so this reset also raises the door change through TouchDoor.
		/// </summary>
		public Door ResetDoor(int doorId, bool resetForNewHardware)
		{
			return ClientDoorReset(doorId, resetForNewHardware);
		}

		/// <summary>
		/// Reset started by a client: passes triggerChangeEvent true, so the door is touched after
		/// its extended properties are saved.
		/// </summary>
		public Door ClientDoorReset(int doorId, bool resetForNewHardware)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				return doorReset(doorId, resetForNewHardware, true);
			});
		}

		/// <summary>
		/// Reset with triggerChangeEvent false and resetForNewHardware false, so the door is not
		/// touched and Bluetooth addresses and firmware are kept.
		/// </summary>
		public Door RemoteDoorReset(int doorId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				return doorReset(doorId, false, false);
			});
		}

		/// <summary>
		/// Order of steps: reset the update info cache, reset every key, rewind the stored lock
		/// bundle state, optionally forget hardware identity, save, then optionally touch the door.
		/// The door returned comes from GetDoorWithKeys, so its keys are the freshly reset ones.
		/// </summary>
		private Door doorReset(int doorId, bool resetForNewHardware, bool triggerChangeEvent)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				this.Log($"Door Reset initiated (doorId: {doorId})");
				_doorUpdateInfoCacheManager.ResetDoorUpdateInfoCache(doorId); // This will now danamically create the cache so there is only ever one 

				// Please note: Roll bundle keys will call the DoorUpdateCache reset as that contains the bundle ID for the latest cache
				_doorKeyManager.ResetAllKeys(doorId);
				this.Log($"All keys reset due to reset (doorId: {doorId})");


				// For a SwitchTechCore door this gives the externally sourced values or null; in
				// both cases the row written below is keyed by doorId.
				DoorExtendedProperties doorExtendedProperties = GetDoorExtendedProperties(doorId);
				if (doorExtendedProperties == null)
				{
					doorExtendedProperties = new DoorExtendedProperties
					{
						DoorId = doorId
					};
				}

				// Reset Lock Bundle version
				doorExtendedProperties.LockBundleVersion = 0;
				doorExtendedProperties.LastLockBundleDateTime = new DateTime(1970, 01, 01);//EPOCH


				// Only reset bluetooth addresses and firmware version if we want to use it for a new hardware purchase.
				if (resetForNewHardware && doorExtendedProperties != null)
				{
					this.Log($"Door reset for new hardware (doorId: {doorId})");
					doorExtendedProperties.BluetoothAddresses = new List<string>();
					doorExtendedProperties.LockFirmwareVersion = "";
				}
				UpdateDoorExtendedProperties(doorExtendedProperties); // Routine takes care of adding if does not exist

				if (triggerChangeEvent)
				{
					// TouchDoor is the only step that separates client resets from remote ones.
					repo.TouchDoor(doorId);
				}
				else
				{
					// Door Reset will call the Promote Cache function, which will cause cache to be figured out and a new bundle generated. We need to avoid this circular call.
				}

				// Required else the response doesn't get sent back with the door.
				return GetDoorWithKeys(doorId);
			});
		}

		/// <summary>
		/// Adds a new Bundle key for the door through DoorKeyManager; RollBLEKey does the same for
		/// the BLE key type.
		/// </summary>
		public void RollBundleKey(int doorId)
		{
			ExecuteFaultHandledOperation(() => { _doorKeyManager.AddDoorKey(doorId, DoorKeyType.Bundle); });
		}

		public void RollBLEKey(int doorId)
		{
			ExecuteFaultHandledOperation(() => { _doorKeyManager.AddDoorKey(doorId, DoorKeyType.BLE); });
		}

		#endregion

		#region Door Deletion

		/// <summary>
		/// Full delete through the repository's Delete; the one-argument RemoveDoor below uses
		/// Remove instead, and only the public RemoveDoor(int, bool) chooses between them.
		/// </summary>
		private void DeleteDoor(int doorId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				doorRepository.Delete(doorId);
			});
		}

		private void RemoveDoor(int doorId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var doorRepository = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				doorRepository.Remove(doorId);
			});
		}

		/// <summary>
		/// fullDelete true calls DeleteDoor; false resolves to the private one-argument RemoveDoor.
		/// Either way the connectable door cache is cleared afterwards.
		/// </summary>
		public void RemoveDoor(int doorId, bool fullDelete)
		{
			ExecuteFaultHandledOperation(() =>
			{
				if (fullDelete)
				{
					DeleteDoor(doorId);
				}
				else
				{
					RemoveDoor(doorId);
				}
				InvalidateConnectableOnlineDoorIdsCache();
			});
		}

		/// <summary>
		/// Each id gets the non-full removal, and each inner call already clears the connectable
		/// cache; the last clear repeats that once all ids are done.
		/// </summary>
		public void RemoveDoors(IEnumerable<int> doorIds)
		{
			ExecuteFaultHandledOperation(() =>
			{
				foreach (var doorId in doorIds)
				{
					RemoveDoor(doorId, false);
				}
				InvalidateConnectableOnlineDoorIdsCache();
			});
		}

		#endregion

		#region Filter Functions

		/// <summary>
		/// Returns key/value rows for all doors and fills in the organization name from the
		/// organization name cache.
		/// </summary>
		public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsAsKeyValue()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				var orgNameCache = _organizationManager.GetOrgNameCache();

				var doorKVPs = repo.GetAsKeyValuePair();
				foreach (var door in doorKVPs)
				{
					// FirstOrDefault on a KeyValuePair sequence gives a default pair whose Value
					// is null when no GUID matches, so the door keeps whatever
					// AssignedOrganizationName the repository set.
					var name = orgNameCache.Where(x => x.Key == door.AssignedOrganizationGuid).FirstOrDefault();
					if (name.Value != null) door.AssignedOrganizationName = name.Value;
				}

				return doorKVPs;
			});
		}

		public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

				var orgNameCache = _organizationManager.GetOrgNameCache();

				var doorKVPs = repo.GetDoorsByDoorGroupAsKeyValue(doorGroupId);
				foreach (var door in doorKVPs)
				{
					var name = orgNameCache.Where(x => x.Key == door.AssignedOrganizationGuid).FirstOrDefault();
					if (name.Value != null) door.AssignedOrganizationName = name.Value;
				}

				return doorKVPs;
			});
		}

		/// <summary>
		/// Unlike the two methods above, these rows are returned without organization names being
		/// filled in.
		/// </summary>
		public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(DoorType doorType)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				return repo.GetDoorsByDoorTypeAsKeyValue(doorType);
			});
		}

		public IEnumerable<Door> GetDoorsByLocation(int locationId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				return repo.GetDoorsByLocation(locationId);
			});
		}

		#endregion

		#region Advanced Filter Functions

		public  bool TestFilter(AdvancedFilter<DoorSearchableProperties, UsingRule, string> filter)
		{
			Type enumType = filter.SearchProperty.GetType();
			return false;
		}

		/// <summary>
		/// The filtered doors are turned into summaries with ToList inside the wrapped call, so the
		/// conversion finishes before it returns.
		/// </summary>
		public IEnumerable<SimpleDoor> GetSimpleDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// This code MUST remain in the EXECUTE function so that it can participate in the same transaction scope
				var doors = GetDoorsUsingFilters(filterGroup);
				var orgNameCache = _organizationManager.GetOrgNameCache();

				var returnSimpleDoor = doors.Select(x => ConvertToSimpleDoor(x, orgNameCache));

				return returnSimpleDoor.ToList();
			});
		}

		/// <summary>
		/// DoorPropertyHelper turns the filter group into an expression over Door; AsExpandable
		/// from LinqKit lets that expression be expanded inside the query. Location is included so
		/// later summaries can read LocationName after cmc is disposed, and no DeleteFlag test is
		/// added here.
		/// </summary>
		public IEnumerable<Door> GetDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup)
		{
			var list = ExecuteFaultHandledOperation(() =>
			{
				using (var cmc = new CommonModelContext())
				{
					var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

					var ftr = DoorPropertyHelper.ParseFilter<Door>(filterGroup);
					var pre = cmc.Doors.Include(d => d.Location);
					var res = pre.AsExpandable().Where(ftr);
					return res.ToList();
				}
			});
			return list;
		}

		/// <summary>
		/// Wraps the loose filters into a group with the given operator and runs them like the
		/// overload above, but without including Location.
		/// </summary>
		public IEnumerable<Door> GetDoorsUsingFilters(IEnumerable<AdvancedFilter<DoorSearchableProperties, UsingRule, string>> filters, LogicalOperatorType logicalOperator)
		{
			var list = ExecuteFaultHandledOperation(() =>
			{
				using (var cmc = new CommonModelContext())
				{
					List<Door> returnList = new List<Door>();
					var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

					var filterGroup = new AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>()
					{
						Filters = filters,
						LogicalOperator = logicalOperator
					};

					var ftr = DoorPropertyHelper.ParseFilter<Door>(filterGroup);
					var pre = cmc.Doors;
					var res = pre.AsExpandable().Where(ftr);
					var t = res.ToList();
					var c = t.Count;
					return t;
				}
			});
			return list;
		}

		#endregion

		#region Door Extended Properties

		/// <summary>
		/// SwitchTechCore doors get their values from the external metadata; other doors, and ids
		/// with no door, read the stored row and compute its derived values. Not wrapped in fault
		/// handling, so repository errors reach the caller as they are.
		/// </summary>
		public DoorExtendedProperties GetDoorExtendedProperties(int doorId)
		{
			DoorExtendedProperties doorExtendedProperties = null;
			

			var doorExtendedPropertyRepo = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
			var doorRepo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
			var door = doorRepo.Get(doorId);
			if (door != null && door.LockType == LockType.SwitchTechCore)
			{
				return GetSwitchTechExtendedProperties(door.DoorId);
			}
			else
			{
				doorExtendedProperties = doorExtendedPropertyRepo.GetDoorExtendedPropertiesForDoor(doorId);
				if (doorExtendedProperties != null)
				{
					doorExtendedProperties.UpdateComputed();
				}
				return doorExtendedProperties;
			}
		}
		
		// Returns a summary of everything that is relevant to lockbundle.
		// The cacheCreatedDateTime is the cached time of the door update info cache (for door x).
		public DoorBundleVersionInfo GetDoorBundleVersionInfo(int doorId)
		{
			// Compares the lock bundle version the door last reported with the version held in its
			// update info cache. Example: cache version 5 and stored version 3 give HasUpdates
			// true; with no cache row the cache version counts as 0, so nothing is reported as
			// pending.
			return ExecuteFaultHandledOperation(() =>
			{
				var doorExtendedPropertyRepo = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
				var doorUpdateInfoCacheRepo = _removableRepositoryFactory.GetRepository<IDoorUpdateInfoCacheRepository>();
				var doorExtendedProperty = doorExtendedPropertyRepo.GetDoorExtendedPropertiesForDoor(doorId);
				// A door with no extended properties row counts as bundle version 0 and a null
				// last bundle time.
				var lockBundleVersion =  doorExtendedProperty?.LockBundleVersion ?? 0;
				var lastLockBundleDateTime = doorExtendedProperty?.LastLockBundleDateTime;

				var doorCache = doorUpdateInfoCacheRepo.Get(doorId);

				int cacheUpdateInfoVersion =  doorCache?.LockUpdateInfoVersion ?? 0;
				bool hasUpdates = cacheUpdateInfoVersion > lockBundleVersion;
				DateTime? cacheCreatedDateTime = doorCache?.CachedDateTime;

				var returnInfo = new DoorBundleVersionInfo()
				{
					DoorId = doorId,
					ActiveLockBundleVersion = lockBundleVersion,
					LatestLockUpdateInfoVersion = cacheUpdateInfoVersion,
					HasUpdates = hasUpdates,
					CacheCachedDateTime = cacheCreatedDateTime,
					LastLockBundleDateTime = lastLockBundleDateTime
				};
				return returnInfo;
			});
		}

		/// <summary>
		/// Finds the door whose stored Bluetooth addresses include bleAddress and computes its
		/// derived values; null when none matches.
		/// </summary>
		public DoorExtendedProperties GetDoorExtendedProperties(string bleAddress)
		{
			var doorExtendedPropertyRepo = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
			DoorExtendedProperties doorExtendedProperties = doorExtendedPropertyRepo.GetDoorExtendedPropertiesForBLEAddress(bleAddress);
			if (doorExtendedProperties != null)
			{
				doorExtendedProperties.UpdateComputed();
			}
			return doorExtendedProperties;
		}

		/// <summary>
		/// Adds the row when no row exists yet for doorExtendedProperties.DoorId and updates it
		/// otherwise, so callers can pass a newly built object with only DoorId set.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = true)]
		public DoorExtendedProperties UpdateDoorExtendedProperties(DoorExtendedProperties doorExtendedProperties)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var doorExtendedPropertyRepo = _dataRepositoryFactory.GetRepository<IDoorExtendedPropertiesRepository>();
				DoorExtendedProperties result = null;
				DoorExtendedProperties storedDoorExtendedProperties = doorExtendedPropertyRepo.GetDoorExtendedPropertiesForDoor(doorExtendedProperties.DoorId);
				// Derived values are computed before saving so the stored row and the returned
				// object agree.
				doorExtendedProperties?.UpdateComputed();
				// Create it
				if (storedDoorExtendedProperties == null)
				{
					result = doorExtendedPropertyRepo.AddToDoor(doorExtendedProperties);
				}
				// Update it
				else
				{
					result = doorExtendedPropertyRepo.Update(doorExtendedProperties);
				}
				return result;
			});
		}

		#endregion

		#region Time Schedules

		/// <summary>
		/// Loads every door and filters in memory: a non-deleted door matches when any one of its
		/// unlock, toggle-enable or card-only schedule ids equals timescheduleId.
		/// </summary>
		public IEnumerable<Door> GetDoorsAssignedToTimeSchedule(int timescheduleId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				using (var cmc = new CommonModelContext())
				{
					var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
					List<Door> returnList = new List<Door>();
					var doors = repo.Get();
					returnList = doors.Where(x => !x.DeleteFlag && (x.UnlockTimeScheduleId == timescheduleId
					|| x.ToggleEnableTimeScheduleId == timescheduleId
					|| x.CardOnlyTimeScheduleId == timescheduleId)).ToList();

					return returnList;
				}
			});
		}

		/// <summary>
		/// Loads every door and keeps the non-deleted ones on the given calendar, filtering in
		/// memory.
		/// </summary>
		public IEnumerable<Door> GetDoorsAssignedToCalendar(int calendarId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				using (var cmc = new CommonModelContext())
				{
					var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
					List<Door> returnList = new List<Door>();
					var doors = repo.Get();
					returnList = doors.Where(x => x.DeleteFlag == false && x.CalendarId == calendarId).ToList();

					return returnList;
				}
			});
		}
		#endregion

		#region Door Interaction

		/// <summary>
		/// Entry point for callers that supply no message UUID: logs a warning and makes a fresh
		/// one, so two calls always become two distinct messages.
		/// </summary>
		public bool UnlockOnlineDoor(ISourceContext sourceContext, int doorId)
		{
			this.Log(
				new LogEntry(LoggingEventType.Warning,
					"Message UUID was not supplied in Lock Stimuli Message. Generating one instead. Legacy client application is probably in use.",
					null));
			var messageUuid = Guid.NewGuid();
			return SendUnlockDoorMessage(sourceContext, doorId, messageUuid);
		}

		/// <summary>
		/// Same pattern as UnlockOnlineDoor for a toggle request.
		/// </summary>
		public bool ToggleOnlineDoor(ISourceContext sourceContext, int doorId)
		{
			this.Log(
				new LogEntry(LoggingEventType.Warning,
					"Message UUID was not supplied in Lock Stimuli Message. Generating one instead. Legacy client application is probably in use.",
					null));
			var messageUuid = Guid.NewGuid();
			return SendToggleDoorMessage(sourceContext, doorId, messageUuid);
		}

		/// <summary>
		/// Same pattern as UnlockOnlineDoor for a lockdown request.
		/// </summary>
		public bool LockdownOnlineDoor(ISourceContext sourceContext, int doorId)
		{
			this.Log(
				new LogEntry(LoggingEventType.Warning,
					"Message UUID was not supplied in Lock Stimuli Message. Generating one instead. Legacy client application is probably in use.",
					null));
			var messageUuid = Guid.NewGuid();
			return SendLockdownDoorMessage(sourceContext, doorId, messageUuid);
		}

		/// <summary>
		/// Same pattern as UnlockOnlineDoor for cancelling a lockdown.
		/// </summary>
		public bool CancelLockdownOnlineDoor(ISourceContext sourceContext, int doorId)
		{
			this.Log(
				new LogEntry(LoggingEventType.Warning,
					"Message UUID was not supplied in Lock Stimuli Message. Generating one instead. Legacy client application is probably in use.",
					null));
			var messageUuid = Guid.NewGuid();
			return SendCancelLockdownDoorMessage(sourceContext, doorId, messageUuid);
		}

		#endregion

		#region Online/Connectable

		/// <summary>
		/// Query of non-deleted online doors whose controller id exists in the controller table,
		/// ordered by DoorId so Skip and Take in GetControllerOnlineDoors page in a stable order.
		/// </summary>
		private IQueryable<Door> GetControllerOnlineDoorQueryable(CommonModelContext cmc)
		{
			var controllerRepo = _dataRepositoryFactory.GetRepository<IControllerRepository>();
			var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

			// All controller ids are read into memory first and then used as a fixed list inside
			// the door query.
			var allControllerIds = controllerRepo.GetAsQueryable(cmc).Select(con => con.ControllerId).ToList();
			var doorsQueryable = repo.GetIQueryable(cmc).OrderBy(x => x.DoorId)
				.Where(d => d.DeleteFlag == false &&
						   d.ControllerId.HasValue && d.DoorType == DoorType.Online &&
						   allControllerIds.Contains(d.ControllerId.Value)); // There needs to be a corresponding controller Id
			
			return doorsQueryable;
		}

		/// <summary>
		/// The change filter is strictly later than changesSinceDateTime, so a door updated at
		/// exactly that time is not counted; a null argument counts them all.
		/// </summary>
		public int GetControllerOnlineDoorsCount(DateTime? changesSinceDateTime = null)
		{
			using (var context = new CommonModelContext())
			{
				var doors = GetControllerOnlineDoorQueryable(context);
				if (changesSinceDateTime.HasValue)
				{
					doors = doors.Where(d => d.LastUpdateDateTime > changesSinceDateTime);
				}

				return doors.Count();
			}
		}

		public IEnumerable<int> GetControllerOnlineDoorsIds()
		{
			IEnumerable<int> results;
			using (var context = new CommonModelContext())
			{
				results = GetControllerOnlineDoorQueryable(context).Select(door => door.DoorId).ToList();
			}
			return results;
		}

		/// <summary>
		/// take 0 (the default) or below returns everything after the skip; the list is loaded
		/// before the context is disposed.
		/// </summary>
		public IEnumerable<Door> GetControllerOnlineDoors(DateTime? changesSinceDateTime = null, int skip = 0, int take = 0)
		{
			IEnumerable<Door> results;
			using (var context = new CommonModelContext())
			{
				var doors = GetControllerOnlineDoorQueryable(context);
				if (changesSinceDateTime.HasValue)
				{
					doors = doors.Where(d => d.LastUpdateDateTime > changesSinceDateTime);	 
				}

				// These two can instead be called from the calling method using LINQ.

				if (skip > 0)
				{
					doors = doors.Skip(skip);
				}
				if (take > 0)
				{
					doors = doors.Take(take);	
				}

				results = doors.ToList();
			}
			return results;
		}

		/// <summary>
		/// Same result as GetAllOnlineDoorIds.
		/// </summary>
		public IEnumerable<int> GetConnectedOnlineDoorIds() => GetAllOnlineDoorIds();

		/// <summary>
		/// Ids of doors of any type, deleted ones included, whose controller is among the
		/// controllers the command manager reports as connected. controllerIds is kept as a query
		/// and composed into the door query instead of being loaded.
		/// </summary>
		public IEnumerable<int> GetAllOnlineDoorIds()
		{
			var guids = _controllerCommandManager.GetConnectedControllerGuids();
			var controllerRepo = _dataRepositoryFactory.GetRepository<IControllerRepository>();
			var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
			using (var context = new CommonModelContext())
			{
				var controllerIds = controllerRepo.GetAsQueryable(context).Where(c => guids.Contains(c.ControllerGuid))
					.Select(con => con.ControllerId);
				var results =
					repo.GetIQueryable(context).Where(d => d.ControllerId.HasValue && controllerIds.Contains(d.ControllerId.Value))
						.Select(door => door.DoorId)
						.ToList();
				return results;
			}
		}

		// This is a critical function in that it allows us to determine what doors are connectableOnline.
		// Can be thought of as "contactable" doors as online must mean they are actually able to receive messages from the
		// tablet at the moment. Online could still be true even though the door is not contactable because there might
		// be some network issue preventing message from being delivered via this route.
		public IEnumerable<int> GetConnectableOnlineDoorIds()
		{
			// now is captured once and later stored as the cache stamp. Example: a list built at T
			// is returned for a call at T plus 9.9 seconds and rebuilt at T plus 10, since the
			// test is strictly less than ten seconds. Controller connects and disconnects do not
			// clear it, so they show up once the ten seconds pass.
			DateTime now = DateTime.Now;
			if (_cachedConnectableOnlineDoorIds != null && now - _lastConnectableOnlineDoorIdsCache < _connectableOnlineDoorIdsCacheTime)
			{
				this.Log(new LogEntry(LoggingEventType.Debug, $"Returning cached GetConnectableOnlineDoorIds result (cached for {now - _lastConnectableOnlineDoorIdsCache:mm\\:ss})"));
				return _cachedConnectableOnlineDoorIds;
			}

			var guids = _controllerCommandManager.GetConnectedControllerGuids();
			this.Log(new LogEntry(LoggingEventType.Information, $"Retrieved {guids.Count()} connected controller GUIDs"));

			// Each BLE scan entry carries a DoorId; these ids mark doors some controller has heard
			// recently.
			var adcs = _controllerCommandManager.GetAdvDataContexts();
			var adcsIds = adcs.Select(x => x.DoorId).ToList();
			this.Log(new LogEntry(LoggingEventType.Information, $"Retrieved {adcs.Count()} Advanced Data Context entries"));

			var controllerRepo = _dataRepositoryFactory.GetRepository<IControllerRepository>();
			var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();

			using (var context = new CommonModelContext())
			{
				var connectedControllers = controllerRepo.GetAsQueryable(context).Where(c => guids.Contains(c.ControllerGuid)).ToList();
				this.Log(new LogEntry(LoggingEventType.Information, $"Retrieved {connectedControllers.Count} connected controllers"));

				// ControllerExtensions.SupportsScanning splits connected controllers into those
				// whose doors must be heard in a scan and those whose doors are accepted as soon
				// as the controller is connected.
				var controllerThatSupportScanningIds = connectedControllers.Where(c => ControllerExtensions.SupportsScanning(c)).Select(x => x.ControllerId);
				this.Log(new LogEntry(LoggingEventType.Information, "Controllers that support scanning: " + string.Join(", ", controllerThatSupportScanningIds)));

				// Example: door 12 of DoorType Offline on connected controller 3: if controller 3
				// supports scanning, door 12 is included only when a scan entry has DoorId 12; if
				// not, it is included outright. An Online door on a connected controller is always
				// included.
				var connectedControllerIds = connectedControllers.Select(con => con.ControllerId).ToHashSet();
				this.Log(new LogEntry(LoggingEventType.Information, "Connected Controller IDs: " + string.Join(", ", connectedControllerIds)));

				// So for filtering , if the controller that the door in question does not support scanning then include it FALSE -> true
				// if the door in question does support scanning, filter through these to see which ones are connectable: d.ControllerId.HasValue &&  connectableControllers.Contains(d.ControllerId.Value))
				var results = repo.GetIQueryable(context).Where(d =>
					d.ControllerId.HasValue && connectedControllerIds.Contains(d.ControllerId.Value) &&
					(d.DoorType == DoorType.Online  ||
					!controllerThatSupportScanningIds.Contains(d.ControllerId.Value) ||
					adcsIds.Contains(d.DoorId))).Select(door => door.DoorId).ToList();

				this.Log(new LogEntry(LoggingEventType.Information, $"Retrieved {results.Count()} connectable online doors"));
				this.Log(new LogEntry(LoggingEventType.Information, "ConnectableOnlineDoorIds: " + string.Join(", ", results)));
				this.Log(new LogEntry(LoggingEventType.Information, "Exiting GetConnectableOnlineDoorIds"));

				// The list is shared as is by every caller of this instance until it expires or is
				// cleared.
				_cachedConnectableOnlineDoorIds = results;
				_lastConnectableOnlineDoorIdsCache = now;
				return results;
			}
		}

		/// <summary>
		/// The offline doors the controller's BLE scans heard (a door by its Bluetooth address), each
		/// with the signal strength it was heard with.
		/// </summary>
		public IEnumerable<OfflineDoorRssiInfo> GetOfflineDoorRssiForController(int controllerId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// Offline doors keyed by door id with their names; a scan address that maps to no
				// door gives id 0, which is not a key and is dropped. Each scan entry looks up its
				// address in the database. Example: entries for door 5 at 40 and 70 percent give
				// one row with 70.
				var offlineDoors = GetDoorsByDoorTypeAsKeyValue(DoorType.Offline).ToDictionary(x => x.Key, x => x.Value);
				return _controllerCommandManager.GetAdvDataContexts()
					.Where(x => x.FromControllerId == controllerId)
					.Select(x => new { DoorId = GetDoorExtendedProperties(x.Address)?.DoorId ?? 0, x.RssiPercentage })
					.Where(x => offlineDoors.ContainsKey(x.DoorId))
					.GroupBy(x => x.DoorId)
					.Select(x => new OfflineDoorRssiInfo { DoorId = x.Key, DoorName = offlineDoors[x.Key], RssiPercentage = x.Max(y => y.RssiPercentage) })
					.ToList();
			});
		}

		/// <summary>
		/// The controllers whose BLE scans heard the address (or one of a door's comma-separated
		/// addresses), each with the signal strength it heard.
		/// </summary>
		public IEnumerable<ControllerBleScanInfo> GetNearbyControllersByBleAddress(string bleAddress)
		{
			// Scanned addresses are kept upper-cased (HandleBleScanResultCommand).
			var addresses = (bleAddress ?? "").Replace("\0", "").Split(',').Select(x => x.Trim().ToUpper()).ToList();
			// Example: "aa:bb ,CC:DD" plus a trailing null character becomes AA:BB and CC:DD;
			// entries with FromControllerId 0 are ignored, and each controller is listed once with
			// its strongest reading.
			return _controllerCommandManager.GetAdvDataContexts()
				.Where(x => x.FromControllerId != 0 && addresses.Contains(x.Address))
				.GroupBy(x => x.FromControllerId)
				.Select(x => new ControllerBleScanInfo { ControllerId = x.Key, RssiPercentage = x.Max(y => y.RssiPercentage) })
				.ToList();
		}

		#endregion

		#region Send Messages

		/// <summary>
		/// Same pattern as UnlockOnlineDoor for asking the lock to report its state.
		/// </summary>
		public bool RequestLockInfoUpdate(ISourceContext sourceContext, int doorId)
		{
			this.Log(
				new LogEntry(LoggingEventType.Warning,
					"Message UUID was not supplied in Lock Stimuli Message. Generating one instead. Legacy client application is probably in use.",
					null));
			var messageUuid = Guid.NewGuid();
			return SendRequestLockInfoUpdateMessage(sourceContext, doorId, messageUuid);
		}

		/// <summary>
		/// Blocks on the queued task's Result; a failed task surfaces as an AggregateException from
		/// Result rather than a false return.
		/// </summary>
		public bool SendUnlockDoorMessage(ISourceContext sourceContext, int doorId, Guid messageUuid)
		{
			return _controllerCommandQueueManager.QueueUnlockDoorAsync(sourceContext, doorId, 2, null, messageUuid).Result;
		}

		public bool SendToggleDoorMessage(ISourceContext sourceContext, int doorId, Guid messageUuid)
		{
			return _controllerCommandQueueManager.QueueToggleDoorAsync(sourceContext, doorId, 2, null, messageUuid).Result;
		}

		public bool SendLockdownDoorMessage(ISourceContext sourceContext, int doorId, Guid messageUuid)
		{
			return _controllerCommandQueueManager.QueueLockdownDoorAsync(sourceContext, doorId, 2, null, messageUuid).Result;
		}

		public bool SendCancelLockdownDoorMessage(ISourceContext sourceContext, int doorId, Guid messageUuid)
		{
			return _controllerCommandQueueManager.QueueCancelLockdownDoorAsync(sourceContext, doorId, 2, null, messageUuid).Result;
		}

		public bool SendRequestLockInfoUpdateMessage(ISourceContext sourceContext, int doorId, Guid messageUuid)
		{
			return _controllerCommandQueueManager.QueueRequestLockInfoUpdateAsync(sourceContext, doorId, 1, null, messageUuid).Result;
		}

		public bool SendRemoteUpdateDoorMessage(ISourceContext sourceContext, int doorId, Guid messageUuid)
		{
			return _controllerCommandQueueManager.QueueRequestRemoteUpdateDoorAsync(sourceContext, doorId, 2, null, messageUuid).Result;
		}

		/// <summary>
		/// includeClearLogs is passed through to the queue request; the call blocks on the task's
		/// Result like the other Send methods.
		/// </summary>
		public bool SendRemotePullLogsMessage(ISourceContext sourceContext, int doorId, Guid messageUuid, bool includeClearLogs)
        {
			this.Log($"SendRemotePullLogsMessage {doorId} includeClearLogs:{includeClearLogs}");
			return _controllerCommandQueueManager.QueueRemotePullLogsAsync(sourceContext, doorId, includeClearLogs, 0, null, messageUuid).Result;
		}

		/// <summary>
		/// Goes straight to the controller command manager instead of the command queue, and blocks
		/// on its Result.
		/// </summary>
		public bool SendResetReaderComms(int doorId, List<int> readerIds)
		{
			this.Log($"SendResetReaderComms {doorId} readerIds:{readerIds}");

			return _controllerCommandManager.ResetReaderComms(doorId, readerIds).Result;
		}

		public bool SendRemoteUpdateFirmwareMessage(ISourceContext sourceContext, int doorId, Guid messageUuid, int firmwareId)
		{
			return _controllerCommandQueueManager.QueueRequestRemoteUpdateFirmwareAsync(sourceContext, doorId, firmwareId, 1, null, messageUuid).Result;
		}

		#endregion

		#region Update Helpers

		/// <summary>
		/// Replaces a door's Bluetooth addresses after normalizing them, first taking each address
		/// away from any other door that holds it; the row is saved only when the list really
		/// changed.
		/// </summary>
		public void UpdateBluetoothAddresses(int doorId, IList<string> bluetoothAddresses)
		{

			var doorExtendedProperties = GetDoorExtendedProperties(doorId);
			if (doorExtendedProperties == null)
			{
				doorExtendedProperties = new DoorExtendedProperties
				{
					DoorId = doorId
				};
			}
			// Empty and null entries are dropped, the rest are trimmed and upper-cased: " aa:01",
			// "" and "BB:02" give "AA:01" and "BB:02".
			var newBluetoothAddresses = bluetoothAddresses.Where(x => !string.IsNullOrEmpty(x)).Select(x => x.Trim().ToUpper()).ToList();
			// Runs before the comparison so an address moved to this door is released by its
			// previous owner even when this door's own list ends up unchanged.
			RemoveDuplicateAddresses(doorId, newBluetoothAddresses);
			var oldBluetoothAddresses = doorExtendedProperties.BluetoothAddresses.ToList();
			// SequenceEqual is order-sensitive: stored "A","B" against new "B","A" counts as a
			// change and is saved.
			if (!oldBluetoothAddresses.SequenceEqual(newBluetoothAddresses))
			{
				doorExtendedProperties.BluetoothAddresses = newBluetoothAddresses;
				UpdateDoorExtendedProperties(doorExtendedProperties);
			}
		}

		/// <summary>
		/// For each address, finds the door that currently holds it and, if that is not
		/// ignoreDoorId, removes the address from that door's list and saves it. Only the door
		/// returned by the address lookup is handled per address.
		/// </summary>
		private void RemoveDuplicateAddresses(int ignoreDoorId, IList<string> bluetoothAddresses)
		{
			if (bluetoothAddresses != null && bluetoothAddresses.Count > 0)
			{
				for (int i = 0; i < bluetoothAddresses.Count; i++)
				{
					string bluetoothAddress = bluetoothAddresses[i];
					if (bluetoothAddress != null)
					{
						bluetoothAddress = bluetoothAddress.Trim().ToUpper();
						var door = GetDoorExtendedProperties(bluetoothAddress);
						if (door != null)
						{
							if (ignoreDoorId != door.DoorId)
							{
								this.Log(new LogEntry(LoggingEventType.Warning, $"Removing duplicate bluetooth address. Removing door:{door.EntityName} for address:{bluetoothAddress} (door id:{door.DoorId})"));
								this.Log(new LogEntry(LoggingEventType.Warning, $"Keeping assigned door id {ignoreDoorId} for address:{bluetoothAddress} "));

								// List.Remove takes out the first exact, case-sensitive match,
								// which relies on stored addresses being upper-cased like
								// bluetoothAddress.
								var bleAddresses = door.BluetoothAddresses.ToList();
								bleAddresses.Remove(bluetoothAddress);
								door.BluetoothAddresses = bleAddresses;

								UpdateDoorExtendedProperties(door);
							}
						}
					}
				}
			}
		}

		// This is a critical public interface for in-the-field updating of the door/lock. It is through this method that we hear back from
		// the door/lock to make sure it is at the right version. It can also report back battery life and the door firmware version
		// It is also able to change the Bluetooth addresses if they are found to be inconsistent anywhere.
		public void UpdateLockStatus(Models.AcsMpd.LockStatus lockStatus)
		{
			// Merges one lock status report into the door's extended properties field by field:
			// Bluetooth addresses, last sync time, lock and exterior firmware, bundle version,
			// battery timestamp and battery level. Each changed field is logged and sets dirty,
			// and the row is written once at the end only if dirty.
			int doorId = (int) lockStatus.LockId;
			DoorExtendedProperties doorExtendedProperties = GetDoorExtendedProperties((int) lockStatus.LockId);
			// GetDoor returns null only for id 0 and throws for any other missing id, so the
			// placeholder below covers LockId 0.
			Door door = GetDoor(doorId);

			if (door == null)
			{
				// The placeholder exists only so log messages have a name; the extended properties
				// still use the reported id.
				door = new Door { DoorId = 0, Name= "UNKNOWN" };
				this.Log(new LogEntry(LoggingEventType.Warning, $"Received LockStatus for an unknown door id {lockStatus.LockId} "));
			}

			// NOTE! This is only saved to DB if dirty is true.
			bool dirty = false;
			if (doorExtendedProperties == null)
			{
				doorExtendedProperties = new DoorExtendedProperties
				{
					DoorId = doorId
				};
			}

			// Update BLE Addresses if changed (might alerady have been updated on server side eg. on another door setting same address)
			List<string> newBleAddresses = lockStatus.BluetoothAddress == null ? new List<string>() : lockStatus.BluetoothAddress?.Split(',').ToList();
			// The reported address value is trimmed, upper-cased and taken off any other door
			// before this door's list is compared.
			RemoveDuplicateAddresses(doorId, new List<string> {lockStatus.BluetoothAddress});
			
			// A null report gives an empty list and leaves stored addresses alone; reported
			// entries are split on commas without trimming or upper-casing here.
			if (newBleAddresses.Count > 0 && !doorExtendedProperties.BluetoothAddresses.SequenceEqual(newBleAddresses))
			{
				this.Log(
					new LogEntry(LoggingEventType.NewValue,
						$"Lock BluetoothAddresses changed for Door {door.Name} from {string.Join(",", doorExtendedProperties.BluetoothAddresses)} to {lockStatus.BluetoothAddress}: "));
				doorExtendedProperties.BluetoothAddresses = newBleAddresses;
				dirty = true;
			}

			// Update lockLastSynchronized, if needed
			DateTime updatedLastLockBundleDateTime = DateHelper.GetDateTimeFromMillis(lockStatus.LastSynchronizedDateTime);
			// A missing last bundle time is treated as the epoch so the subtractions and
			// comparisons below have a value.
			if (doorExtendedProperties.LastLockBundleDateTime == null)
			{
				doorExtendedProperties.LastLockBundleDateTime = DateHelper.EPOCH;
			}

			double differenceInSeconds = (updatedLastLockBundleDateTime - doorExtendedProperties.LastLockBundleDateTime.Value).TotalSeconds;
			int differenceInSecondsInt = (int)(updatedLastLockBundleDateTime - doorExtendedProperties.LastLockBundleDateTime.Value).TotalSeconds;

			// Compared at whole-second precision: stored 09:15:30.200 against reported
			// 09:15:30.800 is no change, reported 09:15:31.100 is. A reported time equal to
			// DateHelper.EPOCH never overwrites the stored one.
			if (updatedLastLockBundleDateTime != DateHelper.EPOCH && RoundToSecond(updatedLastLockBundleDateTime) != RoundToSecond(doorExtendedProperties.LastLockBundleDateTime.Value))
			{
				this.Log(new LogEntry(LoggingEventType.Information, $"Lock LastLockBundleDateTime changed for Door {door.Name} from {doorExtendedProperties.LastLockBundleDateTime} to {updatedLastLockBundleDateTime}: "));
				doorExtendedProperties.LastLockBundleDateTime = updatedLastLockBundleDateTime;
				dirty = true;
			}

			// Update Lock Firmware, if changed
			if (lockStatus.FirmwareVersion != null)
			{
				byte[] newFirmwareVersion = lockStatus.FirmwareVersion.ToArray();
				if (newFirmwareVersion.Count() == 3)
				{
					// Only a three-byte version is used: bytes 3, 2, 17 give "3.2.17"; any other
					// length is ignored.
					string newFirmwareVersionString = $"{newFirmwareVersion[0]}.{newFirmwareVersion[1]}.{newFirmwareVersion[2]}";
					if (doorExtendedProperties.LockFirmwareVersion != newFirmwareVersionString)
					{
						this.Log(
							new LogEntry(LoggingEventType.NewValue,
								$"Lock Firmware changed for DoorId {door.Name} from {doorExtendedProperties.LockFirmwareVersion} to {newFirmwareVersionString}: "));
						doorExtendedProperties.LockFirmwareVersion = newFirmwareVersionString;
						dirty = true;
					}
				}
			}

			// Update Exterior Lock Firmware, if changed
			if (lockStatus.ExteriorFirmwareVersion != null)
			{
				byte[] newFirmwareVersion = lockStatus.ExteriorFirmwareVersion.ToArray();
				// V2 (Fixed in March 2021 Ex Lock Bundle Update) Changed to "1.0.13 (5)"

				if (newFirmwareVersion.Count() == 4)
				{
					var newFirmwareVersionString = "";
					// A fourth byte above 1 is shown in brackets: 2, 1, 4, 3 gives "2.1.4 (3)",
					// while 2, 1, 4, 0 or 2, 1, 4, 1 give "2.1.4".
					if (newFirmwareVersion[3] > 1)
					{
						newFirmwareVersionString = $"{newFirmwareVersion[0]}.{newFirmwareVersion[1]}.{newFirmwareVersion[2]} ({newFirmwareVersion[3]})";
					}
					else
					{
						newFirmwareVersionString = $"{newFirmwareVersion[0]}.{newFirmwareVersion[1]}.{newFirmwareVersion[2]}";

					}
					if (doorExtendedProperties.ExteriorFirmwareVersion != newFirmwareVersionString)
					{
						this.Log(
							new LogEntry(LoggingEventType.NewValue,
								$"Exterior Lock Firmware changed for DoorId {door.Name} from {doorExtendedProperties.ExteriorFirmwareVersion} to {newFirmwareVersionString}: "));
						doorExtendedProperties.ExteriorFirmwareVersion = newFirmwareVersionString;
						dirty = true;
					}
				}
			}

			// Update Lock Bundle Version
			if (doorExtendedProperties.LockBundleVersion != lockStatus.LockBundleVersion)
			{
				this.Log(
					new LogEntry(LoggingEventType.NewValue,
						$"Lock LockBundleVersion changed for Door {door.Name} from {doorExtendedProperties.LockBundleVersion} to {lockStatus.LockBundleVersion}: "));
				
				// Handle Big Jump
				if (lockStatus.LockBundleVersion > doorExtendedProperties.LockBundleVersion + 1)
				{
					this.Log(
						new LogEntry(LoggingEventType.NewValue,
							$"MPD reported higher bundle version ({lockStatus.LockBundleVersion}) than system had ({doorExtendedProperties.LockBundleVersion}). Ensuring cache version is higher."));
					// Example: stored version 4 and reported 7 is more than one step ahead, so the
					// update info cache is raised above 7 first; reported 5, or any lower value,
					// is just stored.
					_doorUpdateInfoCacheManager.EnsureCacheVersionHigherThanLock(door.DoorId, (int)lockStatus.LockBundleVersion);
				}
				doorExtendedProperties.LockBundleVersion = (int)lockStatus.LockBundleVersion;
				dirty = true;
			}


			// Update Battery Status Last Updated
			if(doorExtendedProperties.BatteryStatusLastUpdated == null) // Can't do Round To Second on Null. Just set to epoch.
				doorExtendedProperties.BatteryStatusLastUpdated = DateHelper.EPOCH; // will force update on next line

			// The battery timestamp follows the reported sync time, compared to the second, so it
			// changes whenever the sync time differs from it, an epoch report included.
			if (RoundToSecond(doorExtendedProperties.BatteryStatusLastUpdated.Value) != RoundToSecond(updatedLastLockBundleDateTime))
			{
				this.Log(
					new LogEntry(LoggingEventType.Information,
						$"Lock BatteryStatusLastUpdated changed for Door {door.Name} from {doorExtendedProperties.BatteryStatusLastUpdated} to {updatedLastLockBundleDateTime}: "));
				doorExtendedProperties.BatteryStatusLastUpdated = updatedLastLockBundleDateTime;
				dirty = true;
			}

			// Update Battery Life Remaining
			if (doorExtendedProperties.BatteryPowerRemaining != (uint)lockStatus.BatteryPowerRemaining)
			{
				this.Log(
					new LogEntry(LoggingEventType.Debug,
						$"Lock BatteryPowerRemaining changed for Door {door.Name} from {doorExtendedProperties.BatteryPowerRemaining} to {lockStatus.BatteryPowerRemaining}: "));
				// Reported 85 over stored 90 stores 85; a reported 140 is capped and stored as
				// 100.
				doorExtendedProperties.BatteryPowerRemaining = (byte)Math.Min(lockStatus.BatteryPowerRemaining, 100);
				dirty = true;
			}

			// Update doorExtendedProperties if anything was changed.
			if (dirty)
			{
				// UpdateDoorExtendedProperties adds the row when this door had none, so a first
				// report creates it.
				UpdateDoorExtendedProperties(doorExtendedProperties);
				doorExtendedProperties.UpdateComputed();
			}
		}

		#endregion

		#region Import Export

		/// <summary>
		/// Imports one row keyed by ExternalId: a new id is inserted, an existing one is updated
		/// only when ForceUpdate is true and skipped otherwise. Lookups by name fill location,
		/// schedule, calendar and controller, then the door is saved through UpdateDoor and
		/// template, door groups and access profiles are applied to the saved door.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = true)]
		public ImportResults<ImportDoorDTO> ImportDoor(ImportDoorDTO importDoor)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				Organization organization = null;

				organization = _organizationManager.GetMasterOrganization();

				ImportDoorDTO returnDoorDTO = new ImportDoorDTO();

				var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
				bool exists = false;
				Door updatedDoor = null;

				ImportResults<ImportDoorDTO> returnResults = null;

				Door existingDoor = repo.GetDoorByExternalId(importDoor.ExternalId);

				if (existingDoor == null || importDoor.ForceUpdate == true)
				{
					Door doorToUpdate = null;

					if (existingDoor != null)
					{
						exists = true;
						doorToUpdate = existingDoor;
						doorToUpdate.Name = importDoor.Name;
						doorToUpdate.ExternalId = importDoor.ExternalId;
						doorToUpdate.Notes = importDoor.Notes;
						doorToUpdate.LockType = importDoor.LockType;

						// An unknown organization GUID is logged and the door keeps its current
						// organization; an empty one leaves it unchanged.
						if (importDoor.OrganizationGuid != Guid.Empty)
						{
							Organization org = _organizationManager.GetOrganizationByGuid(importDoor.OrganizationGuid);
							if (org != null)
							{
								doorToUpdate.OrganizationGuid = importDoor.OrganizationGuid;
							}
							else
							{
								this.Log(new LogEntry(LoggingEventType.Exception, $"Door Import: Organization not found - {importDoor.OrganizationGuid}"));
							}
						}
					}
					else
					{
						// The organization GUID is taken as given; UpdateDoor later maps an empty
						// one to the master organization and rejects one that does not resolve.
						doorToUpdate = new Door
						{
							Name = importDoor.Name,
							ExternalId = importDoor.ExternalId,
							OrganizationGuid = importDoor.OrganizationGuid,
							ShareWithChildrenOrgs = importDoor.ShareWithChildrenOrgs,
							Notes = importDoor.Notes, 
							LockType = importDoor.LockType
						};
					}

					// Names must match exactly; no match leaves LocationId unchanged, so a new
					// door gets UpdateDoor's default location.
					if (!String.IsNullOrWhiteSpace(importDoor.LocationName))
					{
						LocationManager locationManager = new LocationManager();
						var locations = locationManager.GetLocations();
						var location = locations.Where(x => x.LocationName == importDoor.LocationName).FirstOrDefault();
						if (location != null)
						{
							this.Log("Door Import - Location Found adding door: " + doorToUpdate.Name + " to location: " + location.LocationName);
							doorToUpdate.LocationId = location.LocationId;
						}
					}

					// An unmatched schedule name leaves the id unset for new doors, and
					// UpdateDoor's default schedule then applies.
					if (!String.IsNullOrWhiteSpace(importDoor.UnlockTimeScheduleName))
					{
						TimeScheduleManager timeScheduleManager = new TimeScheduleManager();
						var timeSchedules = timeScheduleManager.GetTimeSchedules(false);
						var timeSchedule = timeSchedules.Where(x => x.Name == importDoor.UnlockTimeScheduleName).FirstOrDefault();
						if (timeSchedule != null)
						{
							this.Log("Door Import - Unlock Schedule Found adding door: " + doorToUpdate.Name + " to schedule: " + timeSchedule.Name);
							doorToUpdate.UnlockTimeScheduleId = timeSchedule.TimeScheduleId;
						}
					}

					// An unmatched calendar name leaves CalendarId as is, which UpdateDoor
					// defaults when it is 0.
					if (!String.IsNullOrWhiteSpace(importDoor.CalendarName))
					{
						CalendarManager calManager = new CalendarManager();
						var calendars = calManager.GetCalendars(false);
						var calendar = calendars.Where(x => x.Name == importDoor.CalendarName).FirstOrDefault();
						if (calendar != null)
						{
							this.Log("Door Import - Unlock Schedule Found adding door: " + doorToUpdate.Name + " to schedule: " + calendar.Name);
							doorToUpdate.CalendarId = calendar.CalendarId;
						}
					}

					// Each optional switch is copied only when the row supplies a value, so blank
					// columns keep the door's existing local settings.
					if (importDoor.EnableButtonToggle.HasValue)
					{
						doorToUpdate.ButtonToggleEnabledLocal = importDoor.EnableButtonToggle;
					}

					if (importDoor.EnableButtonLockdown.HasValue)
					{
						doorToUpdate.ButtonLockdownEnabledLocal = importDoor.EnableButtonLockdown;
					}

					if (importDoor.LockdownRequiresHandle.HasValue)
					{
						doorToUpdate.LockdownRequiresHandleLocal = importDoor.LockdownRequiresHandle;
					}

					if (importDoor.EgressCancelsLockdown.HasValue)
					{
						doorToUpdate.EgressDisableLockdownLocal = importDoor.EgressCancelsLockdown;
					}

					if (importDoor.DeadboltEnablesLockdown.HasValue)
					{
						doorToUpdate.DeadboltEnablesLockdownLocal = importDoor.DeadboltEnablesLockdown;
					}

					if (!string.IsNullOrWhiteSpace(importDoor.BatteryReplacedDate))
					{
						DateTime date;
						if (DateTime.TryParse(importDoor.BatteryReplacedDate, out date))
						{
							// Both bounds are exclusive: a parsed date in 2000 or 2200 is ignored,
							// one in 2001 is kept; unparsable text is ignored too.
							if (date.Year > 2000 && date.Year < 2200)
							{
								doorToUpdate.BatteryLastChanged = date;
							}
						}

					}

					// Matches the controller by ExternalId; no match leaves ControllerId
					// unchanged.
					if (!String.IsNullOrWhiteSpace(importDoor.AssignedControllerExternalId))
					{
						ControllerManager controllerManager = new ControllerManager();
						var ctrlrs = controllerManager.GetAllControllers();
						var ctrlr = ctrlrs.Where(x => x.ExternalId == importDoor.AssignedControllerExternalId).FirstOrDefault();
						if (ctrlr != null)
						{
							doorToUpdate.ControllerId = ctrlr.ControllerId;
						}

					}


					// This create check is made against the master organization, not the door's
					// own; UpdateDoor then runs its own create or update checks on the door's
					// organizations.
					ClaimPermission.CheckAccess("doors", "create", new[] { organization.OrganizationGuid });

					if (doorToUpdate.DoorExtendedProperties != null) doorToUpdate.DoorExtendedProperties = null; // This will avoid an exception on import of door as new.
					updatedDoor = UpdateDoor(doorToUpdate);

					try
					{
						// A failed template application is logged and swallowed, so the door stays
						// imported without the template.
						if (!String.IsNullOrWhiteSpace(importDoor.DoorTemplate))
						{
							ApplyTemplateToDoor(doorToUpdate.DoorId, importDoor.DoorTemplate);
						}
					}
					catch (Exception)
					{
						this.Log(new LogEntry(LoggingEventType.Warning, $"Door Import - Error applying template. Door " + doorToUpdate.Name + " will still be imported but the template will not be applied. Check your DoorTemplate name : " + importDoor.DoorTemplate + "."));
					}


					if (!String.IsNullOrWhiteSpace(importDoor.DoorGroupList))
					{
						DoorGroupManager doorGroupManager = new DoorGroupManager();
						var doorGroups = doorGroupManager.GetDoorGroups(false);
						// A backslash before a pipe marks a literal pipe: "North|A\|B" yields the
						// group names "North" and "A|B". The placeholder token must not appear in
						// real names.
						importDoor.DoorGroupList = importDoor.DoorGroupList.Replace("\\|", "&ESCAPEDPIPE;");
						var DoorGroupNames = importDoor.DoorGroupList.Split('|');
						foreach (String name in DoorGroupNames)
						{
							var cleanGroupName = name.Replace("&ESCAPEDPIPE;", "|");
							foreach (DoorGroup doorGroup in doorGroups)
							{
								// CompareTo is a culture-sensitive, case-sensitive comparison;
								// every group whose name matches receives the door, so duplicate
								// group names each get it.
								if (doorGroup.DoorGroupName.CompareTo(cleanGroupName) == 0)
								{
									this.Log(@"Door Import - Door Group Name match adding door " + importDoor.Name + " to door group: " + doorGroup.DoorGroupName + " ");
									doorGroupManager.InternalAssignDoorToDoorGroup(doorGroup.DoorGroupId, updatedDoor.DoorId, false);
								}
							}
						}
					}

					AccessProfileManager accessProfileManager = new AccessProfileManager();
					var accessProfiles = accessProfileManager.GetAccessProfilesWithPrivileges();
					if (!String.IsNullOrWhiteSpace(importDoor.AccessProfileList))
					{
						TimeScheduleManager timeSchedManager = new TimeScheduleManager();
						var timeSchedules = timeSchedManager.GetTimeSchedules(false);
						var timeSchedule = new TimeSchedule();
						// The profile's schedule is the named one, or the schedule named "Always"
						// when the name is empty or not found.
						var defaultTimeSchedule = timeSchedules.Where(x => x.Name == "Always").FirstOrDefault();
						if (String.IsNullOrEmpty(importDoor.AccessProfileTimeScheduleName))
						{
							if ((defaultTimeSchedule != null))
							{
								timeSchedule = defaultTimeSchedule;
							}
						}
						else
						{
							timeSchedule = timeSchedules.Where(x => x.Name == importDoor.AccessProfileTimeScheduleName).FirstOrDefault();
							if ((timeSchedule == null) && (defaultTimeSchedule != null))
							{
								timeSchedule = defaultTimeSchedule;
							}
						}

						importDoor.AccessProfileList = importDoor.AccessProfileList.Replace("\\|", "&ESCAPEDPIPE;");
						var accessProfileNames = importDoor.AccessProfileList.Split('|');
						foreach (String accessProfileName in accessProfileNames)
						{
							var cleanAccessProfileName = accessProfileName.Replace("&ESCAPEDPIPE;", "|");
							foreach (AccessProfile accessProfile in accessProfiles)
							{
								if (accessProfile.Name.CompareTo(cleanAccessProfileName) == 0)
								{
									// A profile that already has a privilege for this door is left
									// alone, so re-importing the same row adds no duplicate
									// privileges.
									if ((accessProfile.DoorsPrivileges != null) && (accessProfile.DoorsPrivileges.Where(x => x.DoorId == updatedDoor.DoorId).Any()))
									{
										this.Log(@"Door Import - Access Profile Skipped - Access Profile " + accessProfile.Name + " already has an entry for door: " + updatedDoor.Name);
									}
									else
									{
										this.Log(@"Door Import - Access Profile Name match, adding AP: " + accessProfile.Name + " to door: " + updatedDoor.Name);
										var privilege = new AccessProfileDoorPrivilege();
										privilege.AccessProfileId = accessProfile.AccessProfileId;
										privilege.TimeScheduleId = timeSchedule.TimeScheduleId;
										privilege.DoorId = updatedDoor.DoorId;
										accessProfileManager.SavePrivilege(privilege);
									}
								}
							}
						}
					}

					returnDoorDTO = new ImportDoorDTO
					{
						ExternalId = updatedDoor.ExternalId,
						Name = updatedDoor.Name
					};

					// Updated when ExternalId already existed and ForceUpdate was set, Imported
					// for a new door; the Skipped result below echoes the stored door's values.
					if (exists)
					{
						return new ImportResults<ImportDoorDTO>(returnDoorDTO, ImportStatus.Updated);
					}
					else
					{
						return new ImportResults<ImportDoorDTO>(returnDoorDTO, ImportStatus.Imported);
					}
				}
				else
				{

					returnDoorDTO = new ImportDoorDTO
					{
						ExternalId = existingDoor.ExternalId,
						Name = existingDoor.Name
					};
					return returnResults = new ImportResults<ImportDoorDTO>(returnDoorDTO, ImportStatus.Skipped);
				}
			});
		}

		/// <summary>
		/// Builds one export row per door in the organizations granted by the caller's doors-read
		/// claim, resolving ids to names through dictionaries built once up front. Not wrapped in
		/// fault handling.
		/// </summary>
		public IEnumerable<ExportDoorDTO> GetDoorsForExport()
		{
			var repo = _removableRepositoryFactory.GetRepository<IDoorRepository>();
			var orgRepo = _removableRepositoryFactory.GetRepository<IOrganizationRepository>();

			var ownClaims = ClaimsPrincipal.Current.Claims;
			var claim = ownClaims.Where(x => x.Type == "http://sytaro.com/module/doors/read").FirstOrDefault();
			var exportDTOs = new List<ExportDoorDTO>();
			var authorizedOrgs = ClaimHelper.GetOrganizationGuids(claim).ToArray();
			var doors = repo.GetEntitiesFiltered(authorizedOrgs);

			var locationDictionary = new Dictionary<int, string>();
			var locationRepo = _removableRepositoryFactory.GetRepository<ILocationRepository>();
			var locations = locationRepo.Get();

			foreach (var location in locations) { locationDictionary.Add(location.LocationId, location.LocationName); }

			var calendarDictionary = new Dictionary<int, string>();
			var calendarRepo = _removableRepositoryFactory.GetRepository<ICalendarRepository>();
			var calendars = calendarRepo.Get();

			foreach (var calendar in calendars) { calendarDictionary.Add(calendar.CalendarId, calendar.Name); }

			var timescheduleDictionary = new Dictionary<int, string>();
			var timescheduleRepo = _removableRepositoryFactory.GetRepository<ITimeScheduleRepository>();
			var timeschedules = timescheduleRepo.Get();

			foreach (var timeschedule in timeschedules) { timescheduleDictionary.Add(timeschedule.TimeScheduleId, timeschedule.Name); }

			var controllerDictionary = new Dictionary<int, string>();
			var controllerRepo = _dataRepositoryFactory.GetRepository<IControllerRepository>();
			var controllers = controllerRepo.Get();

			foreach (var controller in controllers) { controllerDictionary.Add(controller.ControllerId, controller.ExternalId); }

			foreach (var door in doors)
			{
				var exportDTO = new ExportDoorDTO();

				SetExportDoorFields(door, ref exportDTO);

				string locationName = "";
				// TryGetValue sets the out value to null when the id is missing, so an unknown
				// location exports as null rather than the empty string assigned above.
				locationDictionary.TryGetValue(door.LocationId, out locationName);
				exportDTO.LocationName = locationName;

				string calendarName = "";
				calendarDictionary.TryGetValue(door.CalendarId, out calendarName);
				exportDTO.CalendarName = calendarName;

				if (door.UnlockTimeScheduleId != null)
				{
					string name = "";
					timescheduleDictionary.TryGetValue((int)door.UnlockTimeScheduleId, out name);
					exportDTO.UnlockTimeScheduleName = name;
				}

				if (door.UnlockTimeScheduleId != null)
				{
					string name = "";
					timescheduleDictionary.TryGetValue((int)door.UnlockTimeScheduleId, out name);
					exportDTO.UnlockTimeScheduleName = name;
				}


				// The controller is exported by its ExternalId, the same key ImportDoor matches
				// on.
				if (door.ControllerId != null)
				{
					string extId = "";
					controllerDictionary.TryGetValue((int)door.ControllerId, out extId);
					exportDTO.AssignedControllerExternalId = extId;
				}


				// Door group names are joined with pipes in repository order; this runs one group
				// query per door.
				string doorGroups = "";
				var assignedDoorGroups = repo.GetAssignedDoorGroups(door.DoorId);
				foreach (var doorGroup in assignedDoorGroups)
				{
					if (String.IsNullOrEmpty(doorGroups))
					{
						doorGroups = doorGroup.DoorGroupName;
					}
					else
					{
						doorGroups = doorGroups + "|" + doorGroup.DoorGroupName;
					}
				}

				exportDTO.DoorGroupList = doorGroups;

				exportDTOs.Add(exportDTO);
			}
			return exportDTOs;
		}

		/// <summary>
		/// Get a list of imported door templates.
		/// </summary>
		public IEnumerable<DoorTemplate> GetAvailableDoorTemplates()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				return _doorTemplateManager.GetAvailableTemplates();
			});
		}

		/// <summary>
		/// Apply a door template to a specific door. Replacing the current values of the door with the values contained within the template.
		/// </summary>
		public Door ApplyTemplateToDoor(int doorId, string doorTemplateId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				return _doorTemplateManager.ApplyTemplateToDoor(doorId, doorTemplateId);
			});
		}

		/// <summary>
		/// Copy the persisted fields of a door to an export DTO.
		/// WARNING: This does not save changes to the database.
		/// </summary>
		/// <param name="input"></param>
		/// <param name="exportDTO"></param>
		private void SetExportDoorFields(Door input, ref ExportDoorDTO exportDTO)
		{
			// ForceUpdate false means re-importing this row skips any door whose ExternalId
			// already exists, unless the flag is changed in the file.
			exportDTO.ForceUpdate = false;
			exportDTO.ExternalId = input.ExternalId;
			exportDTO.DoorId = input.DoorId;
			exportDTO.Name = input.Name;
			exportDTO.Notes = input.Notes;
			exportDTO.LockType = input.LockType;
			exportDTO.EnableButtonToggle = input.ButtonToggleEnabledLocal;
			exportDTO.EnableButtonLockdown = input.ButtonLockdownEnabledLocal;
			exportDTO.LockdownRequiresHandle = input.LockdownRequiresHandleLocal;
			exportDTO.EgressCancelsLockdown = input.EgressDisableLockdownLocal;
			exportDTO.DeadboltEnablesLockdown = input.DeadboltEnablesLockdownLocal;
			// Written in the current culture's short date format, which ImportDoor's
			// DateTime.TryParse also reads with the current culture.
			exportDTO.BatteryReplacedDate = input.BatteryLastChanged.ToShortDateString();
			exportDTO.OrganizationGuid = input.OrganizationGuid;
			exportDTO.ShareWithChildrenOrgs = input.ShareWithChildrenOrgs;
			if (input.DoorExtendedProperties != null && input.DoorExtendedProperties?.BluetoothAddresses != null)
			{
				exportDTO.BluetoothAddresses = string.Join("|", input.DoorExtendedProperties.BluetoothAddresses);
			}
			// A null template id exports as an empty string, which ImportDoor treats as no
			// template.
			exportDTO.DoorTemplate = input.AppliedDoorTemplateId == null ? "" : input.AppliedDoorTemplateId; // If an imported door has a template applied and then re-exported, this property will be maintained when imported again.

		}

		#endregion

		/// <summary>
		/// Drops the sub-second part rather than rounding: 12:00:00.999 becomes 12:00:00. The
		/// result has an unspecified DateTimeKind.
		/// </summary>
		private static DateTime RoundToSecond(DateTime dt)
		{
			return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
		}

		/// <summary>
		/// HasUpdates: offline doors other than SwitchTechCore use their computed extended
		/// properties, and true when there are none; SwitchTechCore doors of any type use the
		/// external metadata, and true when it is missing; all other doors report false.
		/// </summary>
		private SimpleDoor ConvertToSimpleDoor(Door door, Dictionary<Guid, string> orgNameCache)
		{
			bool hasUpdates = true;
			if (door.DoorType == DoorType.Offline && door.LockType != LockType.SwitchTechCore)
			{

				if (door.DoorExtendedProperties == null)
				{
					hasUpdates = true;
				}
				else
				{
					door.DoorExtendedProperties.UpdateComputed();
					hasUpdates = door.DoorExtendedProperties.HasUpdates;
				}
			}
			else if (door.LockType == LockType.SwitchTechCore)
			{
				var switchTechExtended = GetSwitchTechExtendedProperties(door.DoorId);
				hasUpdates = (switchTechExtended == null || switchTechExtended.HasUpdates);
			}
			else
			{
				hasUpdates = false;
			}
			// Battery shows as "NN%" only when extended properties exist and the lock type is
			// neither Aperio nor Detex, otherwise empty; an organization GUID missing from the
			// cache gives a null name.
			var returnSimpleDoor = new SimpleDoor
			{
				DoorId = door.DoorId,
				Name = door.Name,
				LocationName = door.Location == null ? "" : door.Location.LocationName,
				OrganizationName = orgNameCache.Where(x => x.Key == door.OrganizationGuid).Select(x => x.Value).FirstOrDefault(),
				OrganizationGuid = door.OrganizationGuid,
				ShareWithChildrenOrgs = door.ShareWithChildrenOrgs,
				ExternalId = door.ExternalId,
				LastUpdateDateTime = door.DoorExtendedProperties?.LastLockBundleDateTime,
				BatteryPowerRemaining = door.DoorExtendedProperties != null && door.LockType != LockType.Aperio && door.LockType != LockType.Detex ? $"{door.DoorExtendedProperties.BatteryPowerRemaining}%" : string.Empty,
				CreatedDateTime = door.CreatedDateTime,
				DoorType = door.DoorType,
				HasUpdates = hasUpdates,
				ControllerId = door.ControllerId,
				LockType = door.LockType,
				IsDPSEnabled = DoorSupportsDPS(door) && door.DoorPositionSwitchOption.ComputedValue != 0,
				BluetoothAddresses = door.DoorExtendedProperties == null ? "" : string.Join(",", door.DoorExtendedProperties.BluetoothAddresses)
			};
			
			return returnSimpleDoor;
		}

		private static bool DoorSupportsDPS(Door door)
		{
			// Locks support DPS option now implicitely
			if (door.EnableDPS) return true;
			// Without EnableDPS, only Aperio and Detex locks count as supporting the door position
			// switch; ConvertToSimpleDoor also needs a non-zero
			// DoorPositionSwitchOption.ComputedValue.
			return  door.LockType == LockType.Aperio || door.LockType == LockType.Detex;
		}
	}
}
