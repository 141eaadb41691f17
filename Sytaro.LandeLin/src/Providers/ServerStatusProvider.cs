/*
 * Asks a remote status service for the server's current status, with an async wrapper that runs
 * the same call on a thread-pool task.
 */
using Sytaro.Core.Enums;
using Sytaro.Client.Contracts;
using Sytaro.Core.Contracts;
using Splat;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers {
    public class ServerStatusProvider : BaseProvider, IServerStatusProvider {
        IServiceFactory _serviceFactory;

        public ServerStatusProvider(IServiceFactory serviceFactory = null) : base() {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        public Task<ServerStatus> GetServerStatusAsync() {
            return Task.Run(() => {
                return GetServerStatus();
            });
        }

        /// <summary>
        /// Returns null when the client passed to the lambda is null or the lambda does not assign
        /// a status, so callers must handle a missing status.
        /// </summary>
        public ServerStatus GetServerStatus() {
            ServerStatus status = null;

            WithClient(_serviceFactory.CreateClient<IServerStatusService>(), (client) => {
                if (client != null) {
                    status = client.GetServerStatus();
                }
            });

            return status;
        }
    }
}
