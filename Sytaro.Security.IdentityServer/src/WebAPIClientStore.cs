/*
 * Loads IdentityServer clients from a JSON file, by default WebAPIClients.json in the server
 * config folder. Each read hashes the client secrets and attaches API claims to clients allowed
 * scope_api_full. A lookup by ID rereads the whole file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services;
using Newtonsoft.Json;
using Sytaro.Core.Helpers;
using System.Linq;

namespace Sytaro.Security.IdentityServer
{
    /// <summary>
    /// Implementation of IClientStore that reads client configurations from a JSON file.
    /// </summary>
    public class WebAPIClientStore : IClientStore
    {
        private readonly string _jsonFilePath;

        public WebAPIClientStore()
        {
            var pathToConfig = FileStorageHelper.QuaviViaServerConfigPath;
            var pathToWebApiClientsFile = Path.Combine(pathToConfig, "WebAPIClients.json");
            _jsonFilePath = pathToWebApiClientsFile;
        }

        public WebAPIClientStore(string jsonFilePath)
        {
            _jsonFilePath = jsonFilePath;
        }

        public async Task<IEnumerable<Client>> GetAllAsync()
        {
            try
            {
                // The file is read and parsed again on every call, so the objects are always fresh
                // and the secret hashing below never runs twice on the same value.
                var json = File.ReadAllText(_jsonFilePath);
                var clients = JsonConvert.DeserializeObject<IEnumerable<Client>>(json);

                foreach (var client in clients)
                {
                    foreach (var secret in client.ClientSecrets)
                    {
                        // The file holds secrets in plain form, and each one is replaced by its
                        // Sha256 hash, the same form Scopes uses for its scope secret.
                        secret.Value = secret.Value.Sha256();
                    }

                    if (client.AllowedScopes.Contains("scope_api_full"))
                    {
                        client.Claims = Clients.BuildAPIClaims();
                    }
                }
                return clients;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file or malformed JSON, is traced and returns an
                // empty list instead of throwing.
                System.Diagnostics.Trace.TraceError("Failed to load clients from '{0}': {1}", _jsonFilePath, ex);
                return new List<Client>();
            }
        }

        public async Task<Client> FindClientByIdAsync(string clientId)
        {
            var clients = await GetAllAsync();
            // ClientId must match exactly, including case; an unknown ID returns null.
            return clients.FirstOrDefault(c => c.ClientId == clientId);
        }
    }
}
