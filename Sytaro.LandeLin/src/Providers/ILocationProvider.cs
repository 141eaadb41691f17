/*
 * Extends the int-keyed Location provider with listing, updating, and removing (success reported
 * as a bool), reading the default location id, and migrating from an old location id to a new one.
 */
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface ILocationProvider : IDynamicDataProvider<Location>
    {
        Task<IEnumerable<Location>> GetLocationsAsync();
        Task<Location> UpdateLocationAsync(Location location);
        Task<bool> RemoveLocationAsync(int locationId);

        int GetDefaultLocationId();
        Task<int> MigrateLocationAsync(int oldLocationId, int newLocationId);
    }
}
