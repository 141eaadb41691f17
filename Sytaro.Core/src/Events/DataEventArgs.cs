using System;
using Sytaro.Core.Contracts;

namespace Sytaro.Core.Events
{
    /// <summary>
    /// What a data event carries: the entity id, the entity before (or the added/removed entity)
    /// and after a change, whether the change is to be left out of the audit log, and who made it.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(int entityId, IIdentifiableEntity originalEntity = null, IIdentifiableEntity updatedEntity = null,
            bool skipLogging = false, string sourceNetworkAddressInformation = null)
        {
            EntityId = entityId;
            OriginalEntity = originalEntity;
            UpdatedEntity = updatedEntity;
            SkipLogging = skipLogging;
            SourceNetworkAddressInformation = sourceNetworkAddressInformation;
        }

        public int EntityId { get; }

        public IIdentifiableEntity OriginalEntity { get; }

        public IIdentifiableEntity UpdatedEntity { get; }

        public bool SkipLogging { get; }

        public string SourceNetworkAddressInformation { get; }
    }
}
