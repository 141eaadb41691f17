/*
 * Helpers used by the repositories: one maps the core ObjectState onto Entity Framework's
 * EntityState, and the other reads the calling client's address from the current WCF operation.
 */
namespace Sytaro.Repositories.Common
{
    using System;
    using System.Data.Entity;
    using Sytaro.Core.Common;
    using System.ServiceModel.Channels;
    using System.ServiceModel;

    public static class HelperFunctions
    {
        public static System.Data.Entity.EntityState ConvertState(Sytaro.Core.Common.ObjectState state)
        {
            switch (state)
            {
                case Sytaro.Core.Common.ObjectState.Added:
                    return System.Data.Entity.EntityState.Added;
                case Sytaro.Core.Common.ObjectState.Changed:
                    return System.Data.Entity.EntityState.Modified;
                case Sytaro.Core.Common.ObjectState.Deleted:
                    return System.Data.Entity.EntityState.Deleted;
                case Sytaro.Core.Common.ObjectState.Unchanged:
                    return System.Data.Entity.EntityState.Unchanged;
                // Any value not listed above falls back to Unchanged, so Entity Framework leaves
                // the entity as it is.
                default:
                    return System.Data.Entity.EntityState.Unchanged;
            }
        }
        /// <summary>
        /// Returns an empty string when there is no current WCF operation or it has no incoming
        /// message properties. The catch also returns an empty string for a failed lookup, for
        /// example when there is no remote endpoint property, so endpoint is null and reading
        /// Address throws.
        /// </summary>
        public static string GetSourceNetworkAddressInformation()
        {
            try
            {
                if (OperationContext.Current != null &&
                    OperationContext.Current.IncomingMessageProperties != null)
                {
                    MessageProperties prop = OperationContext.Current.IncomingMessageProperties;

                    RemoteEndpointMessageProperty endpoint =
                        prop[RemoteEndpointMessageProperty.Name] as RemoteEndpointMessageProperty;
                    return endpoint.Address;
                }
            }
            catch (Exception)
            {
                return "";
            }

            return "";
        }

    }
}
