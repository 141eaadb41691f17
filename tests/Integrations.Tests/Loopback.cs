using System.Net;
using System.Net.Sockets;

namespace Integrations.Tests
{
    public static class Loopback
    {
        /// <summary>
        /// An http:// prefix on a loopback port that is free now.
        /// </summary>
        public static string FreePrefix()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }
    }
}
