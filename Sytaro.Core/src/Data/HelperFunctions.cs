/*
 * Holds two stateless helpers: one turns the shared ObjectState into Entity Framework's
 * EntityState, and the other reads the client address of the current WCF call so that data events
 * can record where a change came from.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Entity;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

using Sytaro.Core.Common;

namespace Sytaro.Core.Data
{
    public static class HelperFunctions
    {
        public static EntityState ConvertState(ObjectState state)
        {
            switch (state)
            {
                case ObjectState.Added:
                        return EntityState.Added;
                case ObjectState.Modified:
                        return EntityState.Modified;
                case ObjectState.Deleted:
                        return EntityState.Deleted;
                // Processed and any unlisted value both become Unchanged, so SaveChanges writes
                // nothing for those entities.
                case ObjectState.Processed:
                        return EntityState.Unchanged;
                default:
                    return EntityState.Unchanged;
            }
        }

        public static string GetSourceNetworkAddressInformation()
        {
            try
            {
                // Outside a WCF operation Current is null, and the method falls through to return
                // an empty string.
                if (OperationContext.Current != null && OperationContext.Current.IncomingMessageProperties != null)
                {

                    MessageProperties properties = OperationContext.Current.IncomingMessageProperties;
                    // If the property is absent, `as` yields null and reading Address throws; the
                    // catch below turns that, or any other failure, into an empty string.
                    RemoteEndpointMessageProperty remoteEndpoint = properties[RemoteEndpointMessageProperty.Name]
                        as RemoteEndpointMessageProperty;
                    return remoteEndpoint.Address;
                }
            }
            catch( Exception )
            {
                return "";
            }
            return "";
        }
    }
}
