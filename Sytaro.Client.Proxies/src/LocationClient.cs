/*
 * Forwards the location reads, updates and removals of ILocationService to the base class's
 * Channel, passing ids and Location objects through without change.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;

using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

public class LocationClient : OperatorUserClientBase<ILocationService>, ILocationService
{
	public LocationClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
		: base(binding, address, securityTokenProvider)
	{
	}

	public IEnumerable<Location> GetLocations()
	{
		return Channel.GetLocations();
	}

	public Location GetLocation(int locationId)
	{
		return Channel.GetLocation(locationId);
	}

	public Location UpdateLocation(Location location)
	{
		return Channel.UpdateLocation(location);
	}

	public void RemoveLocation(int locationId)
	{
		Channel.RemoveLocation(locationId);
	}

    /// <summary>
    /// Argument order matters: oldLocationId comes first and newLocationId second, and both are
    /// forwarded in that order.
    /// </summary>
    public void MigrateLocation(int oldLocationId, int newLocationId)
    {
        Channel.MigrateLocation(oldLocationId, newLocationId);
    }
}
