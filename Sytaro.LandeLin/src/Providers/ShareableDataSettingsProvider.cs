/*
 * Wraps the application configuration service for shareable data settings, the shareable data
 * catalog and immediate sharing. Each method runs on the thread pool, creates a client, and makes
 * one call inside WithClient. A null reply is replaced by a default: empty settings, an empty
 * catalog, or a failed share result. The exception is the update, which returns whatever the
 * settings variable holds after the call. The only state kept is the service factory.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Splat;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public class ShareableDataSettingsProvider : BaseProvider, IShareableDataSettingsProvider
    {
        private readonly IServiceFactory _serviceFactory;

        public ShareableDataSettingsProvider(IServiceFactory serviceFactory = null)
        {
            this._serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        public Task<ShareableDataSettings> GetShareableDataSettingsAsync()
        {
            return Task.Run(() =>
            {
                ShareableDataSettings settings = null;

                this.WithClient(
                    _serviceFactory.CreateClient<IApplicationConfigurationService>(),
                    (client) =>
                    {
                        settings = client.GetShareableDataSettings();
                    });

                // A null reply becomes default-constructed settings, so callers get an object to
                // work with.
                return settings ?? new ShareableDataSettings();
            });
        }

        public Task<ShareableDataSettings> UpdateShareableDataSettingsAsync(ShareableDataSettings settings)
        {
            return Task.Run(() =>
            {
                this.WithClient(
                    _serviceFactory.CreateClient<IApplicationConfigurationService>(),
                    (client) =>
                    {
                        // The parameter is overwritten with the server's reply. If the callback
                        // never assigns it, the caller's own object comes back. If the server
                        // replies null, null is returned.
                        settings = client.UpdateShareableDataSettings(settings);
                    });

                return settings;
            });
        }

        public Task<List<ShareableDataCatalogItem>> GetShareableDataCatalogAsync()
        {
            return Task.Run(() =>
            {
                List<ShareableDataCatalogItem> catalog = null;

                this.WithClient(
                    _serviceFactory.CreateClient<IApplicationConfigurationService>(),
                    (client) =>
                    {
                        catalog = client.GetShareableDataCatalog();
                    });

                // Counts only the top-level items, for the debug log. A null catalog is logged as
                // 0.
                var rootCount = catalog?.Count ?? 0;
                this.Log().Debug($"[ShareableData ShareNow] WCF GetShareableDataCatalog returned {rootCount} root item(s).");
                return catalog ?? new List<ShareableDataCatalogItem>();
            });
        }

        public Task<ShareableDataShareResult> ShareShareableDataNowAsync(IList<string> requestIds)
        {
            return Task.Run(() =>
            {
                ShareableDataShareResult result = null;

                this.WithClient(
                    _serviceFactory.CreateClient<IApplicationConfigurationService>(),
                    (client) =>
                    {
                        // A null request list is sent as an empty list. Otherwise ToList passes a
                        // list built from the given ids.
                        result = client.ShareShareableDataNow(requestIds?.ToList() ?? new List<string>());
                    });

                // With no reply, the caller gets a failed result carrying a message instead of
                // null.
                return result ?? new ShareableDataShareResult
                {
                    Success = false,
                    Message = "No response from server.",
                };
            });
        }
    }
}
