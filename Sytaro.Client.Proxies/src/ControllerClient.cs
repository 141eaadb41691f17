/*
 * Forwards the controller operations of IControllerService to the base class's Channel, one call
 * per method, with arguments and results passed through as they are. Controllers are addressed in
 * two ways. Record calls use integer ids. Calls such as IsControllerConnected, UpdateFirmware,
 * RestartController and GenerateNewPassword use Guids. A caller holding only one kind of key may
 * need GetController or GetControllerByControllerGuid first to get the other.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;

using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

using System;

/// <summary>
/// Because it implements IControllerService, code typed against the contract can use this proxy
/// without naming the class.
/// </summary>
public class ControllerClient : OperatorUserClientBase<IControllerService>, IControllerService
{
	public ControllerClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
		: base(binding, address, securityTokenProvider)
	{
	}

	public IEnumerable<Controller> GetAllControllers()
	{
		return Channel.GetAllControllers();
	}

	public IEnumerable<Controller> GetPendingControllers()
	{
		return Channel.GetPendingControllers();
	}

	public Controller GetController(int controllerId)
	{
		return Channel.GetController(controllerId);
	}

	public Controller UpdateController(Controller controller)
	{
		return Channel.UpdateController(controller);
	}
	/// <summary>
	/// Takes a set of door ids plus a DoorType, while AddOnlineDoorsToController and
	/// RemoveOnlineDoorFromController below name online doors only; nothing here checks that the
	/// ids exist or suit the controller.
	/// </summary>
	public void AssignDoorsToController(IEnumerable<int> doorIds, int controllerId, DoorType doorType)
	{
		Channel.AssignDoorsToController(doorIds, controllerId, doorType);
	}

	public ControllerConnectionInfo GetControllerConnectionInfo(int controllerId)
	{
		return Channel.GetControllerConnectionInfo(controllerId);
	}

	public void DeleteController(int controllerId)
	{
		Channel.DeleteController(controllerId);
	}

	public void DeleteControllers(IEnumerable<int> controllerIds)
	{
		Channel.DeleteControllers(controllerIds);
	}

	/// <summary>
	/// GetAssignedOnlineDoors, GetAssignedOfflineDoors and GetAssignedDoors are separate service
	/// calls; none is built from another on this side.
	/// </summary>
	public IEnumerable<Door> GetAssignedOnlineDoors(int controllerId)
	{
		return Channel.GetAssignedOnlineDoors(controllerId);
	}

	public IEnumerable<Door> GetAssignedOfflineDoors(int controllerId)
	{
		return Channel.GetAssignedOfflineDoors(controllerId);
	}

	public IEnumerable<Door> GetAssignedDoors(int controllerId, DoorType doorType)
	{
		return Channel.GetAssignedDoors(controllerId, doorType);
	}
	public void AddOnlineDoorsToController(IEnumerable<int> doorIds, int controllerId)
	{
		Channel.AddOnlineDoorsToController(doorIds, controllerId);
	}
	public void RemoveOnlineDoorFromController(int doorId, int controllerId)
	{
		Channel.RemoveOnlineDoorFromController(doorId, controllerId);
	}
	public IEnumerable<Guid> GetConnectedControllerGuids()
	{
		return Channel.GetConnectedControllerGuids();
	}

	/// <summary>
	/// Asks about a single Guid, while GetConnectedControllerGuids above returns the whole set in
	/// one call; neither answer is cached here.
	/// </summary>
	public bool IsControllerConnected(Guid controllerGuid)
	{
		return Channel.IsControllerConnected(controllerGuid);
	}

	/// <summary>
	/// The bool result comes straight from the service, and this proxy adds no retry when it is
	/// false.
	/// </summary>
	public bool UpdateFirmware(Guid controllerGuid, int controllerFirmwareId)
	{
		return Channel.UpdateFirmware(controllerGuid, controllerFirmwareId);
	}

	public IEnumerable<ControllerLogFile> GetLogFiles(int controllerId)
	{
		return Channel.GetLogFiles(controllerId);
	}

	/// <summary>
	/// The password string is handed back as received; this object keeps no copy.
	/// </summary>
	public string GetControllerPassword(Guid controllerGuid)
	{
		return Channel.GetControllerPassword(controllerGuid);
	}

	public bool ReassignController(Guid newControllerGuid, Guid existingControllerGuid)
	{
		return Channel.ReassignController(newControllerGuid, existingControllerGuid);
	}

	public bool TriggerAuxOutput(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming)
	{
		return Channel.TriggerAuxOutput(controllerGuid, outputNumber, actionAuxOutputTiming);
	}

	public Controller GetControllerByControllerGuid(Guid controllerGuid)
	{
		return Channel.GetControllerByControllerGuid(controllerGuid);
	}

	/// <summary>
	/// osRestart is forwarded untouched; what differs between true and false is decided by the
	/// service.
	/// </summary>
	public bool RestartController(Guid controllerGuid, bool osRestart)
	{
		return Channel.RestartController(controllerGuid, osRestart);
	}

	public bool RefreshBleScanList(Guid controllerGuid)
	{
		return Channel.RefreshBleScanList(controllerGuid);
	}

	public void ClearRssiSamplesForController(int controllerId)
	{
		Channel.ClearRssiSamplesForController(controllerId);
	}

	public bool GenerateNewPassword(Guid controllerGuid)
	{
		return Channel.GenerateNewPassword(controllerGuid);
	}
}
