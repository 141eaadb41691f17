using System;
using Microsoft.Owin.Hosting;
using Owin;

namespace Sytaro.Security.IdentityServer
{
    /// <summary>
    /// The self-hosted identity server: the token service at the url itself and the identity
    /// manager under "/admin", both over the operators in the SytaroIdentityDbContext database.
    /// </summary>
    public class App
    {
        /// <summary>
        /// The connection string name SytaroIdentityDbContext uses by default.
        /// </summary>
        private const string ConnectionString = "SytaroIdentityDbContext";

        private IDisposable _host;

        public void Start(string url, string scopeSecret, string clientSecret)
        {
            _host = WebApp.Start(new StartOptions(url), app =>
            {
                // The identity manager is mapped first: the identity server's branch takes every
                // other path.
                app.UseIdentityManager("/admin", ConnectionString);
                app.UseIdentityServer(string.Empty, ConnectionString, scopeSecret, clientSecret);
            });
        }

        public void Stop()
        {
            _host?.Dispose();
            _host = null;
        }
    }
}
