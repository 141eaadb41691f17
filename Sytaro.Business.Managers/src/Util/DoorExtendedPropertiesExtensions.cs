using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Data.Contexts;

namespace Sytaro.Business.Managers.Util
{
    public static class DoorExtendedPropertiesExtensions
    {
        /// <summary>
        /// A null argument does nothing. A LockBundleVersion of 0 always counts as needing updates.
        /// </summary>
        public static void UpdateComputed(this DoorExtendedProperties doorExtendedProperties, CommonModelContext entityContext)
        {
            if (doorExtendedProperties != null)
            {
                if (doorExtendedProperties.LockBundleVersion == 0)
                {
                    doorExtendedProperties.HasUpdates = true;
                } else
                {
                    var cachedUpdateInfoVersion = entityContext.DoorUpdateInfoCaches
                        .Where(x => x.DoorUpdateInfoCacheId == doorExtendedProperties.DoorId)
                        .Select(x => x.LockUpdateInfoVersion).FirstOrDefault();

                    // When no cache row matches the DoorId, FirstOrDefault gives 0, which means no
                    // updates. For example, a cached 12 against bundle 10 gives true, and a cached
                    // 10 gives false.
                    if (cachedUpdateInfoVersion > 0)
                    {
                        doorExtendedProperties.HasUpdates = cachedUpdateInfoVersion > doorExtendedProperties.LockBundleVersion;
                    } else
                    {
                        doorExtendedProperties.HasUpdates = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// This opens and disposes its own context on every call, even when the argument is null.
        /// </summary>
        public static void UpdateComputed(this DoorExtendedProperties doorExtendedProperties)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                doorExtendedProperties.UpdateComputed(entityContext);
            }
        }
    }
}
