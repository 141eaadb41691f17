using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using System.ComponentModel.Composition;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Common.Server;
using Sytaro.Business.Managers.Util;
using Models.AcsController;
using Sytaro.Communication.CloudServerProxy;



namespace Sytaro.Business.Managers
{
	[Export(typeof(ControllerManager))]
	public class ControllerManager : ManagerBase, IControllerService
	{


		#region Imports/Exports
		[Import]
		private IControllerCommandManagerProvider _controllerCommandManagerProvider;
		[Import]
		private IDataRepositoryFactory _dataRepositoryFactory;
		[Import]
		private IRemovableDataRepositoryFactory _repositoryFactory;
		[Import]
		private AuditLogManager _auditLogManager;
		[Import]
		private IOrganizationService _organizationManager;
		/// <summary>
		/// Key used to decrypt the controller's key code and password.
		/// </summary>
		[Import("SytaroConfigurationLoader.DBKey")]
		public string DBKey { private get; set; }

		public static string NetworkACSAddress;
		public static int NetworkControllerPort;
		public static CloudServerProxyConfig CloudServerProxyConfig;


		#endregion


		/// <summary>
		/// Each access asks the provider again; nothing is cached here.
		/// </summary>
		private IControllerCommandManager _controllerCommandManager
		{
			get
			{
				return _controllerCommandManagerProvider.GetManager();
			}
		}

	
	
		/// <summary>
		/// Gets a controller by Id
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public Controller GetController(int controllerId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
				var entity = repository.Get(controllerId);
				if (entity == null)
				{
					var ex = new NotFoundException(string.Format("Controller with ID of {0} was not found", controllerId));
					throw new FaultException<NotFoundException>(ex, ex.Message);
				}

				//try decrypt and log error if it cannot. This may happen after a key DB re-purpose and would give a npinting clue
				try
				{
					entity.GetKeyCode(DBKey);
					entity.GetPassword(DBKey);
				}
				catch (Exception ex)
				{
					this.Log(new LogEntry(LoggingEventType.Error, "Error loading controller. The server configuration may have the wrong keys!", null));
				}
				return entity;
			});
		}

		/// <summary>
		/// Gets a list of all pending controllers
		/// </summary>
		/// <returns>--</returns>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public IEnumerable<Controller> GetPendingControllers()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var result = _controllerCommandManager.GetPendingControllerList();

				return result.ToList();
			});
		}

		/// <summary>
		/// Gets the connection info of a controller
		/// </summary>
		/// <returns>--</returns>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public ControllerConnectionInfo GetControllerConnectionInfo(int operatorMPDId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// The argument is used as a controller id. GetController faults when it is not
				// found, so no connection info is built for a missing controller.
				var controller = GetController(operatorMPDId);

				return new ControllerConnectionInfo()
				{
					ControllerId = controller.ControllerId,
					ComCode = controller.ComCode,
					KeyCode = controller.KeyCode,
					NetworkACSAddress = NetworkACSAddress,
					NetworkControllerPort = NetworkControllerPort
				};
				
			});
		 
		}

		/// <summary>
		/// Gets a controller by Controller Guid
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public Controller GetControllerByControllerGuid(Guid controllerGuid)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
				var entity = repository.GetByControllerGuid(controllerGuid);
				if (entity == null)
				{
					// A missing controller gives null here rather than a NotFound fault.
					return null;
				}

				// Unlike GetController, a decryption failure here is not caught and surfaces
				// through ExecuteFaultHandledOperation.
				entity.GetKeyCode(DBKey);
				entity.GetPassword(DBKey);
				return entity;
			});
		}


		/// <summary>
		/// Gets all controllers.
		/// </summary>
		/// <returns></returns>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public IEnumerable<Controller> GetAllControllers()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<IControllerRepository>();

				return repository.Get();
			});
		}

		/// <summary>
		/// Updates a controller to the database using the OperationBehavior property
		/// </summary>
		/// <param name="controller"></param>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		[OperationBehavior(TransactionScopeRequired = true)]
		public Controller UpdateController(Controller controller)
		{
			// Both organization values must be present. If either one is missing, both are
			// replaced with the master organization's, so a lone OrganizationId is overwritten.
			if (!controller.OrganizationId.HasValue || !controller.OrganizationGuid.HasValue)
			{
				// If no orgId, assign to master.
				var masterOrganization = _organizationManager.GetMasterOrganization();
				controller.OrganizationId = masterOrganization.OrganizationId;
				controller.OrganizationGuid = masterOrganization.OrganizationGuid;
			}
			if (string.IsNullOrWhiteSpace(controller.ExternalId))
			{
				// A blank ExternalId gets a random GUID; a non-blank one is kept.
				controller.ExternalId = Guid.NewGuid().ToString();
			}
			
			// Defaults are filled before saving, so the stored controller always has inputs and
			// outputs.
			controller = EnsureControllerHasControllerIO(controller);
			var updatedController = _controllerCommandManager.UpdateController(controller, false, false);

			// The push follows the save so the controller is sent the stored door info.
			_controllerCommandManager.TriggerControllerDoorInfoPush(controller.ControllerGuid);

			return updatedController;
		}

		/// <summary>
		/// Mutates the given controller and returns the same instance. Only null or empty input and
		/// output lists are replaced; non-empty lists are kept as they are.
		/// </summary>
		private Controller EnsureControllerHasControllerIO(Controller c)
		{
			if (c.ControllerIO == null)
			{
				this.Log(new LogEntry(LoggingEventType.Information, "ControllerIO on " + c.Name + " is empty. Building ControllerIO... ",
				  null));
				c.ControllerIO = new ControllerIO();
			}
			if (c.ControllerIO == null || c.ControllerIO.ControllerInputs == null || c.ControllerIO.ControllerInputs.Count == 0)
			{
				this.Log(new LogEntry(LoggingEventType.Information, "Controller " + c.Name + " does not have ControllerIO Inputs defined. Setting defaults...",
				  null));
				c.ControllerIO.ControllerInputs = new List<ControllerInput>();
				// Default inputs: AUX on port 1, DPS on port 2, REX on port 3.
				c.ControllerIO.ControllerInputs.Add(new ControllerInput() { InputType = ControllerInputTypeConfig.AUX, Port = 1 });
				c.ControllerIO.ControllerInputs.Add(new ControllerInput() { InputType = ControllerInputTypeConfig.DPS, Port = 2 });
				c.ControllerIO.ControllerInputs.Add(new ControllerInput() { InputType = ControllerInputTypeConfig.REX, Port = 3 });
			}

			if (c.ControllerIO == null || c.ControllerIO.ControllerOutputs == null || c.ControllerIO.ControllerOutputs.Count == 0)
			{
				this.Log(new LogEntry(LoggingEventType.Information, "Controller " + c.Name + " does not have ControllerIO Outputs defined. Setting defaults...",
				  null));
				c.ControllerIO.ControllerOutputs = new List<ControllerOutput>();
				// Default outputs sit on ports 1 to 3, each driven high for 500 ms.
				c.ControllerIO.ControllerOutputs.Add(new ControllerOutput() { OutputType = ControllerOutputTypeConfig.Door1, Port = 1, DriveTimeMillis = 500 , DriveOutputHigh = true});
				c.ControllerIO.ControllerOutputs.Add(new ControllerOutput() { OutputType = ControllerOutputTypeConfig.Door1, Port = 2, DriveTimeMillis = 500, DriveOutputHigh = true });
				c.ControllerIO.ControllerOutputs.Add(new ControllerOutput() { OutputType = ControllerOutputTypeConfig.Door1, Port = 3, DriveTimeMillis = 500, DriveOutputHigh = true });
			}

			return c;
		}



		/// <summary>
		/// Deletes a controller from the database
		/// </summary>
		/// <param name="controllerId"></param>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "delete")]
		public void DeleteController(int controllerId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<IControllerRepository>();

				// Door assignments are cleared and the audit entry written before the delete,
				// because GetController reads the row and would fault once it is gone. For an
				// unknown id the doors are still cleared, then GetController faults and the delete
				// is skipped.
				repository.ClearAllAssignedDoors(controllerId);

				_auditLogManager.LogEvent(EventCodes.CONTROLLER_REMOVE, GetController(controllerId), "");

                repository.Delete(controllerId);
			});
		}

		/// <summary>
		/// Deletes a list of controllers from the database
		/// </summary>
		/// <param name="controllerIds"></param>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "delete")]
		public void DeleteControllers(IEnumerable<int> controllerIds)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<IControllerRepository>();

				// All ids share one fault-handled operation, so the first unknown id faults inside
				// GetController and the loop stops there; ids after it are not touched.
				foreach (var controllerId in controllerIds)
				{
					repository.ClearAllAssignedDoors(controllerId);

					_auditLogManager.LogEvent(EventCodes.CONTROLLER_REMOVE, GetController(controllerId), "");

					repository.Delete(controllerId);
				}
			});
		}

		/// <summary>
		/// Gets the online doors assigned to a controller
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "doors", Operation = "read")]
		public IEnumerable<Door> GetAssignedOnlineDoors(int controllerId)
		{
			return GetAssignedDoors(controllerId, DoorType.Online);
		}

		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "doors", Operation = "read")]
		public IEnumerable<Door> GetAssignedOfflineDoors(int controllerId)
		{
			return GetAssignedDoors(controllerId, DoorType.Offline);
		}

		/// <summary>
		/// Gets the doors of a given type that are assigned to a controller.
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "doors", Operation = "read")]
		public IEnumerable<Door> GetAssignedDoors(int controllerId, DoorType doorType)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var doorRepository = _repositoryFactory.GetRepository<IDoorRepository>();
				var doors = doorRepository.GetDoorsWithController(controllerId);

				// Doors are filtered by type in memory; the result is an empty list when none
				// match.
				var operators = new List<Door>();

				foreach (var door in doors)
				{
					if (door.DoorType == doorType)
					{
						operators.Add(door);
					}
				}

				return operators;
			});
		}

		/// <summary>
		/// Assigns a list of doors to a controller in order, clearing its previous door assignments.
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public void AddOnlineDoorsToController(IEnumerable<int> doorIds, int controllerId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var doorRepository = _repositoryFactory.GetRepository<IDoorRepository>();

				//clear doors for controller
				var doors = doorRepository.GetDoorsWithController(controllerId);
				// Every door on the controller is cleared here, whatever its type.
				if (doors != null && doors.Count() > 0)
				{
					foreach (var door in doors)
					{
						door.ControllerId = null;
						door.ControllerOrder = 0;
						doorRepository.Update(door);
					}
				}

				//set controller on doors
				Door dc = null;
				// Orders start at 1 because 0 marks an unassigned door. The counter advances even
				// when a door id is not found, so ids [5, 99, 7] with 99 missing get orders 1 and
				// 3.
				int order = 1;
				foreach (var doorId in doorIds)
				{
					dc = doorRepository.Get(doorId);
					if (dc != null)
					{
						dc.ControllerId = controllerId;
						dc.ControllerOrder = order;
						doorRepository.Update(dc);
					}

					order++;
				}
			});
		}

		/// <summary>
		/// Assigns a list of doors of a given type to a controller, clearing its previous assignments of that type
		/// </summary>
		/// <param name="doorIds"></param>
		/// <param name="controllerId"></param>
		/// <param name="doorType"></param>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public void AssignDoorsToController(IEnumerable<int> doorIds, int controllerId, Core.Enums.DoorType doorType)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var doorRepository = _repositoryFactory.GetRepository<IDoorRepository>();
				var doors = doorRepository.GetDoorsWithController(controllerId);

				// Check if we are clearing the controller door assignments for an Online Door
				if (doorType == DoorType.Online && doorIds.Count() == 1 && doorIds.First() == 0)
				{
					this.Log(new LogEntry(LoggingEventType.Warning, "Controller door assignment clear detected", null));
					// Get the previously assigned door from this controller
					var controllerRepository = _dataRepositoryFactory.GetRepository<IControllerRepository>();
					Controller previousControllerAssignment = controllerRepository.Get(controllerId);

					// If the controller exists. If We are clearing the parent object we need to
					// trigger a push event from it to update the doors it previously assigned to
					// to update their ControllerAssignment lists.
					if (previousControllerAssignment != null)
					{
						this.Log(new LogEntry(LoggingEventType.Warning, String.Format("  Controller {0} ( {1}) will no longer act as a door controller ", previousControllerAssignment.Name, previousControllerAssignment.ControllerGuid), null));

						_controllerCommandManager.TriggerControllerDoorInfoPush(
							previousControllerAssignment.ControllerGuid);
					}
					else
					{
						this.Log(new LogEntry(LoggingEventType.Error, String.Format("  Controller associated with {0} was not found!", controllerId), null));
					}
				}

				if (doors != null && doors.Count() > 0)
				{
					foreach (var door in doors)
					{
						// Only doors of the requested type lose their assignment; doors of other
						// types keep their controller and order.
						if (door.DoorType == doorType)
						{
							door.ControllerId = null;
							door.ControllerOrder = 0;
							doorRepository.Update(door);
						}
					}
				}

				Door dc = null;
				int order = 1;
				foreach (var doorId in doorIds)
				{
					dc = doorRepository.Get(doorId);
					if (dc != null)
					{
						dc.ControllerId = controllerId;
						dc.ControllerOrder = order;
						doorRepository.Update(dc);
					}
					order++;
				}
			});
		}
		
		/// <summary>
		/// Removes a door from a controller.
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public void RemoveOnlineDoorFromController(int doorId, int controllerId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var doorRepository = _repositoryFactory.GetRepository<IDoorRepository>();

				Door dc = null;
				
				dc = doorRepository.Get(doorId);
				// Only cleared when the door is assigned to this controller; otherwise nothing
				// changes. ControllerOrder is left as it was.
				if (dc != null && dc.ControllerId == controllerId)
				{
					dc.ControllerId = null;
					doorRepository.Update(dc);
				}
				
			});
		}

		/// <summary>
		/// Clears doors by setting the controller id to Null
		/// </summary>
		/// <param name="controllerId"></param>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public void ClearAllDoorsFromController(int controllerId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var repository = _dataRepositoryFactory.GetRepository<IControllerRepository>();

				repository.ClearAllAssignedDoors(controllerId);
			});
		}
		
		/// <summary>
		/// Gets a list of connected controllers.
		/// </summary>
		/// <returns>--</returns>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public IEnumerable<Guid> GetConnectedControllerGuids()
		{
			return _controllerCommandManager.GetConnectedControllerGuids();
		}

		/// <summary>
		/// Checks to see if a controller is connected.
		/// </summary>
		/// <param name="controllerGuid"></param>
		/// <returns></returns>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public bool IsControllerConnected(Guid controllerGuid)
		{
			return _controllerCommandManager.IsControllerConnected(controllerGuid);
		}

		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public bool UpdateFirmware(Guid controllerGuid, int controllerFirmwareId)
		{
			var result = false;

			var firmwareManager = new FirmwareManager(_dataRepositoryFactory);

			var firmware = firmwareManager.GetFirmwareBinary(controllerFirmwareId);
			// With no firmware bytes, nothing is sent to the controller and false is returned.
			if (firmware.Content == null)
			{
				this.Log(new LogEntry(LoggingEventType.Error, "Firmware entry is missing media bytes. Please reupload firmware file.", null));
				return false;
			}

			var firmwareBinary = firmware.Content;
			var controllerTask = _controllerCommandManager.UpdateFirmwareAsync(controllerGuid, firmwareBinary);
			// Blocks the calling thread until the controller's answer arrives.
			result = controllerTask.Result;

			return result;
		}

		/// <summary>
		/// Gets any log files stored locally on the controller
		/// </summary>
		/// <param name="controllerId"></param>
		/// <returns></returns>
		public IEnumerable<ControllerLogFile> GetLogFiles(int controllerId)
		{
			var logFilesTask = _controllerCommandManager.GetLogFiles(controllerId);
			// Blocks until the files arrive. Returns null rather than an empty sequence when there
			// are none.
			logFilesTask.Wait();
			var logFiles = logFilesTask.Result;
			// Select is lazy, so files are converted on every enumeration of the result.
			if (logFiles != null && logFiles.Count() > 0) return logFiles.Select(x => LogFileConverter(x));
			return null;
		}

		private ControllerLogFile LogFileConverter(LogFile logFile)
		{
			return new ControllerLogFile()
			{
				FileName = logFile.FileName,
				IsCurrentLog = logFile.IsCurrentLog,
				LogFileBytes = logFile.LogFileBytes.ToArray()
			};
		}


		public string GetControllerPassword(Guid controllerId)
		{
			var am = new Managers.AuditLogManager();
			var con = this.GetControllerByControllerGuid(controllerId);
			// The access is audited with the caller's network address before the password is
			// returned.
			am.CreateEvent(Core.Enums.EventCodes.CONTROLLER_PASSWORD_ACCESSED, con.ControllerId, con.Name, "", Core.Data.HelperFunctions.GetSourceNetworkAddressInformation());

			return con.GetPassword(DBKey);
		}

		/// <summary>
		/// Gives the controller a new password (the controller command manager makes it when the
		/// controller is saved with its codes reset); false when there is no such controller.
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public bool GenerateNewPassword(Guid controllerGuid)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var controller = GetControllerByControllerGuid(controllerGuid);
				// This calls the command manager directly, so the organization, ExternalId and
				// ControllerIO defaults and the door info push in this class's UpdateController do
				// not run.
				return controller != null && _controllerCommandManager.UpdateController(controller, true, false) != null;
			});
		}

		public string GetControllerPasswordForHandshake(Guid controllerId)
		{
			var con = this.GetControllerByControllerGuid(controllerId);

			// Unlike GetControllerPassword, this records no audit event.
			return con.GetPassword(DBKey);
		}

		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public bool ReassignController(Guid newControllerGuid, Guid existingControllerGuid)
		{
			// The whole pending list is fetched and then filtered by GUID. Returns false if either
			// controller is not found.
			var pendingController = GetPendingControllers().Where(x => x.ControllerGuid == newControllerGuid).FirstOrDefault();
			var controller = GetControllerByControllerGuid(existingControllerGuid);
			if (controller == null || pendingController == null) return false;

			//set new guid Controller
			controller.ControllerGuid = pendingController.ControllerGuid;
			controller.Exponent = pendingController.Exponent;
			controller.Modulus = pendingController.Modulus;
			controller.Fingerprint = pendingController.Fingerprint;
			controller.Host = pendingController.Host;
			controller.Port = pendingController.Port;
			controller.MACAddress = pendingController.MACAddress;
			// Goes through UpdateController, so defaults are applied and door info is pushed to
			// the new GUID.
			UpdateController(controller);

			//move the existing controller triggers over to the new controller guid
			var repo = _dataRepositoryFactory.GetRepository<IControllerAuxInputTriggerRepository>();
			// Triggers are matched on the old GUID, since the controller record already carries
			// the new one. All triggers are loaded and filtered in memory.
			var triggers = repo.Get().Where(x => x.ControllerGuid == existingControllerGuid);
			foreach (var trigger in triggers)
			{
				trigger.ControllerGuid = newControllerGuid;
				repo.Update(trigger);
			}

			return true;
		}

		/// <summary>
		/// Triggers a Controller AUX OUTPUT based on user set input parameters from Configurator UI
		/// </summary>
		/// <param name="controllerGuid">Identifies which controller is being accessed</param>
		/// <param name="outputNumber">The relay number being actuated on the controller</param>
		/// <param name="actionAuxOutputTiming">The duration setting of how long to activate relay</param>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public bool TriggerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming)
		{
			return _controllerCommandManager.TriggerControllerAuxOutput(controllerGuid, outputNumber, actionAuxOutputTiming);
		}

		/// <summary>
		/// Restarts the controller: its service, or with osRestart its whole system. True when the
		/// controller acknowledged the restart.
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "update")]
		public bool RestartController(Guid controllerGuid, bool osRestart)
		{
			// Blocks until the controller acknowledges or the task fails.
			return _controllerCommandManager.RestartControllerAsync(controllerGuid, osRestart).Result;
		}

		/// <summary>
		/// Asks the controller for a new BLE scan; what it hears is reported to the server as it
		/// comes (see DoorManager.GetOfflineDoorRssiForController). True when the controller took the request.
		/// </summary>
		[ClaimPermissionAttribute(SecurityAction.Demand, Resource = "controllers", Operation = "read")]
		public bool RefreshBleScanList(Guid controllerGuid)
		{
			// Blocks until the request is accepted or refused.
			return _controllerCommandManager.TryPushScanRequestToControllerAsync(controllerGuid).Result;
		}
	}
}
