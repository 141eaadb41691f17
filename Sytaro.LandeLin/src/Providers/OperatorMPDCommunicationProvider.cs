/*
 * Sends a raw byte array to a remote communication service and returns the bytes it answers with.
 * Each call builds a fresh client from the service factory and runs it through the base class's
 * WithClient helper. The async method runs the same synchronous call on a thread-pool task.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using DynamicData;
using Sytaro.Client.Contracts;
using Splat;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers {
    public class OperatorMPDCommunicationProvider : BaseProvider, IOperatorMPDCommunicationProvider {
        private readonly IObservableCache<OperatorMPD, int> _allObjects;
        private static readonly object _locker = new object();
        private IServiceFactory _serviceFactory;
        private readonly ISourceCache<OperatorMPD, int> _sourceCache = new SourceCache<OperatorMPD, int>(d => d.OperatorMPDId);

        /// <summary>
        /// Without an injected factory, the one registered in Splat's Locator is used, so a
        /// registration must exist before this constructor runs.
        /// </summary>
        public OperatorMPDCommunicationProvider(IServiceFactory serviceFactory = null) : base() {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        public Task<byte[]> SendBytesAsync(byte[] bytes) {
            return Task.Run(() => {
                return SendBytes(bytes);
            });
        }

        /// <summary>
        /// Returns null when the client passed to the lambda is null or when the lambda never
        /// assigns the response.
        /// </summary>
        public byte[] SendBytes(byte[] bytes) {
            byte[] respBytes = null;

            WithClient(_serviceFactory.CreateClient<IOperatorMPDCommunicationService>(), (client) => {
                if (client != null) {
                    respBytes = client.SendBytes(bytes);
                }
            });

            return respBytes;
        }
    }
}
