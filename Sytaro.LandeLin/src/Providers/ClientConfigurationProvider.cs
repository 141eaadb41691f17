/*
 * Stores the list of client connection configurations under one key in Akavache's UserAccount
 * cache and tracks which configuration is active. The first time the list is read through
 * GetClientConfigurationsAsync, a single active entry is built from app.config settings; internal
 * reads fall back to an empty list instead. SaveClientConfiguration rewrites the whole stored
 * list, replacing entries that match on Guid or Host, and it keeps _activeConfiguration in step.
 * The constructor and the lazy ActiveConfiguration getter read the active entry synchronously by
 * blocking on the cache.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    class ClientConfigurationProvider : IClientConfigurationProvider
    {
        private const string CLIENT_CONFIGURATION_SETTINGS_CACHE_KEY = "SavedClientConfigurations";

        private ClientConfiguration _activeConfiguration;
        private IServiceFactory _serviceFactory;

        public ClientConfiguration ActiveConfiguration
        {
            get
            {
                // A null field is loaded again on each get, so after a delete cleared it, the next
                // read picks up whichever stored entry is still marked Active, or null.
                if (_activeConfiguration == null)
                {
                    return _activeConfiguration = GetActiveConfiguration();
                }
                else
                {
                    return _activeConfiguration;
                }
            }
            set { _activeConfiguration = value; }
        }

        public ClientConfigurationProvider(IServiceFactory serviceFactory = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _activeConfiguration = GetActiveConfiguration();
        }

        public IObservable<List<ClientConfiguration>> GetClientConfigurationsAsync()
        {
            // Defer postpones the cache lookup until subscription, so every subscriber reads the
            // store afresh; the app.config factory runs only when the key is missing.
            return Observable.Defer(() => BlobCache.UserAccount.GetOrCreateObject(CLIENT_CONFIGURATION_SETTINGS_CACHE_KEY,
                GetClientConfigurationFromAppConfig));
        }

        public async Task<IEnumerable<ClientConfiguration>> SaveClientConfiguration(
            ClientConfiguration clientConfiguration,
            bool makeActive = true, bool delete = false)
        {
            // Example: makeActive true with delete false stores Active true; any delete stores
            // false.
            clientConfiguration.Active = makeActive && !delete;
            var list = await BlobCache.UserAccount.GetOrCreateObject(CLIENT_CONFIGURATION_SETTINGS_CACHE_KEY, 
                                                                      GetNewSavedClientConfigurationsList);
            var current =
                list.Where(
                    x =>
                        (x.Guid == clientConfiguration.Guid || x.Host == clientConfiguration.Host) ||
                        x.Host == null);
            if (current != null)
            {
                // Removes every entry sharing the Guid or the Host, plus any entry with a null
                // Host, so the incoming configuration replaces these instead of sitting beside
                // them.
                list.RemoveAll(x => (x.Guid == clientConfiguration.Guid || x.Host == clientConfiguration.Host) || x.Host == null);
            }

            if (!delete)
            {
                // An incomplete configuration is not added back, so saving one deletes any
                // matching entry without storing a replacement.
                if (clientConfiguration.Host != null &&
                    clientConfiguration.IdentityAuthorityUrl != null &&
                    clientConfiguration.IdentityClientSecret != null &&
                    clientConfiguration.ServiceSecurePort != 0 &&
                    clientConfiguration.ServiceUnsecuredPort != 0)
                {
                    if (makeActive)
                    {
                        // Keeps at most one entry marked Active among those left in the list after
                        // the removal above.
                        foreach (var configuration in list)
                        {
                            configuration.Active = false;
                        }
                        _activeConfiguration = clientConfiguration;
                    }
                    clientConfiguration.IsNew = false;
                    list.Add(clientConfiguration);
                }
            }
            else
            {
                // On delete the whole key is invalidated and then rewritten by the InsertObject
                // below with the remaining entries.
                await BlobCache.UserAccount.Invalidate(CLIENT_CONFIGURATION_SETTINGS_CACHE_KEY);
                // The active configuration is cleared if it matches the deleted one on Guid or on
                // Host, the same rule used for removal.
                if (_activeConfiguration != null &&
                    (_activeConfiguration.Guid == clientConfiguration.Guid || _activeConfiguration.Host == clientConfiguration.Host))
                {
                    _activeConfiguration = null;
                }
            }

            await BlobCache.UserAccount.InsertObject(CLIENT_CONFIGURATION_SETTINGS_CACHE_KEY, list);

            return list;
        }

        private List<ClientConfiguration> GetNewSavedClientConfigurationsList()
        {
            return new List<ClientConfiguration>();
        }


        public List<ClientConfiguration> GetClientConfigurationFromAppConfig()
        {
            var activeClientConfiguration = new ClientConfiguration
            {
                Host = ConfigurationManager.AppSettings["ServiceHost"],
                IdentityAuthorityUrl = ConfigurationManager.AppSettings["IdentityAuthorityUrl"],
                IdentityClientId = ConfigurationManager.AppSettings["IdentityClientId"],
                IdentityClientSecret = ConfigurationManager.AppSettings["IdentityClientSecret"],
                ServiceSecurePort = int.Parse(ConfigurationManager.AppSettings["ServiceSecurePort"]),
                ServiceUnsecuredPort = int.Parse(ConfigurationManager.AppSettings["ServiceUnsecuredPort"]),
                Active = true,
            };
            // Gives the new entry a Guid, which SaveClientConfiguration later uses to match
            // entries.
            activeClientConfiguration.NewGuid();

            return new List<ClientConfiguration>() { activeClientConfiguration };
        }

        private ClientConfiguration GetActiveConfiguration()
        {
            // Wait blocks the calling thread until the cache returns; the empty-list factory means
            // a missing key yields no active configuration rather than the app.config entry.
            var list =  BlobCache.UserAccount.GetOrCreateObject(CLIENT_CONFIGURATION_SETTINGS_CACHE_KEY, GetNewSavedClientConfigurationsList).Wait();
            return list.Where(x => x.Active).FirstOrDefault();
        }

        /// <summary>
        /// Builds a ClientSettings with fixed defaults: certificate errors not ignored, a fixed log
        /// path, Info level and 30 archive files.
        /// </summary>
        public static ClientSettings GetNewSavedClientSettings()
        {
            var clientSettings = new ClientSettings();

            clientSettings.IgnoreCertificateErrors = false;
            clientSettings.ClientLogFilePath = @"C:\ProgramData\Sytaro\QuaviViaClient\Logs\QuaviViaClient.log"; 
            clientSettings.LogLevel = LogLevel.Info;
            clientSettings.MaxArchiveFiles = 30;
            return clientSettings;
        }
    }
}
