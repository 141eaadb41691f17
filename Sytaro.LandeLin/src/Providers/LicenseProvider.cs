/*
 * Validates licenses by forwarding requests to an `ILicenseService` client created by the service
 * factory and run through the inherited `WithClient` helper. One call reads the server's current
 * license and the other submits license file bytes for processing. Each async method runs its
 * synchronous counterpart on the thread pool. Both results are null unless the client callback
 * assigns them.
 */
using System.Threading.Tasks;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    public class LicenseProvider : BaseProvider, ILicenseProvider
    {
        private readonly IServiceFactory _serviceFactory;

        public LicenseProvider(IServiceFactory serviceFactory = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        public Task<LicenseValidation> GetServerLicenseAsync()
        {
            return Task.Run(() => GetServerLicense());
        }

        public LicenseValidation GetServerLicense()
        {
            LicenseValidation licenseValidation = null;

            WithClient(_serviceFactory.CreateClient<ILicenseService>(), client =>
            {
                licenseValidation = client.GetServerLicense();
            });

            return licenseValidation;
        }

        /// <summary>
        /// The raw file bytes are passed to the service unchanged; nothing is checked locally.
        /// </summary>
        public Task<LicenseValidation> ProcessLicenseAsync(byte[] file)
        {
            return Task.Run(() => ProcessLicense(file));
        }

        private LicenseValidation ProcessLicense(byte[] file)
        {
            LicenseValidation licenseValidation = null;

            WithClient(_serviceFactory.CreateClient<ILicenseService>(), client =>
            {
                licenseValidation = client.ProcessLicense(file);
            });

            return licenseValidation;
        }
    }
}
