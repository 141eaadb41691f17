using System.Collections.Generic;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Access profiles; the cache holds them with their privileges.
    /// </summary>
    public interface IAccessProfileProvider : IDynamicDataProvider<AccessProfile>
    {
        Task<IEnumerable<AccessProfile>> GetAccessProfileListAsync();
        Task<IEnumerable<AccessProfile>> GetAccessProfileListWithPrivilegesAsync();
        Task<GenericSaveEventArgs> SaveAccessProfileAsync(AccessProfile newAccessProfile);
        Task RemoveAccessProfileAsync(int accessProfileId);
        Task<GenericSaveEventArgs> SavePrivilegeAsync(PrivilegeItem addedPrivilage);
        Task RemoveDoorPrivilegeAsync(int privilegeId);
        Task RemoveDoorGroupPrivilegeAsync(int privilegeId);
        void UpdateCacheItem(AccessProfile accessProfile);
    }
}
