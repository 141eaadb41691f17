using System;

namespace Server.Tests
{
    /// <summary>
    /// One server for the tests of its start-up and of the keys that leave it running.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public ServerFixture()
        {
            Server = new ServerProcess();
            Server.WaitForStartup();
        }

        public ServerProcess Server { get; }

        public void Dispose()
        {
            Server.Dispose();
        }
    }
}
