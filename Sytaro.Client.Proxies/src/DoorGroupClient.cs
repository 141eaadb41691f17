/*
 * Forwards the door-group operations of IDoorGroupService to the base class's Channel, one call
 * per method. Membership changes one door at a time through AssignDoorToDoorGroup and
 * RemoveDoorFromDoorGroup. Both take the group id first and the door id second.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Core.Enums;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;

using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

public class DoorGroupClient : OperatorUserClientBase<IDoorGroupService>, IDoorGroupService
{
	public DoorGroupClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
		: base(binding, address, securityTokenProvider)
	{
	}

	public DoorGroup GetDoorGroup(int doorGroupId)
	{
		return Channel.GetDoorGroup(doorGroupId);
	}

	/// <summary>
	/// Returns an array rather than an IEnumerable, and includeLocks is passed on so the service
	/// decides what the groups carry.
	/// </summary>
	public DoorGroup[] GetDoorGroups(bool includeLocks)
	{
		return Channel.GetDoorGroups(includeLocks);
	}

	public IEnumerable<SimpleKeyValueWithOrganization> GetDoorGroupsAsKeyValuePair()
	{
		return Channel.GetDoorGroupsAsKeyValuePair();
	}

	public DoorGroup UpdateDoorGroup(DoorGroup door)
	{
		return Channel.UpdateDoorGroup(door);
	}

	/// <summary>
	/// fullDelete is forwarded unchanged; the difference between a full and a partial removal is
	/// settled by the service.
	/// </summary>
	public void RemoveDoorGroup(int doorGroupId, bool fullDelete)
	{
		Channel.RemoveDoorGroup(doorGroupId, fullDelete);
	}

	public void AssignDoorToDoorGroup(int doorGroupId, int doorId)
	{
		Channel.AssignDoorToDoorGroup(doorGroupId, doorId);
	}

	public void RemoveDoorFromDoorGroup(int doorGroupId, int doorId)
	{
		Channel.RemoveDoorFromDoorGroup(doorGroupId, doorId);
	}
	/// <summary>
	/// Imports one group per call, and the service's outcome comes back wrapped in ImportResults.
	/// </summary>
	public ImportResults<ImportDoorGroupDTO> ImportDoorGroup(ImportDoorGroupDTO importDoorGroup)
	{
		return Channel.ImportDoorGroup(importDoorGroup);
	}
	public IEnumerable<ExportDoorGroupDTO> GetDoorGroupsForExport()
	{
		return Channel.GetDoorGroupsForExport();
	}
}
