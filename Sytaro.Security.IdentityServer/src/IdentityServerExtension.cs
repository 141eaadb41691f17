/*
 * Mounts IdentityServer and IdentityManager as OWIN branches under the given paths. Each branch is
 * configured with operator user services over the SQL connection string and requires SSL. The
 * IdentityServer branch gets the clients built in code plus those read from the JSON client store.
 */
using System.Linq;
using IdentityManager.AspNetIdentity;
using IdentityManager.Configuration;
using IdentityServer3.Core.Configuration;
using IdentityServer3.Core.Models;
using Owin;
using Sytaro.Security.Identity;

namespace Sytaro.Security.IdentityServer
{
    static class IdentityServerExtension
    {
        public static IAppBuilder UseIdentityServer(this IAppBuilder app, string path, string connectionString, string scopeSecret, string clientSecret)
        {
            var jsonStore = new WebAPIClientStore();
            // Blocks once on the asynchronous read while the pipeline is being built. A missing or
            // unreadable file yields an empty list, so only the in-code clients remain.
            var jsonClients = jsonStore.GetAllAsync().Result;

            var combinedClientList = Clients.Get(clientSecret).Concat(jsonClients);

            // Map branches the pipeline on the path prefix, and the lambda sets up that branch's
            // factory when the branch is built.
            app.Map(path, adminApp =>
            {
                var factory = new IdentityServerServiceFactory().Configure(scopeSecret, combinedClientList);
                factory.ConfigureOperatorUserService(connectionString);

                var options = new IdentityServerOptions
                {
                    Factory = factory,
                    RequireSsl = true
                };
                adminApp.UseIdentityServer(options);
            });

            return app;
        }

        public static IAppBuilder UseIdentityManager(this IAppBuilder app, string path, string connectionString)
        {
            app.Map(path, adminApp =>
            {
                var factory = new IdentityManagerServiceFactory();
                factory.ConfigureOperatorIdentityManagerService(connectionString);

                adminApp.UseIdentityManager(new IdentityManagerOptions
                {
                    Factory = factory,
                    SecurityConfiguration = new LocalhostSecurityConfiguration
                    {
                        RequireSsl = true
                    }
                });
            });

            return app;
        }
    }
}
